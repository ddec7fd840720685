/*
 * Drives the devices tab of the program through ProgramSession, in three tests. A discovered TCP
 * device is listed, activated and its information shown. A list holding a USB and a TCP device
 * keeps a valid selection while rows come and go. Cancelling reprogramming leaves the list
 * following the controller. Stopping the StandIn's Controller makes the TCP device leave, and
 * Listen on port 2000 brings it back. A second StandIn reached through FTDI_STANDIN_ADDRESS serves
 * as the USB device. Each test ends by closing MainView and waiting for the program to exit.
 */
using System;
using System.Net;
using Xunit;

namespace ControllerTools.Tests
{
    public class DevicesTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        [Fact]
        public void DiscoveredDeviceIsListedActivatedAndItsInformationShown()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("DevicesView", "Model.Devices"));
            // Discovery is allowed up to 20 seconds, and one row means only the StandIn was found.
            Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "1", 20000));

            session.Act("DevicesView", "devicesDataGridView", "row:0");
            Assert.Equal("SN-TEST-7", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.SerialNumber"));
            Assert.Equal("Bench", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.DeviceName"));
            // Activation shows up in MainView's status bar.
            session.Act("DevicesView", "activateDeviceButton", "click");
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)"));

            session.Act("DevicesView", "additionalInfoButton", "click");
            // The info view is ready once its _elements field is set. Read returns it as text,
            // which is searched below line by line.
            Assert.True(session.WaitFor("DeviceInfoView", "_elements"));
            var lines = session.Read("DeviceInfoView", "_elements");
            Assert.Contains("Connection type: TcpDeviceConnection", lines);
            // The address is shown in hex, 0 here, matching the (0) in the status text.
            Assert.Contains("Address: 0x00", lines);
            Assert.Contains("Platform: ", lines);
            Assert.Contains("Last packet received: ", lines);
            Assert.Contains("Hardware Revision: 4", lines);
            Assert.Contains("WiFi", lines);
            session.Close("DeviceInfoView");
            // Once the form is closed, reading its Text gives null.
            Assert.True(StandIn.WaitFor(() => session.Read("DeviceInfoView", "Text") == null));

            session.Close("MainView");
            // The program must exit within 10 seconds of its main window closing.
            Assert.True(session.Exited(10000));
        }

        [Fact]
        public void DeviceLeavingTheListLeavesTheOthersSelectableAndActivatable()
        {
            // The USB device is found and activated first; the TCP one is listed beside it.
            var usb = new StandIn();
            // Set before the session starts, so the program reaches the second StandIn as its USB
            // device.
            Environment.SetEnvironmentVariable("FTDI_STANDIN_ADDRESS", usb.Address + ":2000");
            try
            {
                // Stopping the first StandIn's controller keeps its TCP device out of the list
                // until the Listen call below.
                _standIn.Controller.Stop();
                var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
                session.Start();
                Assert.True(session.WaitFor("DevicesView", "Model.Devices"));
                Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));
                // Listening again on port 2000 brings the TCP device back, giving two rows.
                _standIn.Controller.Listen(IPAddress.Parse(_standIn.Address), 2000);
                Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "2", 20000));

                // The selected TCP row leaves the list; the USB row is then clicked.
                session.Act("DevicesView", "devicesDataGridView", "row:1");
                // Row 1 is the TCP device, shown as WiFi.
                Assert.Equal("WiFi", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.ConnectionType"));
                _standIn.Controller.Stop();
                // Removal is allowed up to 30 seconds, longer than discovery's 20.
                Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "1", 30000));
                // The click moves the binding to the row; where it can't, a mouse click ends the program.
                session.Act("DevicesView", "devicesDataGridView", "row:0");
                // Position 0 of the data source shows that the selection moved with the click.
                Assert.Equal("0", session.Read("DevicesView", "devicesDataGridView.DataSource.Position"));
                Assert.Equal("USB", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.ConnectionType"));

                // Activating the TCP device again drops the USB row from under the selection.
                _standIn.Controller.Listen(IPAddress.Parse(_standIn.Address), 2000);
                Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "2", 20000));
                session.Act("DevicesView", "devicesDataGridView", "row:1");
                // Row 1 is again the relisted TCP device, and it is the one activated.
                session.Act("DevicesView", "activateDeviceButton", "click");
                Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "1", 20000));
                session.Act("DevicesView", "devicesDataGridView", "row:0");
                Assert.Equal("0", session.Read("DevicesView", "devicesDataGridView.DataSource.Position"));
                Assert.Equal("WiFi", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.ConnectionType"));
                Assert.Equal("Connected to Bench (0)", session.Read("MainView", "statusBarConnectionPanel.Text"));

                session.Close("MainView");
                Assert.True(session.Exited(10000));
            }
            finally
            {
                // An environment variable lasts for the whole test process, so it is pointed
                // elsewhere before this StandIn is disposed.
                Environment.SetEnvironmentVariable("FTDI_STANDIN_ADDRESS", "127.0.0.1:1");
                usb.Dispose();
            }
        }

        [Fact]
        public void CancelledReprogrammingResumesPolling()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("DevicesView", "Model.Devices"));
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));

            session.Act("DevicesView", "devicesDataGridView", "row:0");
            // Reprogramming opens a DialogForm, and closing that form is the cancel.
            session.Act("DevicesView", "reprogramDeviceButton", "click");
            Assert.True(session.WaitFor("DialogForm"));
            session.Close("DialogForm");
            // Waits until the dialog has gone before stopping the controller.
            Assert.True(StandIn.WaitFor(() => session.Read("DialogForm", "Text") == null));

            // Stopping the controller after the cancel shows that polling resumed: the list
            // empties and the status returns to Unconnected.
            _standIn.Controller.Stop();
            Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "0", 30000));
            Assert.Equal("Unconnected", session.Read("MainView", "statusBarConnectionPanel.Text"));

            session.Close("MainView");
            Assert.True(session.Exited(10000));
        }
    }
}
