using System;
using System.Linq;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Services;
using Xunit;

namespace ControllerTools.Tests
{
    public class EventLogTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FTDI_STANDIN_ADDRESS", "127.0.0.1:1");
            _standIn.Dispose();
        }

        [Fact]
        public void DeviceMessagesAppearLiveAndClearEmptiesTheList()
        {
            // The device is reached through USB (the FTDI stand-in) only.
            Environment.SetEnvironmentVariable("FTDI_STANDIN_ADDRESS", _standIn.Address + ":2000");
            var session = ProgramSession.Create("127.0.0.254", "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            // This waits up to 20 seconds without asserting, and the next line then fails with the
            // text actually shown.
            StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000);
            Assert.Equal("Connected to Bench (0)", session.Read("MainView", "statusBarConnectionPanel.Text"));
            // Selects tab index 5 through SelectedIndex; the event log view only exists once its
            // tab is shown.
            session.Act("MainView", "pagesTabControl", "select:5");
            Assert.True(session.WaitFor("EventLogView", "Model"));

            var store = DeviceServicesTests.ShippedParameters();
            store.Get(2).SetValue("True");
            new ParametersService(_standIn.Discover()).SetParameters(new[] { store.Get(2) });

            Assert.True(StandIn.WaitFor(() => session.Items("EventLogView", "Model.Messages", "Message").Contains("parameter 2 set")));
            // Last() checks the level and device address of the newest entry.
            Assert.Equal("Info", session.Items("EventLogView", "Model.Messages", "Level").Last());
            Assert.Equal("0", session.Items("EventLogView", "Model.Messages", "DeviceAddress").Last());

            session.Raise("EventLogView", "ClearClicked");
            Assert.True(StandIn.WaitFor(() => session.Items("EventLogView", "Model.Messages", "Message").Length == 0));
            session.Close("MainView");
        }

        [Fact]
        public void LinesWithoutAKnownLevelPrefixHaveNoLevel()
        {
            // Surrounding spaces are trimmed from the message.
            var plain = LoggedEventParser.Parse("  motor started ");
            Assert.Equal(EventLogLevel.None, plain.Level);
            Assert.Equal("motor started", plain.Message);

            // The text before the first colon is dropped even when it names no known level; later
            // colons stay in the message.
            var unknown = LoggedEventParser.Parse("Error: a: b");
            Assert.Equal(EventLogLevel.None, unknown.Level);
            Assert.Equal("a: b", unknown.Message);

            Assert.Equal(EventLogLevel.Warning, LoggedEventParser.Parse("WARN: low voltage").Level);
        }
    }
}
