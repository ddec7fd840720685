using System;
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
            Assert.True(StandIn.WaitFor(() => session.Read("DevicesView", "devicesDataGridView.Rows.Count") == "1", 20000));

            session.Act("DevicesView", "devicesDataGridView", "row:0");
            Assert.Equal("SN-TEST-7", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.SerialNumber"));
            Assert.Equal("Bench", session.Read("DevicesView", "devicesDataGridView.CurrentRow.DataBoundItem.DeviceName"));
            session.Act("DevicesView", "activateDeviceButton", "click");
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)"));

            session.Act("DevicesView", "additionalInfoButton", "click");
            Assert.True(session.WaitFor("DeviceInfoView", "_elements"));
            var lines = session.Read("DeviceInfoView", "_elements");
            Assert.Contains("Connection type: TcpDeviceConnection", lines);
            Assert.Contains("Address: 0x00", lines);
            Assert.Contains("Platform: ", lines);
            Assert.Contains("Last packet received: ", lines);
            Assert.Contains("Hardware Revision: 4", lines);
            Assert.Contains("WiFi", lines);
            session.Close("DeviceInfoView");
            Assert.True(StandIn.WaitFor(() => session.Read("DeviceInfoView", "Text") == null));

            session.Close("MainView");
            Assert.True(session.Exited(10000));
        }
    }
}
