using System;
using System.IO;
using System.Linq;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Views;
using Xunit;

namespace ControllerTools.Tests
{
    public class ParametersTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();
        private readonly ParametersService _controller;
        private readonly StandardParameterStore _values = DeviceServicesTests.ShippedParameters();

        public ParametersTests()
        {
            // The controller holds values for the configuration's parameters before the program
            // starts.
            _controller = new ParametersService(_standIn.Discover());
            _values.Get(1).SetValue("25.5");
            _values.Get(2).SetValue("True");
            _values.Get(3).SetValue("Manual");
            _values.Get(4).SetValue("North");
            _values.Get(5).SetValue("21.5");
            _controller.SetParameters(new[] { 1u, 2u, 3u, 4u, 5u }.Select(_values.Get).ToList());
        }

        public void Dispose()
        {
            _standIn.Dispose();
        }

        private string OnController(uint id)
        {
            var parameter = _values.Get(id);
            var read = _controller.ReadParameters(new[] { parameter });
            parameter.Update(read.Parameters[0].Value);
            return parameter.GetValueString();
        }

        private ProgramSession StartOnParametersTab()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));
            session.Act("MainView", "pagesTabControl", "select:1");
            Assert.True(StandIn.WaitFor(() => session.ParameterValue(1) == "25.5 C"));
            return session;
        }

        [Fact]
        public void SetWritesTheIncludedParametersAndRetrieveReadsThemBack()
        {
            var session = StartOnParametersTab();
            Assert.Equal("North", session.ParameterValue(4));

            Assert.True(session.EditParameter(1, "42.5"));
            session.Raise("EditParametersView", "SetClicked");
            Assert.True(StandIn.WaitFor(() => OnController(1) == "42.5 C"));

            session.EditParameter(1, "10.5");
            session.Raise("EditParametersView", "RetrieveClicked");
            Assert.True(StandIn.WaitFor(() => session.ParameterValue(1) == "42.5 C"));
            session.Close("MainView");
        }

        [Fact]
        public void SetWithAValueOutOfRangeIsAbortedBeforeAnythingIsSent()
        {
            var session = StartOnParametersTab();

            session.EditParameter(4, "Greenhouse");
            session.EditParameter(1, "250.0");
            session.Raise("EditParametersView", "SetClicked");

            Assert.True(session.WaitFor("MessageBoxForm"));
            Assert.Equal("25.5 C", OnController(1));
            Assert.Equal("North", OnController(4));
            session.Close("MessageBoxForm");
            session.Close("MainView");
        }

        [Fact]
        public void ExportedParametersAreRestoredByImport()
        {
            var session = StartOnParametersTab();
            var file = Path.Combine(session.Folder, "summer.jcp");
            session.EditParameter(1, "30.5");

            session.Raise("EditParametersView", "ExportClicked");
            Assert.True(session.WaitFor("ExportParametersView", "Model"));
            session.Write("ExportParametersView", "Model.FileName", file);
            session.Write("ExportParametersView", "Model.Name", "Summer");
            session.Call("ExportParametersView", "UpdateDisplay");
            session.Act("ExportParametersView", "okButton", "click");
            Assert.True(StandIn.WaitFor(() => File.Exists(file)));
            session.Close("ExportParametersView");

            session.EditParameter(1, "12.5");
            session.Raise("EditParametersView", "ImportClicked");
            Assert.True(session.WaitFor("ImportParametersView", "Model"));
            session.Write("ImportParametersView", "Model.FileName", file);
            session.Raise("ImportParametersView", "FileNameChanged");
            Assert.Equal("Summer", session.Read("ImportParametersView", "importNameTextBox.Text"));
            session.Act("ImportParametersView", "importButton", "click");
            Assert.Contains("Imported signature confirmed", session.Read("ImportParametersView", "Model.Messages"));
            session.Close("ImportParametersView");

            Assert.Equal("30.5 C", session.ParameterValue(1));
            session.Close("MainView");
        }

        [Fact]
        public void StructParameterParsesAndGetsItsEditor()
        {
            var store = DeviceServicesTests.ShippedParameters();
            var schedule = (StructParameterDescriptor)store.Get(8).Descriptor;

            Assert.Equal(new[] { "Start Hour", "Stop Hour", "Weekends" }, schedule.Elements.Select(e => e.Name));
            Assert.Equal(ParameterType.Boolean, schedule.Elements[2].ParameterType);
            using (var editor = new StructParameterDisplay(store.Get(8)))
            {
                Assert.Equal("Schedule", editor.ParameterName);
            }
        }
    }
}
