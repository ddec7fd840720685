/*
 * Shows a controller's parameters as a check-box tree beside a scrolling panel of editors, and
 * turns user actions into events that the bound presenter handles, with the presenter calling back
 * through the public Show methods. The tree is built at load from the model's categories, and
 * selecting a node raises ParameterSelected with the parameters under it. ShowActiveParameters
 * builds one editor for each entry of Model.ActiveParameters, and the editor at index i always
 * stands for the parameter at index i. Edited values are copied into the model on every change,
 * before a tree selection moves, and before Set or Export. Tick marks on tree nodes, the editors'
 * include boxes and each ControllerParameter.Include are mirrored in all directions and reported
 * as ParameterIncludeChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using NLog;
using NLog.Targets;
using WinFormsMvp;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Communication;
using System.Globalization;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// WinFormsMvp reads this attribute to create an EditParametersPresenter for the view; every
    /// public event below is raised for that presenter, and every public Show method is meant to be
    /// called by it.
    /// </summary>
    [PresenterBinding(typeof (EditParametersPresenter))]
    public class EditParametersView : EditParametersViewSlice, IEditParametersView
    {
        private static readonly Logger Log = LogManager.GetLogger("EditParametersView");

        #region Private Designer Declarations

        private TreeView parametersTreeView;
        private FlowLayoutPanel buttonsPanel;
        private FlowLayoutPanel editorPanel;

        private Button setButton;
        private Button exportButton;
        private Button importButton;
        private Button retrieveButton;
        private Button selectAllButton;
        private Button clearAllButton;
        /// <summary>
        /// Fixed pixel width of the tree; the editor panel's position and width are worked out from
        /// the tree's edges, so changing this moves the editor panel too.
        /// </summary>
        private const int TREE_WIDTH = 300;
        private Button collapseAllButton;
        private Button expandAllButton;

        #endregion

        /// <summary>
        /// Kept in the same order as Model.ActiveParameters, so an index found in one list is used
        /// directly in the other; ShowActiveParameters is the only place that fills it.
        /// </summary>
        private List<IParameterEditingControl> currentEditingControls = new List<IParameterEditingControl>();

        public EditParametersView()
        {
            // Runs first so the default size of 1008 by 500 is in place before the child controls
            // are sized against Width below.
            InitializeComponent();
            BorderStyle = BorderStyle.FixedSingle;

            // The resize handler reads Parent, so the view is expected to be hosted in a parent
            // control before its first resize.
            Resize += ParametersEditorView_Resize;

            parametersTreeView = new TreeView {Width = TREE_WIDTH, CheckBoxes = true};
            // AfterCheck is detached and re-attached around every programmatic change of Checked
            // in this class, because assigning Checked on a node raises AfterCheck again.
            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
            parametersTreeView.BeforeSelect += ParametersTreeView_BeforeSelect;
            parametersTreeView.AfterSelect += parametersTreeView_AfterSelect;
            Controls.Add(parametersTreeView);
            // With the default margin of 3 the tree sits at (3, 3), so its Right edge is 303.
            parametersTreeView.Location = new Point(parametersTreeView.Margin.Left, parametersTreeView.Margin.Top);

            // GrowAndShrink lets the panel size itself to its buttons; the resize handler then
            // reads its Width and Height to pin it to the bottom right corner.
            buttonsPanel = new FlowLayoutPanel {FlowDirection = FlowDirection.LeftToRight, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink};

            new GroupBox {Text = "Include In Set"};

            selectAllButton = new Button {Text = "Select All"};
            selectAllButton.Click += selectAllButton_Click;

            clearAllButton = new Button {Text = "Clear All"};
            clearAllButton.Click += clearAllButton_Click;

            exportButton = new Button {Text = "Export"};
            exportButton.Click += exportButton_Click;

            importButton = new Button {Text = "Import"};
            importButton.Click += importButton_Click;

            retrieveButton = new Button {Text = "Retrieve"};
            retrieveButton.Click += retrieveButton_Click;

            setButton = new Button {Text = "Set"};
            setButton.Click += setButton_Click;
           
            collapseAllButton = new Button {Text = "Collapse All"};
            collapseAllButton.Click += collapseAllButton_Click;

            expandAllButton = new Button {Text = "Expand All"};
            expandAllButton.Click += expandAllButton_Click;
            
            // Buttons flow left to right in the order they are added here.
            buttonsPanel.Controls.Add(collapseAllButton);
            buttonsPanel.Controls.Add(expandAllButton);
            buttonsPanel.Controls.Add(selectAllButton);
            buttonsPanel.Controls.Add(clearAllButton);
            buttonsPanel.Controls.Add(exportButton);
            buttonsPanel.Controls.Add(importButton);
            buttonsPanel.Controls.Add(retrieveButton);
            buttonsPanel.Controls.Add(setButton);

            // TopDown with WrapContents off stacks the editors in one column, and AutoScroll gives
            // a scroll bar once they overflow the panel's height.
            editorPanel = new FlowLayoutPanel {FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false};

            Controls.Add(buttonsPanel);

            if (Parent != null)
            {
                Height = Parent.DisplayRectangle.Height;
                Width = Parent.DisplayRectangle.Width;
            }

            // Worked example with default margins and padding: 303 + 3 + 0 puts the editor panel's
            // left edge at 306. The resize handler changes only its size, so this position stays.
            editorPanel.Left = parametersTreeView.Right + parametersTreeView.Margin.Right + editorPanel.Padding.Left;
            editorPanel.Top = parametersTreeView.Top;
            editorPanel.Width = Width - parametersTreeView.Width;

            Controls.Add(editorPanel);
        }

        /// <summary>
        /// Sets every node in the tree to the given state by walking each root; callers detach
        /// AfterCheck first so the walk is not repeated by the event.
        /// </summary>
        private void CheckAllNodes(TreeView treeView, bool check)
        {
            foreach (TreeNode node in treeView.Nodes)
                CheckAllNodes(node, check);
        }

        /// <summary>
        /// Depth-first walk that sets the node, then its whole subtree. Parameter nodes also get
        /// their Include flag set, their open editor updated, and a ParameterIncludeChanged raised,
        /// so one call can raise the event many times.
        /// </summary>
        private void CheckAllNodes(TreeNode rootNode, bool check)
        {
            rootNode.Checked = check;

            ControllerParameter controllerParameter = rootNode.Tag as ControllerParameter;
            if (controllerParameter != null)
            {
                controllerParameter.Include = check;

                // Only parameters that currently have an editor are found here; IndexOf returns -1
                // for the rest, and the matching index into currentEditingControls relies on the
                // two lists sharing order.
                var idx = Model.ActiveParameters.IndexOf(controllerParameter);
                if (idx > -1)
                {
                    currentEditingControls[idx].Include = controllerParameter.Include;
                }
                var handler = ParameterIncludeChanged;
                if (handler != null)
                    handler(this, new ParameterIncludeChangedEventArgs(controllerParameter.Descriptor.Id, controllerParameter.Include));
            }

            foreach (TreeNode node in rootNode.Nodes)
                CheckAllNodes(node, check);
        }

        /// <summary>
        /// Recomputes the category check marks bottom-up: a leaf reports its own state, and a node
        /// with children becomes checked only when every child branch is checked. Example: a
        /// category with leaves A checked and B unchecked ends unchecked; check B and it ends
        /// checked.
        /// </summary>
        private bool IsTreeBranchChecked(TreeNode rootNode)
        {
            if (rootNode.Nodes.Count == 0)
                return rootNode.Checked;

            var hasAnUnchecked = false;

            // The loop has no early exit on purpose, so every sub-branch is visited and gets its
            // own check mark recomputed even after an unchecked one is found.
            foreach (TreeNode node in rootNode.Nodes)
            {
                if (!IsTreeBranchChecked(node))
                    hasAnUnchecked = true;
            }

            rootNode.Checked = !hasAnUnchecked;

            return !hasAnUnchecked;
        }

        

        /// <summary>
        /// Fires before the tree moves its selection. Category nodes carry no ControllerParameter
        /// and pass straight through, while for a parameter node the editors' values are saved
        /// first and the presenter may then veto the move.
        /// </summary>
        private void ParametersTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs treeViewCancelEventArgs)
        {
            Log.Debug("ParametersTreeViewOnBeforeSelect ({0})", treeViewCancelEventArgs.Node);

            var parameter = new ParameterChangingEventArgs(treeViewCancelEventArgs.Node.Tag as ControllerParameter);
            if (parameter.SelectedParameter == null)
                return;

            // Make sure we get the active parameter updated
            UpdateActiveParameter();

            var handler = ParameterChanging;
            if (handler != null)
            {
                handler(this, parameter);
                // The presenter's answer, set on the shared event args, decides whether the
                // selection is allowed to move; with no subscriber the selection always proceeds.
                treeViewCancelEventArgs.Cancel = parameter.Cancel;
            }
        }

        /// <summary>
        /// Handles a check made by the user or by code while this handler is attached. A parameter
        /// node updates its own Include; a category node pushes its state down to every descendant.
        /// Then all category marks are recomputed.
        /// </summary>
        private void ParametersTreeView_AfterCheck(object sender, TreeViewEventArgs treeViewEventArgs)
        {
            var treeNode = treeViewEventArgs.Node;
            // Detached for the whole body because the steps below assign Checked on other nodes,
            // which would otherwise re-enter this handler once for each changed node.
            parametersTreeView.AfterCheck -= ParametersTreeView_AfterCheck;

            var parameter = treeNode.Tag as ControllerParameter;
            if (parameter != null)
            {
                parameter.Include = treeNode.Checked;

                var idx = Model.ActiveParameters.IndexOf(parameter);
                if (idx > -1)
                {
                    currentEditingControls[idx].Include = parameter.Include;
                }
                var handler = ParameterIncludeChanged;
                if (handler != null)
                    handler(this, new ParameterIncludeChangedEventArgs(parameter.Descriptor.Id, parameter.Include));
            }
            else
            {
                // Checking a category selects every parameter beneath it, nested sub-categories
                // included, and raises ParameterIncludeChanged for each one.
                CheckAllNodes(treeNode, treeNode.Checked);
            }

            // Make all the parent nodes checked if all their child nodes are
            foreach (TreeNode node in parametersTreeView.Nodes)
                IsTreeBranchChecked(node);

            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
        }

        /// <summary>
        /// The presenter is told first, and then the tree, the Include flags and the open editors
        /// are all ticked with AfterCheck detached so the change is not processed again node by
        /// node.
        /// </summary>
        private void selectAllButton_Click(object sender, EventArgs e)
        {
            var handler = SelectAllClicked;
            if (handler != null)
                SelectAllClicked(this, EventArgs.Empty);

            parametersTreeView.AfterCheck -= ParametersTreeView_AfterCheck;
            CheckAllNodes(parametersTreeView, true);
            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
        }

        /// <summary>
        /// Mirror of Select All with every mark cleared; ParameterIncludeChanged is still raised
        /// for each parameter node through CheckAllNodes.
        /// </summary>
        private void clearAllButton_Click(object sender, EventArgs e)
        {
            var handler = ClearAllClicked;
            if (handler != null)
                ClearAllClicked(this, EventArgs.Empty);

            parametersTreeView.AfterCheck -= ParametersTreeView_AfterCheck;
            CheckAllNodes(parametersTreeView, false);
            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
        }

        /// <summary>
        /// Values typed into the editors are copied into the model first, so the export sees what
        /// is on screen.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            // Make sure we get the active parameter updated
            UpdateActiveParameter();

            var handler = ExportClicked;
            if (handler != null)
                ExportClicked(this, EventArgs.Empty);
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            var handler = ImportClicked;
            if (handler != null)
                ImportClicked(this, EventArgs.Empty);

        }

        /// <summary>
        /// Retrieve only raises the event; reading the values is left to the presenter, which
        /// reports back through ShowReadSuccess or the ShowRead failure methods.
        /// </summary>
        private void retrieveButton_Click(object sender, EventArgs e)
        {
            var handler = RetrieveClicked;
            if (handler != null)
                RetrieveClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// The model is refreshed from the editors before the presenter is told to send, for the
        /// same reason as Export.
        /// </summary>
        private void setButton_Click(object sender, EventArgs e)
        {
            // Make sure we get the active parameter updated
            UpdateActiveParameter();

            var handler = SetClicked;
            if (handler != null)
                SetClicked(this, EventArgs.Empty);
        }

        private void collapseAllButton_Click(object sender, EventArgs e)
        {
            // Only the first root node is collapsed, with all its descendants, and then expanded
            // again, so its top level stays visible while its sub-categories close; other root
            // nodes are left as they are.
            parametersTreeView.Nodes[0].Collapse(false);

            // The first node met is a root node, so this expands Nodes[0] again and then stops at
            // once.
            foreach (TreeNode node in parametersTreeView.Nodes)
            {
                if (node.Level == 0)
                {
                    node.Expand();
                    break;
                }
            }

            var handler = CollapseAllClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the first root node and its descendants are expanded.
        /// </summary>
        private void expandAllButton_Click(object sender, EventArgs e)
        {
            parametersTreeView.Nodes[0].ExpandAll();

            var handler = ExpandAllClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the set of parameters to edit. A parameter node yields just itself; a category
        /// yields its direct parameter children only, so parameters inside sub-categories are left
        /// out. Example: a category with one sub-category and two parameters gives a list of two.
        /// </summary>
        private void parametersTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Log.Debug("parametersTreeView_AfterSelect ({0})", e.Node);

            var selectedParameters = new List<ControllerParameter>();

            var controllerParameter = e.Node.Tag as ControllerParameter;
            if (controllerParameter != null)
            {
                Log.Debug("Parameter node selected - {0}/{1}", controllerParameter.Descriptor.Id, controllerParameter.Descriptor.Name);
                selectedParameters.Add(controllerParameter);
            }
            else
            {
                Log.Debug("No associated controller parameter, locating all parameters in the sub elements.");
                foreach (var node in e.Node.Nodes)
                {
                    controllerParameter = ((TreeNode) node).Tag as ControllerParameter;
                    if (controllerParameter != null)
                        selectedParameters.Add(controllerParameter);
                }
            }

            // A category with no direct parameters raises nothing, so the open editors stay as
            // they were.
            if (selectedParameters.Count > 0)
            {
                var handler = ParameterSelected;
                if (handler != null)
                    handler(this, new ParameterChangedEventArgs(selectedParameters));
            }
        }

        /// <summary>
        /// Builds the tree once the model is available and then raises RetrieveClicked, so values
        /// are read from the controller as if Retrieve had been pressed.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Load up the tree UI
            foreach (var category in Model.Parameters)
                AddParameters(null, category);

            // Assumes Model.Parameters yields at least one non-null category, since Nodes[0] is
            // read without a check.
            parametersTreeView.Nodes[0].ExpandAll();
            parametersTreeView.Nodes[0].EnsureVisible();

            var handler = RetrieveClicked;
            if (handler != null)
                RetrieveClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds one category node, tagged with its ParameterCategory, and recurses into
        /// sub-categories before adding the category's own parameters, so sub-categories are listed
        /// above the parameters. Parameter nodes are tagged with the model's ControllerParameter
        /// instance, which every other handler reads back from Tag.
        /// </summary>
        private void AddParameters(TreeNode parentNode, ParameterCategory p)
        {
            // A null category adds nothing, including no node for it.
            if (p == null)
                return;

            var treeNode = new TreeNode();
            treeNode.Text = p.Name;
            treeNode.Tag = p;

            if (parentNode != null)
                parentNode.Nodes.Add(treeNode);
            else
                parametersTreeView.Nodes.Add(treeNode);

            if (p.Categories != null)
            {
                foreach (var subCategory in p.Categories)
                    AddParameters(treeNode, subCategory);
            }

            foreach (var parameter in p.Parameters)
            {
                // Parameters flagged out of the list get no node, so they can never be selected,
                // checked or found by FindParameterNode.
                if (!parameter.IncludeInList)
                    continue;

                var childNode = new TreeNode();
                childNode.Text = parameter.Name;
                // The tag is the instance stored in Model.ParameterInstances, which is the same
                // object the editors and Model.ActiveParameters are compared against.
                childNode.Tag = Model.ParameterInstances[parameter];
                childNode.Checked = false;
                treeNode.Nodes.Add(childNode);
            }
        }

        /// <summary>
        /// Fills the parent's display area, lets the tree take the full height less padding and
        /// margins, pins the buttons to the bottom right, and gives the editor panel what is left.
        /// Example: height 500, zero padding and tree margins of 3 give a tree 494 pixels tall.
        /// </summary>
        private void ParametersEditorView_Resize(object sender, EventArgs e)
        {
            Height = Parent.DisplayRectangle.Height;
            Width = Parent.DisplayRectangle.Width;

            parametersTreeView.Height = Height - Padding.Bottom - Padding.Top  - parametersTreeView.Margin.Top - parametersTreeView.Margin.Bottom;

            buttonsPanel.Location = new Point(Width - buttonsPanel.Width - buttonsPanel.Margin.Right, Height - Padding.Bottom - buttonsPanel.Margin.Bottom - buttonsPanel.Height);
            buttonsPanel.BorderStyle = BorderStyle.FixedSingle;

            // BoundsSpecified.Size makes SetBounds ignore the zero position and change only width
            // and height, keeping the panel's left edge beside the tree. Its height leaves room
            // for the buttons panel underneath.
            editorPanel.SetBounds(0, 0, ClientRectangle.Width - parametersTreeView.ClientRectangle.Width - parametersTreeView.Margin.Right - parametersTreeView.Margin.Left - Padding.Right - Padding.Left - editorPanel.Margin.Right - editorPanel.Margin.Left,
                ClientRectangle.Height - buttonsPanel.Height - buttonsPanel.Margin.Top - editorPanel.Margin.Bottom - editorPanel.Margin.Top - Padding.Top,                BoundsSpecified.Size);
        }


        /// <summary>
        /// Replaces every editor with a fresh one for each entry of Model.ActiveParameters, in the
        /// same order, so the two lists stay matched by index. With no active parameters it returns
        /// at once and the previous editors stay on screen.
        /// </summary>
        public void ShowActiveParameters()
        {
            if (Model.ActiveParameters.Count == 0)
                return;

            currentEditingControls.Clear();
            editorPanel.Controls.Clear();

            editorPanel.BorderStyle = BorderStyle.FixedSingle;

            foreach (var editingParameter in Model.ActiveParameters)
            {
                Log.Debug("Rendering the Active parameter {0}", editingParameter.Descriptor.Name);
                IParameterEditingControl editorControl;
                
                // One editor class for each parameter type; any other type throws before anything
                // is added for that parameter, leaving the editors built so far in place.
                switch (editingParameter.Descriptor.ParameterType)
                {
                    case (ParameterType.Numeric):
                        editorControl = new NumericParameterDisplay(editingParameter);
                        break;
                    case (ParameterType.String):
                        editorControl = new StringParameterDisplay(editingParameter);
                        break;
                    case (ParameterType.Boolean):
                        editorControl = new BooleanParameterDisplay(editingParameter);
                        break;
                    case (ParameterType.Enumeration):
                        editorControl = new EnumerationParameterDisplay(editingParameter);
                        break;
                    case (ParameterType.Struct):
                        editorControl = new StructParameterDisplay(editingParameter);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                currentEditingControls.Add(editorControl);
                editorPanel.Controls.Add(editorControl as UserControl);
            }

            // Bind the edit parameter object and the on value changed handler to update the parameter 
            for (var i = 0; i < currentEditingControls.Count; i++)
            {
                // ValueChanged is attached before the value is assigned, so a change event raised
                // by that assignment already goes through CurrentEditingControl_ValueChanged and
                // writes the value back to the model.
                currentEditingControls[i].ValueChanged += CurrentEditingControl_ValueChanged;
                currentEditingControls[i].ValueErrorChanged += CurrentEditingControl_ValueErrorChanged;
                // The value goes in before include changes are heard, and the include state after
                // it: a Boolean editor ticks its own box when its value is set, and showing an
                // editor leaves the parameter's include state as it was.
                currentEditingControls[i].Value = Model.ActiveParameters[i].Value;
                currentEditingControls[i].IncludeChanged += CurrentEditingControl_IncludeChanged;

                currentEditingControls[i].Include = Model.ActiveParameters[i].Include;
                currentEditingControls[i].ValueError = Model.ActiveParameters[i].ValueError;
            }
        }

        public void ShowNoConnectionAvailable()
        {
            MessageBox.Show("Operation not available - no devices connected/found");
        }

        public void ShowNoParametersSelected()
        {
            MessageBox.Show("Operation not available - no parameters selected", "Operation Aborted", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowReadParsingFailed()
        {
            MessageBox.Show("Read failed - error parsing returned data", "Read Parameter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowReadTimeout()
        {
            MessageBox.Show("Read failed - operation timeout", "Read Parameter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowReadSendFailed()
        {
            MessageBox.Show("Read failed - error transmitting the values", "Read Parameter", MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        public void ShowReadSuccess()
        {
            // A successful read only updates the status line; the read failures instead open
            // message boxes.
            Model.UpdateStatusMessage("Parameters read completed", KnownColor.Black);
        }

        public void ShowSetSuccess()
        {
            // Clears the marks under the first root so the next set starts with nothing selected;
            // CheckAllNodes also clears each parameter's Include and raises
            // ParameterIncludeChanged for each one.
            CheckAllNodes(parametersTreeView.Nodes[0], false);
            Model.UpdateStatusMessage("Parameter set operation completed successfully", KnownColor.Black  );
        }

        /// <summary>
        /// Maps one per-parameter result code to a red status message; Okay with no message set
        /// shows nothing. A result with no code reaches the catch block below, and a code outside
        /// the enum throws ArgumentOutOfRangeException to the caller.
        /// </summary>
        public void ShowParameterResult(ParameterSetResultFragment setResult)
        {
            var errorMessage = default(string);

            try
            {
                // ResultCode is nullable, so Value throws InvalidOperationException when no code
                // was received; that exception is what the catch below handles.
                switch ((ParameterResultCode) setResult.ResultCode.Value)
                {
                    case ParameterResultCode.Error:
                        errorMessage = string.Format("An error occurred reading parameter identifier {0}", setResult.ParameterId);
                        // Each failure case sets its message and then jumps to Okay, so status
                        // reporting lives in one place; a plain Okay leaves the message null and
                        // shows nothing.
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.InvalidParameter:
                        errorMessage = string.Format("Invalid parameter identifier {0}", setResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.OutOfRange:
                        errorMessage = string.Format("Value is out of range for parameter {0}", setResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.AccessDenied:
                        errorMessage = string.Format("Access denied (not writeable) for parameter {0}", setResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.IncorrectFormat:
                        errorMessage = "Invalid/incorrect format for parameter";
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.Okay:
                        if(errorMessage != null)
                            Model.UpdateStatusMessage(string.Format("Parameter set operation failed: {0}", errorMessage), KnownColor.Red);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (InvalidOperationException)
            {
                // Without a parameter id the missing code is dropped silently; with one, a message
                // box shows the id and the raw code, or null.
                if (setResult.ParameterId.HasValue)
                {
                    errorMessage = string.Format("Could not process read result for parameter {0}, received value {1}", setResult.ParameterId.Value,
                        setResult.ResultCode.HasValue ? setResult.ResultCode.Value.ToString(CultureInfo.InvariantCulture) : "null");

                    MessageBox.Show(errorMessage, "Set Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Read-side twin of the method above, with the same code-to-message mapping, the same goto
        /// chain into Okay, and the same handling of a missing result code.
        /// </summary>
        public void ShowParameterResult(ParameterReadResultFragment readResult)
        {
            string errorMessage = null;

            try
            {
                switch ((ParameterResultCode) readResult.ResultCode.Value)
                {
                    case ParameterResultCode.Error:
                        errorMessage = string.Format("An error occurred reading parameter identifier {0}", readResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.InvalidParameter:
                        errorMessage = string.Format("Invalid parameter identifier {0}", readResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.OutOfRange:
                        errorMessage = string.Format("Value is out of range for parameter {0}", readResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.AccessDenied:
                        errorMessage = string.Format("Access denied (not readable) for parameter {0}", readResult.ParameterId);
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.IncorrectFormat:
                        errorMessage = "Invalid/incorrect format for parameter";
                        goto case ParameterResultCode.Okay;
                    case ParameterResultCode.Okay:
                    if (errorMessage != null)
                            Model.UpdateStatusMessage(string.Format("Parameter set operation failed: {0}", errorMessage), KnownColor.Red);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (InvalidOperationException)
            {
                if (readResult.ParameterId.HasValue)
                {
                    errorMessage = string.Format("Could not process read result for parameter {0}, received value {1}", readResult.ParameterId,
                        readResult.ResultCode.HasValue ? readResult.ResultCode.Value.ToString(CultureInfo.InvariantCulture) : "null");

                    MessageBox.Show(errorMessage, "Parameter Set Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The result code is turned into text by string concatenation, so the enum member's name
        /// appears in the message.
        /// </summary>
        public void ShowSetFailed(ParameterSetOperationResults.ResultCode resultCode)
        {
            MessageBox.Show("Failed to set the parameters - " + resultCode);
        }

        /// <summary>
        /// Shows the parameter's descriptor id, not its name, followed by the validation message on
        /// its own paragraph.
        /// </summary>
        public void ShowValidationMessage(ControllerParameter parameter, string message)
        {
             var messageString = String.Format("Validation failed for parameter {0}\n\n{1}", parameter.Descriptor.Id, message);
             var title = "Parameter invalid";
            MessageBox.Show(messageString, title, MessageBoxButtons.OK, MessageBoxIcon.Warning );
        }

        private void CleanupCurrentControl()
        {
            foreach (var control in currentEditingControls)
            {
                control.IncludeChanged -= CurrentEditingControl_IncludeChanged;
            }
        }

        /// <summary>
        /// Carries a tick made in an editor's include box over to the tree and the presenter. Both
        /// null checks log and return, so nothing changes if the sender is not an editor or has no
        /// parameter.
        /// </summary>
        private void CurrentEditingControl_IncludeChanged(object sender, EventArgs eventArgs)
        {
            var control = sender as IParameterEditingControl;
            if(control == null)
            {
                Log.Error("The control was not an editing control type.");
                return;
            }

            if (control.Parameter == null)
            {
                Log.Error("There is not parameter associated with the editing control.");
                return;
            }

            // Find the tree node that has this parameter
            TreeNode node = null;

            // Roots are searched in order and the first match wins.
            foreach (TreeNode rootNode in parametersTreeView.Nodes)
            {
                node = FindParameterNode(rootNode, control.Parameter);
                if (node != null)
                    break;
            }

            if (node == null)
            {
                Log.Error("Node not found in the TreeView.");
                return;
            }

            // Assigning Checked goes through ParametersTreeView_AfterCheck while that handler is
            // attached, which updates the parameter's Include and recomputes the category marks
            // above the node.
            node.Checked = control.Include;
            var handler = ParameterIncludeChanged;
            if (handler != null)
            {
                handler(this, new ParameterIncludeChangedEventArgs(control.Descriptor.Id, control.Include));
            }
        }

        /// <summary>
        /// Shows the model's validation result on the editor of one parameter: it is invalid only
        /// when Model.ValidationMessages holds an entry for it, otherwise it is shown valid with an
        /// empty message. Only the first editor bound to that parameter is updated.
        /// </summary>
        public void ShowValidationResults(ControllerParameter parameter)
        {
            var valid = true;
            var message = "";

            if (Model.ValidationMessages != null && Model.ValidationMessages.ContainsKey(parameter))
            {
                valid = false;
                message = Model.ValidationMessages[parameter];
                Log.Debug(string.Format("Validation error on parameter {0} - {1}", parameter.Descriptor.Id, message));
            }

            foreach (var editingControl in currentEditingControls)
            {
                if(editingControl.Parameter == parameter)
                {
                    editingControl.ShowValidation(valid, message);
                    break;
                }
            }
        }

        public void ShowValidationFailed()
        {
            MessageBox.Show("Operation aborted - some of the selected parameters failed validation", "Operation Aborted", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowSetAborted(string message)
        {
            MessageBox.Show(String.Format("Set parameters failed:\n{0}", message), "Operation Aborted",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Only the buttons are switched off; the tree and the editors stay usable while the
        /// controls are disabled.
        /// </summary>
        public void DisableControls()
        {
            clearAllButton.Enabled = false;
            selectAllButton.Enabled = false;
            setButton.Enabled = false;
            retrieveButton.Enabled = false;
            exportButton.Enabled = false;
            importButton.Enabled = false;
            collapseAllButton.Enabled = false;
            expandAllButton.Enabled = false;
        }

        public void EnableControls()
        {
            clearAllButton.Enabled = true;
            selectAllButton.Enabled = true;
            setButton.Enabled = true;
            retrieveButton.Enabled = true;
            exportButton.Enabled = true;
            importButton.Enabled = true;
            collapseAllButton.Enabled = true;
            expandAllButton.Enabled = true;
        }

        /// <summary>
        /// Each event is raised only when something has subscribed; every raise in this class
        /// checks for a null handler first.
        /// </summary>
        public event ParameterChangedEventHandler ParameterSelected;
        public event ParameterIncludeChangedEventHandler ParameterIncludeChanged;
        public event EventHandler ExportClicked;
        public event EventHandler ImportClicked;
        public event EventHandler SetClicked;
        public event EventHandler RetrieveClicked;
        public event EventHandler ClearAllClicked;
        public event EventHandler SelectAllClicked;
        public event EventHandler CollapseAllClicked;
        public event EventHandler ExpandAllClicked;
        public event ParameterChangingEventHandler ParameterChanging;

        /// <summary>
        /// Sets the default name and size and hooks the Layout event; the child controls are
        /// created in the constructor, not here.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // EditParametersView
            // 
            Name = "EditParametersView";
            Size = new Size(1008, 500);
            Layout += EditParametersView_Layout;
            ResumeLayout(false);
        }

        private void EditParametersView_Layout(object sender, LayoutEventArgs e)
        {
        }

        /// <summary>
        /// Copies every editor's value into the matching entry of Model.ActiveParameters. If the
        /// counts differ the index pairing cannot be trusted, so it logs and copies nothing rather
        /// than mixing values between parameters.
        /// </summary>
        private void UpdateActiveParameter()
        {
            // Update the active parameter values
            if (Model.ActiveParameters.Count != currentEditingControls.Count)
            {
                Log.Error("The number of active parameters does not match the number of editing controls.");
                return;
            }

            for (var i = 0; i < Model.ActiveParameters.Count; i++)
            {
                Model.ActiveParameters[i].Value = currentEditingControls[i].Value;
            }
        }

        public event ValidateParameterRequestedEventHandler ValidateParameterRequested;

        /// <summary>
        /// Reports a routing failure to the log only; the user sees no message box for it.
        /// </summary>
        public void ShowRoutingFailure(ControllerParameter failedParameter)
        {
            var title = "Parameter Routing Failed";
            var message = String.Format("Could not route parameter {0} ({1}) - device {2} not found.", failedParameter.Descriptor.Id, failedParameter.Descriptor.Name, failedParameter.Descriptor.TargetDevice);

            Log.Error(title + " - " + message );
        }

        /// <summary>
        /// A change in an editor's error state asks the presenter to validate that editor's
        /// parameter again.
        /// </summary>
        private void CurrentEditingControl_ValueErrorChanged(object sender, EventArgs e)
        {
            var control = sender as IParameterEditingControl;

            var handler = ValidateParameterRequested;
            if (handler != null)
                handler(this, new ValidateParameterRequestedEventArgs(control.Parameter));
        }

        /// <summary>
        /// Writes one edited value straight into the model as it changes, then asks the presenter
        /// to validate it, so validation marks follow each edit.
        /// </summary>
        private void CurrentEditingControl_ValueChanged(object sender, EventArgs eventArgs)
        {
            Log.Info("Updating active parameter");

            // Update the active parameter
            var control = sender as IParameterEditingControl;

            // Find the ControllerParameter associated with this editing control
            var i = Model.ActiveParameters.IndexOf(control.Parameter);

            Model.ActiveParameters[i].Value = control.Value;

            var handler = ValidateParameterRequested;
            if(handler != null)
                handler(this, new ValidateParameterRequestedEventArgs(control.Parameter));
        }

        /// <summary>
        /// The dialog is centred on and owned by the form that contains this view, so it stays
        /// above that form while it is open.
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            dialog.StartPosition = FormStartPosition.CenterParent;
            return dialog.ShowDialog(ParentForm);
        }

        /// <summary>
        /// Finds a parameter node from the specified root node of a tree view search.
        /// </summary>
        /// <param name="rootNode">The starting root node for the search</param>
        /// <param name="parameter">The parameter to serach for</param>
        /// <returns>The node containing the parameter, if found; null if not</returns>
        private TreeNode FindParameterNode(TreeNode rootNode, ControllerParameter parameter)
        {
            // Matches on the node's tag with ==, and searches depth-first so the first match in
            // tree order is returned.
            var p = rootNode.Tag as ControllerParameter;
            if (p != null && p == parameter)
                return rootNode;

            TreeNode foundNode = null;
            foreach (TreeNode node in rootNode.Nodes)
            {
                foundNode = FindParameterNode(node, parameter);
                if (foundNode != null)
                    break;
            }

            return foundNode;
        }
    }

    /// <summary>
    /// Closes MainPartView over EditParametersModel, so the model the view reads is of that type.
    /// </summary>
    public class EditParametersViewSlice : MainPartView<EditParametersModel>
    {
    }
}
