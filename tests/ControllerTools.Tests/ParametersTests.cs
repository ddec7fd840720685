/*
 * Drives the running program through a ProgramSession against a StandIn controller and checks that
 * parameters set, retrieved, exported and imported on the parameters tab reach or come from that
 * controller. xUnit builds a new instance for each test, so each test gets its own StandIn, a
 * ParametersService on what it discovers, and freshly seeded controller values. OnController reads
 * values straight from the controller, apart from the program's view, while Export and Import walk
 * the dialogs in the order they need. The last two tests build descriptors and parameters
 * directly, with no program running.
 */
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
        /// <summary>
        /// Disposed in Dispose, so no StandIn outlives its test.
        /// </summary>
        private readonly StandIn _standIn = new StandIn();
        private readonly ParametersService _controller;
        /// <summary>
        /// Serves twice: its values seed the controller, and OnController later decodes what is
        /// read back into these same entries.
        /// </summary>
        private readonly StandardParameterStore _values = DeviceServicesTests.ShippedParameters();

        public ParametersTests()
        {
            // The controller holds values for the configuration's parameters before the program
            // starts.
            _controller = new ParametersService(_standIn.Discover());
            // Values are given in export form. Parameter 8 is a struct whose three tab-separated
            // elements are Start Hour, Stop Hour and Weekends.
            _values.Get(1).SetValue("25.5");
            _values.Get(2).SetValue("True");
            _values.Get(3).SetValue("Manual");
            _values.Get(4).SetValue("North");
            _values.Get(5).SetValue("21.5");
            _values.Get(8).SetValue("0\t0\tFalse");
            // Only these six ids are written to the controller before the program starts.
            _controller.SetParameters(new[] { 1u, 2u, 3u, 4u, 5u, 8u }.Select(_values.Get).ToList());
        }

        public void Dispose()
        {
            _standIn.Dispose();
        }

        /// <summary>
        /// Bypasses the program and reads the controller directly. It overwrites the shared _values
        /// entry and returns its export form, which has no unit: "42.5" here against "42.5 C" from
        /// ParameterValue.
        /// </summary>
        private string OnController(uint id)
        {
            var parameter = _values.Get(id);
            var read = _controller.ReadParameters(new[] { parameter });
            parameter.Update(read.Parameters[0].Value);
            return parameter.ExportValue();
        }

        /// <summary>
        /// The name "Summer" must match the one Import asserts, or the round trip fails at that
        /// check.
        /// </summary>
        private static void Export(ProgramSession session, string file)
        {
            session.Raise("EditParametersView", "ExportClicked");
            Assert.True(session.WaitFor("ExportParametersView", "Model"));
            session.Write("ExportParametersView", "Model.FileName", file);
            session.Write("ExportParametersView", "Model.Name", "Summer");
            session.Call("ExportParametersView", "UpdateDisplay");
            session.Act("ExportParametersView", "okButton", "click");
            // The file's appearance is the only sign awaited that the export finished before the
            // dialog is closed.
            Assert.True(StandIn.WaitFor(() => File.Exists(file)));
            session.Close("ExportParametersView");
        }

        /// <summary>
        /// Returns the dialog's messages so callers can look for confirmation or per-parameter
        /// import lines.
        /// </summary>
        private static string Import(ProgramSession session, string file)
        {
            session.Raise("EditParametersView", "ImportClicked");
            Assert.True(session.WaitFor("ImportParametersView", "Model"));
            session.Write("ImportParametersView", "Model.FileName", file);
            session.Raise("ImportParametersView", "FileNameChanged");
            Assert.Equal("Summer", session.Read("ImportParametersView", "importNameTextBox.Text"));
            session.Act("ImportParametersView", "importButton", "click");
            var messages = session.Read("ImportParametersView", "Model.Messages");
            session.Close("ImportParametersView");
            return messages;
        }

        private ProgramSession StartOnParametersTab()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            // Connecting can take a while, so this wait is allowed 20000 rather than the default.
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));
            session.Act("MainView", "pagesTabControl", "select:1");
            // Seeing the seeded 25.5 with its unit shows the tab has loaded the controller's
            // values.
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
            Assert.True(StandIn.WaitFor(() => OnController(1) == "42.5"));

            // This edit is never set, so Retrieve must replace 10.5 with the controller's 42.5.
            session.EditParameter(1, "10.5");
            session.Raise("EditParametersView", "RetrieveClicked");
            Assert.True(StandIn.WaitFor(() => session.ParameterValue(1) == "42.5 C"));
            session.Close("MainView");
        }

        [Fact]
        public void SetWithAValueOutOfRangeIsAbortedBeforeAnythingIsSent()
        {
            var session = StartOnParametersTab();

            // A valid edit is made alongside an out-of-range one. Both then stay at their seeded
            // values, showing the whole Set is dropped rather than sent in part.
            session.EditParameter(4, "Greenhouse");
            session.EditParameter(1, "250.0");
            session.Raise("EditParametersView", "SetClicked");

            Assert.True(session.WaitFor("MessageBoxForm"));
            Assert.Equal("25.5", OnController(1));
            Assert.Equal("North", OnController(4));
            session.Close("MessageBoxForm");
            session.Close("MainView");
        }

        [Fact]
        public void SetWithoutAControllerSaysSoAndReportsNoSuccess()
        {
            // No controller answers at this address, as the expected "no devices connected/found"
            // message shows.
            var session = ProgramSession.Create("127.0.0.254", "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            session.Act("MainView", "pagesTabControl", "select:1");

            session.EditParameter(1, "42.5");
            session.Raise("EditParametersView", "SetClicked");

            Assert.True(session.WaitFor("MessageBoxForm"));
            Assert.Equal("Operation not available - no devices connected/found", session.Read("MessageBoxForm", "msgbox_text"));
            session.Close("MessageBoxForm");
            // Checks only that success is not claimed, whatever other status text appears.
            Assert.NotEqual("Parameter set operation completed successfully", session.Read("MainView", "statusBarMessagePanel.Text"));
            session.Close("MainView");
        }

        [Fact]
        public void ExportedParametersAreRestoredByImport()
        {
            var session = StartOnParametersTab();
            var file = Path.Combine(session.Folder, "summer.jcp");
            session.EditParameter(1, "30.5");
            Export(session, file);

            session.EditParameter(1, "12.5");
            // Import must bring back the exported 30.5 over the unsent 12.5 edit.
            Assert.Contains("Imported signature confirmed", Import(session, file));

            Assert.Equal("30.5 C", session.ParameterValue(1));
            session.Close("MainView");
        }

        [Fact]
        public void StructParameterIsSetRetrievedExportedAndImported()
        {
            var session = StartOnParametersTab();
            var file = Path.Combine(session.Folder, "schedule.jcp");

            // Set sends the struct though its editor was never shown.
            Assert.True(session.EditParameter(8, "6\t18\tTrue"));
            session.Raise("EditParametersView", "SetClicked");
            Assert.True(StandIn.WaitFor(() => OnController(8) == "6\t18\tTrue"));

            // Retrieve brings the controller's value back, and Export writes its elements.
            session.EditParameter(8, "1\t2\tFalse");
            session.Raise("EditParametersView", "RetrieveClicked");
            Export(session, file);
            // The struct is written as its tab-separated elements between markup delimiters.
            Assert.Contains(">6\t18\tTrue<", File.ReadAllText(file));

            // An edited copy is imported, then set.
            File.WriteAllText(file, File.ReadAllText(file).Replace("6\t18\tTrue", "7\t19\tFalse"));
            Assert.Contains("Imported 7\t19\tFalse for parameter 8", Import(session, file));
            session.Raise("EditParametersView", "SetClicked");
            Assert.True(StandIn.WaitFor(() => OnController(8) == "7\t19\tFalse"));
            session.Close("MainView");
        }

        [Fact]
        public void ShownEditorsKeepTheIncludeStateAndCollapseAllClosesTheCategories()
        {
            var session = StartOnParametersTab();

            // The Settings editors are shown; Heater is on, and its editor doesn't include it.
            session.Act("EditParametersView", "parametersTreeView", "node:0/0");
            // Selects the first node under the first category. Waiting for five editors ensures
            // the Include states compared next belong to the Settings editors.
            Assert.True(StandIn.WaitFor(() => session.Items("EditParametersView", "Model.ActiveParameters", "Include").Length == 5));
            Assert.Equal(new[] { "False", "False", "False", "False", "False" }, session.Items("EditParametersView", "Model.ActiveParameters", "Include"));

            // Typing ticks the String editor's box in code, which includes Site Name.
            session.Act("StringParameterDisplay", "includeCheckBox", "check");
            // Index 3 is Site Name in the active parameter list.
            Assert.Equal("True", session.Items("EditParametersView", "Model.ActiveParameters", "Include")[3]);

            session.Act("EditParametersView", "collapseAllButton", "click");
            // Both top-level categories must report collapsed.
            Assert.Equal(new[] { "False", "False" }, session.Items("EditParametersView", "parametersTreeView.TopNode.Nodes", "IsExpanded"));
            session.Close("MainView");
        }

        [Fact]
        public void StringElementOfAStructEndsAtItsNul()
        {
            var site = new StructParameterDescriptor(9, "Site");
            site.Elements.Add(new StringParameterDescriptor(0, "Name"));
            site.Elements.Add(new NumericParameterDescriptor(NumericParameterType.Unsigned8Bit, 1, "Hour"));
            var parameter = site.CreateStoreInstance();

            // 0x41 and 0x42 give "AB", the zero byte ends the string element, and 7 fills Hour, so
            // the export reads "AB\t7".
            parameter.Update(new byte[] { 0x41, 0x42, 0, 7 });

            Assert.Equal("AB\t7", parameter.ExportValue());
        }

        [Fact]
        public void StructParameterParsesAndGetsItsEditor()
        {
            var store = DeviceServicesTests.ShippedParameters();
            var schedule = (StructParameterDescriptor)store.Get(8).Descriptor;

            Assert.Equal(new[] { "Start Hour", "Stop Hour", "Weekends" }, schedule.Elements.Select(e => e.Name));
            Assert.Equal(ParameterType.Boolean, schedule.Elements[2].ParameterType);
            // Building the editor from the shipped parameter must not throw; using disposes the
            // control.
            using (var editor = new StructParameterDisplay(store.Get(8)))
            {
                Assert.Equal("Schedule", editor.ParameterName);
            }
        }
    }
}
