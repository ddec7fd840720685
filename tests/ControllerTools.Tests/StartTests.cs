using System;
using System.IO;
using Xunit;

namespace ControllerTools.Tests
{
    public class StartTests : IDisposable
    {
        private const string Title = "ControllerTools - Example Controller";
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        [Fact]
        public void OneConfigurationOpensTheMainWindowWithTheStandInFound()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();

            Assert.True(session.WaitFor("MainView", "Model.Title"));
            Assert.Equal(Title, session.Read("MainView", "Text"));
            // Tabs can appear after the title does, so the test polls for all seven before
            // comparing their order.
            Assert.True(StandIn.WaitFor(() => session.TabNames().Length == 7));
            Assert.Equal(new[] { "Devices", "Parameters", "Date/Time", "Files", "Live Data", "Event Log", "Data Logging" }, session.TabNames());
            Assert.NotNull(session.Read("MainView", "logoPictureBox.BackgroundImage"));
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));

            session.Act("MainView", "fileExitMenuItem", "click");
            Assert.True(session.Exited(10000));
        }

        [Fact]
        public void SeveralConfigurationsAskAndTheDefaultIsUsedAtTheNextStart()
        {
            var session = ProgramSession.Create(_standIn.Address, "A.jcf", "B.jcf");
            session.Start();
            Assert.True(session.WaitFor("OpenConfigurationView"));
            // Picks the second entry. The test reads the selection back instead of assuming which
            // file it is.
            session.Act("OpenConfigurationView", "configurationsListBox", "select:1");
            var chosen = session.Read("OpenConfigurationView", "configurationsListBox.SelectedItem");
            session.Act("OpenConfigurationView", "saveAsDefaultConfigurationCheckBox", "check");
            session.Act("OpenConfigurationView", "openButton", "click");
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            session.Close("MainView");
            Assert.True(session.Exited(10000));
            // Checked only after exit: the stored initial configuration must equal the entry
            // picked above.
            Assert.Equal(chosen, session.InitialConfigFile());

            // The next start opens the stored default without asking.
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            // A null read shows the configuration dialog never appeared on this start.
            Assert.Null(session.Read("OpenConfigurationView", "Text"));
            session.Close("MainView");
            Assert.True(session.Exited(10000));
        }

        [Fact]
        public void CancelOnTheOpenConfigurationDialogEndsTheProgram()
        {
            var session = ProgramSession.Create(_standIn.Address);
            session.Start();
            Assert.True(session.WaitFor("OpenConfigurationView"));

            session.Act("OpenConfigurationView", "cancelButton", "click");

            Assert.True(session.Exited(10000));
            // A null read shows the main window never opened.
            Assert.Null(session.Read("MainView", "Text"));
        }

        [Fact]
        public void FileOpenStoresTheChosenConfigurationAndAboutShowsTheConfiguration()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));

            session.Act("MainView", "fileOpenMenuItem", "click");
            Assert.True(session.WaitFor("OpenConfigurationView"));
            session.Act("OpenConfigurationView", "configurationsListBox", "select:0");
            session.Act("OpenConfigurationView", "saveAsDefaultConfigurationCheckBox", "check");
            session.Act("OpenConfigurationView", "openButton", "click");
            // Storing can finish after the click returns, so this polls until a value exists. Only
            // the file name is compared, because the stored value may carry a path.
            Assert.True(StandIn.WaitFor(() => session.InitialConfigFile() != null));
            Assert.Equal("Example.jcf", Path.GetFileName(session.InitialConfigFile()));

            session.Act("MainView", "helpAboutMenuItem", "click");
            Assert.True(session.WaitFor("ConfigurationInfoView", "nameValueLabel.Text"));
            Assert.Equal("Example Controller", session.Read("ConfigurationInfoView", "nameValueLabel.Text"));
            Assert.Equal("{6f1c2a9e-3b4d-4e8a-9c71-2d5e8f0a1b3c}", session.Read("ConfigurationInfoView", "idValueLabel.Text"));
            Assert.Equal("1", session.Read("ConfigurationInfoView", "versionValueLabel.Text"));
            // The date and application version vary, so these are checked only for being
            // non-empty.
            Assert.False(string.IsNullOrEmpty(session.Read("ConfigurationInfoView", "dateValueLabel.Text")));
            Assert.False(string.IsNullOrEmpty(session.Read("ConfigurationInfoView", "applicationVersionValueLabel.Text")));
            session.Act("ConfigurationInfoView", "okButton", "click");
            session.Close("MainView");
            Assert.True(session.Exited(10000));
        }
    }
}
