using System;
using System.Globalization;
using PrivaZo.ControllerTools.Communication;
using Xunit;

namespace ControllerTools.Tests
{
    public class DateTimeTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        private ProgramSession StartOnDateTimeTab(string wifiAddress)
        {
            var session = ProgramSession.Create(wifiAddress, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            return session;
        }

        private static DateTime Shown(ProgramSession session)
        {
            // The view shows the time as text in the current culture, so it is parsed with that
            // culture.
            return DateTime.Parse(session.Read("DateTimeView", "Model.DeviceTime"), CultureInfo.CurrentCulture);
        }

        [Fact]
        public void ControllerClockIsShownSetFromTheSystemTimeAndSet()
        {
            var clock = new ControllerDateTimeService(_standIn.Discover());
            Assert.True(clock.SetDateTime(new DateTime(2030, 1, 2, 15, 4, 5)));
            var session = StartOnDateTimeTab(_standIn.Address);
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));

            session.Act("MainView", "pagesTabControl", "select:2");
            Assert.True(session.WaitFor("DateTimeView", "Model.DeviceTime"));
            // The 25-second window allows for the clock running on between setting it and reading
            // it through the program.
            Assert.InRange(Shown(session), new DateTime(2030, 1, 2, 15, 4, 5), new DateTime(2030, 1, 2, 15, 4, 30));
            // The text must show the 24-hour hour 15, not 3.
            Assert.Contains(" 15:04:", session.Read("DateTimeView", "currentTimeTextBox.Text"));

            // An old value is written first, so the next assertion proves that
            // UseSystemTimeClicked replaced it.
            session.Write("DateTimeView", "Model.TimeToSet", "2000-01-01T00:00:00");
            session.Raise("DateTimeView", "UseSystemTimeClicked");
            // The filled time must fall within the last minute of the local clock.
            Assert.InRange(DateTime.Parse(session.Read("DateTimeView", "Model.TimeToSet"), CultureInfo.CurrentCulture), DateTime.Now.AddMinutes(-1), DateTime.Now);

            // An afternoon time is shown in the picker with its 24-hour hour, sent and read back.
            session.Write("DateTimeView", "controllerDateTimePicker.Value", "2031-07-04T17:20:30");
            // The picker must show 17 rather than 5, so its format uses a 24-hour hour.
            Assert.Contains(" 17:20:30", session.Read("DateTimeView", "controllerDateTimePicker.Text"));
            session.Raise("DateTimeView", "SetDateTimeClicked");
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarMessagePanel.Text") == "Controller time successfully set"));
            // The controller's clock may run up to 30 seconds past the set time before it is read.
            Assert.InRange(clock.ReadDateTime().Value, new DateTime(2031, 7, 4, 17, 20, 30), new DateTime(2031, 7, 4, 17, 21, 0));
            session.Close("MainView");
        }

        [Fact]
        public void WithoutAControllerTheClockSaysSo()
        {
            var session = StartOnDateTimeTab("127.0.0.254");
            session.Act("MainView", "pagesTabControl", "select:2");
            Assert.True(StandIn.WaitFor(() => session.Read("DateTimeView", "currentTimeTextBox.Text") == "No active controller"));
            Assert.Equal("False", session.Read("DateTimeView", "setButton.Enabled"));
            session.Close("MainView");
        }
    }
}
