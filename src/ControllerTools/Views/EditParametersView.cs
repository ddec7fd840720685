/*
 * Windows Forms view for browsing and editing controller parameters. It shows a checkable tree of
 * categories and parameters on the left, a vertical panel of type-specific editing controls on the
 * right, and a row of action buttons at the bottom right. User actions become events for the bound
 * presenter, which answers by calling the Show methods and by reading and writing the shared
 * model. Tree check marks, the editing controls' include flags and each parameter's Include are
 * kept in step in both directions, with the tree's AfterCheck handler detached while check marks
 * change in code. currentEditingControls is filled in the same order as Model.ActiveParameters,
 * and several methods rely on that positional match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ControllerTools.Common.Device;
using ControllerTools.Common.Parameters;
using ControllerTools.Communication;
using ControllerTools.Presenters;
using NLog;
using WinFormsMvp;

namespace ControllerTools.Views
{
    /// <summary>
    /// The WinFormsMvp attribute binds EditParametersPresenter to this view. The view builds its
    /// controls in code and gets its model through the EditParametersViewSlice base.
    /// </summary>
    [PresenterBinding(typeof (EditParametersPresenter))]
    public class EditParametersView : EditParametersViewSlice, IEditParametersView
    {
        private static readonly Logger Log = LogManager.GetLogger("EditParametersView");

        /// <summary>
        /// Parallel to Model.ActiveParameters: entry i edits Model.ActiveParameters[i].
        /// CheckAllNodes, the AfterCheck handler and UpdateActiveParameter index both lists with
        /// the same position.
        /// </summary>
        private readonly List<IParameterEditingControl> currentEditingControls = new List<IParameterEditingControl>();

        /// <summary>
        /// Fixed tree width in pixels; the editor panel takes the remaining width.
        /// </summary>
        private const int TREE_WIDTH = 300;

        private TreeView parametersTreeView;
        private FlowLayoutPanel buttonsPanel;
        private FlowLayoutPanel editorPanel;
        private Button setButton;
        private Button exportButton;
        private Button importButton;
        private Button retrieveButton;
        private Button selectAllButton;
        private Button collapseAllButton;
        private Button expandAllButton;

        /// <summary>
        /// Builds all child controls in code and wires their events. The final sizes come from
        /// ParametersEditorView_Resize once the control has a parent.
        /// </summary>
        public EditParametersView()
        {
            BorderStyle = BorderStyle.FixedSingle;

            Resize += ParametersEditorView_Resize;

            // Create the parameters treeview control
            parametersTreeView = new TreeView { Width = TREE_WIDTH, CheckBoxes = true };
            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
            parametersTreeView.BeforeSelect += ParametersTreeView_BeforeSelect;
            parametersTreeView.AfterSelect += parametersTreeView_AfterSelect;
            this.Controls.Add(parametersTreeView); 
            // Offsets the tree by its own margins so it does not touch the view's border.
            parametersTreeView.Location = new Point(parametersTreeView.Margin.Left, parametersTreeView.Margin.Top);

            // Create the flow layout control to hold the buttons
            buttonsPanel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            var includeInSetGroupBox = new GroupBox
            {
                Text = "Include In Set"
            };

            // Create the buttons to add to the button flow control
            selectAllButton = new Button
            {
                Text = "Select All"
            };
            selectAllButton.Click += selectAllButton_Click;

            exportButton = new Button
            {
                Text = "Export"
            };
            exportButton.Click += exportButton_Click;

            importButton = new Button
            {
                Text = "Import"
            };
            importButton.Click += importButton_Click;

            retrieveButton = new Button
            {
                Text = "Retrieve"
            };
            retrieveButton.Click += retrieveButton_Click;

            setButton = new Button
            {
                Text = "Set"
            };
            setButton.Click += setButton_Click;

            collapseAllButton = new Button
            {
                Text = "Collapse All"
            };
            collapseAllButton.Click += collapseAllButton_Click;

            expandAllButton = new Button
            {
                Text = "Expand All"
            };
            expandAllButton.Click += expandAllButton_Click;

            // Add the buttons to the flow layout
            buttonsPanel.Controls.Add(collapseAllButton);
            buttonsPanel.Controls.Add(expandAllButton);
            buttonsPanel.Controls.Add(selectAllButton);
            buttonsPanel.Controls.Add(exportButton);
            buttonsPanel.Controls.Add(importButton);
            buttonsPanel.Controls.Add(retrieveButton);
            buttonsPanel.Controls.Add(setButton);

            // Create the flow layout for the editing controls
            editorPanel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                AutoScroll = true,
                WrapContents = false
            };

            Controls.Add(buttonsPanel);

            // Only sizes the view from its parent if one is already set; otherwise the Resize
            // handler does it later.
            if (Parent != null)
            {
                Height = Parent.DisplayRectangle.Height;
                Width = Parent.DisplayRectangle.Width;
            }
            // Places the editor panel just right of the tree, aligned with the tree's top edge.
            editorPanel.Left = parametersTreeView.Right + parametersTreeView.Margin.Right + editorPanel.Padding.Left;
            editorPanel.Top = parametersTreeView.Top;
            editorPanel.Width = this.Width - parametersTreeView.Width;
        
            Controls.Add(editorPanel);
        }

        #region IEditParametersView implementation

        /// <summary>
        /// Raised by this view and handled by the bound presenter.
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
        public event ValidateParameterRequestedEventHandler ValidateParameterRequested;


        /// <summary>
        /// Creates an editing control for each of the active parameters and
        /// fills it with the parameter's current state.
        /// </summary>
        public void ShowActiveParameters()
        {
            if (Model.ActiveParameters.Count == 0)
            {
                return;
            }

            currentEditingControls.Clear();
            editorPanel.Controls.Clear();
            editorPanel.BorderStyle = BorderStyle.FixedSingle;

            foreach (ControllerParameter parameter in Model.ActiveParameters)
            {
                Log.Debug("Rendering the Active parameter {0}", parameter.Descriptor.Name);

                IParameterEditingControl editingControl;
                // Picks the display class from the parameter's declared type. A type outside the
                // five handled cases throws ArgumentOutOfRangeException and leaves the panel
                // partly filled.
                switch (parameter.Descriptor.ParameterType)
                {
                    case ParameterType.Numeric:
                        editingControl = new NumericParameterDisplay(parameter);
                        break;
                    case ParameterType.String:
                        editingControl = new StringParameterDisplay(parameter);
                        break;
                    case ParameterType.Boolean:
                        editingControl = new BooleanParameterDisplay(parameter);
                        break;
                    case ParameterType.Enumeration:
                        editingControl = new EnumerationParameterDisplay(parameter);
                        break;
                    case ParameterType.Struct:
                        editingControl = new StructParameterDisplay(parameter);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                currentEditingControls.Add(editingControl);
                // Each display is expected to be a UserControl; the panel holds the control while
                // the list holds its editing interface.
                editorPanel.Controls.Add(editingControl as UserControl);
            }

            // Runs after all controls exist and uses the same index i for the control and the
            // model entry. Handlers are attached before Include, Value and ValueError are
            // assigned, so any change notifications those setters raise are already handled here.
            for (var i = 0; i < currentEditingControls.Count; i++)
            {
                currentEditingControls[i].ValueChanged += CurrentEditingControl_ValueChanged;
                currentEditingControls[i].ValueErrorChanged += CurrentEditingControl_ValueErrorChanged;
                currentEditingControls[i].IncludeChanged += CurrentEditingControl_IncludeChanged;
                currentEditingControls[i].Include = Model.ActiveParameters[i].Include;
                currentEditingControls[i].Value = Model.ActiveParameters[i].Value;
                currentEditingControls[i].ValueError = Model.ActiveParameters[i].ValueError;
            }
        }

        /// <summary>
        /// Notify the user that no connection to the device is available
        /// </summary>
        public void ShowNoConnectionAvailable()
        {
            MessageBox.Show("Operation not available - no devices connected/found");
        }

        /// <summary>
        /// Notify the user that no parameters have been selected
        /// </summary>
        public void ShowNoParametersSelected()
        {
            MessageBox.Show("Operation not available - no parameters selected",
                            "Operation Aborted",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Notify the user that the read sequence has failed at the parsing
        /// of the return values.
        /// </summary>
        public void ShowReadParsingFailed()
        {
            MessageBox.Show("Read failed - error parsing returned data",
                            "Read Parameter",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Notify the user that the read sequence failed due to timeout
        /// </summary>
        public void ShowReadTimeout()
        {
            MessageBox.Show("Read failed - operation timeout", 
                            "Read Parameter", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Notify the user that the read sequence failed during the exchange of parameters
        /// </summary>
        public void ShowReadSendFailed()
        {
            MessageBox.Show("Read failed - error transmitting the values", 
                            "Read Parameter", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Warning);
        }

        public void ShowTooManyParametersError()
        {
            MessageBox.Show("Read failed - Too many parameters selected", 
                            "Read Parameter", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Warning);
        }



        /// <summary>
        /// Notify the user that the parameters have been read
        /// </summary>
        public void ShowReadSuccess()
        {
            Model.UpdateStatusMessage("Parameters read completed", KnownColor.Black);
        }

        /// <summary>
        /// Clears the check marks under the first root node. That clears Include on each parameter
        /// found there and raises ParameterIncludeChanged once per parameter before the status
        /// message is set.
        /// </summary>
        public void ShowSetSuccess()
        {
            CheckAllNodes(parametersTreeView.Nodes[0], false);
            Model.UpdateStatusMessage("Parameter set operation completed successfully", KnownColor.Black);
        }

        /// <summary>
        /// Turns one set result into a status-line message. Success writes nothing, and the error
        /// cases write a red "Parameter set operation failed" line.
        /// </summary>
        public void ShowParameterResult(ParameterSetResultFragment setResult)
        {
            string errorText = null;

            try
            {
                // ResultCode is nullable. A null value makes this enum cast throw
                // InvalidOperationException, and the catch below handles it.
                switch ((ParameterResultCode)setResult.ResultCode)
                {
                    case ParameterResultCode.Success:
                        break;
                    case ParameterResultCode.ReadError:
                        // A missing ParameterId prints as 65535 through the ?? 0xffff fallback.
                        errorText = string.Format("An error occurred reading parameter identifier {0}", setResult.ParameterId ?? 0xffff);
                        break;
                    case ParameterResultCode.InvalidIdentifier:
                        errorText = string.Format("Invalid parameter identifier {0}", setResult.ParameterId ?? 0xffff);
                        break;
                    case ParameterResultCode.ParameterValueOutOfRange:
                        errorText = string.Format("Value is out of range for parameter {0}", setResult.ParameterId ?? 0xffff);
                        break;
                    case ParameterResultCode.AccessDenied:
                        errorText = string.Format("Access denied (not writeable) for parameter {0}", setResult.ParameterId ?? 0xffff);
                        break;
                    case ParameterResultCode.InvalidParameterFormat:
                        errorText = "Invalid/incorrect format for parameter";
                        break;
                    default:
                        // A code outside the enum's named values throws
                        // InvalidOperationException. Like the null case, the catch below
                        // handles it.
                        throw new InvalidOperationException();
                }
                if(errorText != null)
                    Model.UpdateStatusMessage(string.Format("Parameter set operation failed: {0}", errorText), KnownColor.Red);
            }
            catch (InvalidOperationException)
            {
                // When the identifier is unknown nothing is shown, so such a result is dropped
                // silently.
                if (setResult.ParameterId.HasValue)
                {
                    errorText = string.Format("Could not process read result for parameter {0}, received value {1}",
                                              setResult.ParameterId.Value,
                                              setResult.ResultCode.HasValue
                                                  ? setResult.ResultCode.Value.ToString(CultureInfo.InvariantCulture)
                                                  : "null");
                    MessageBox.Show(errorText, "Set Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Read-result counterpart of the set-result overload. It uses the same status-line
        /// wording, and a null ResultCode again reaches the InvalidOperationException catch.
        /// </summary>
        public void ShowParameterResult(ParameterReadResultFragment readResult)
        {
            string errorText = null;

            try
            {
                switch ((ParameterResultCode)readResult.ResultCode)
                {
                    case ParameterResultCode.Success:
                        break;
                    case ParameterResultCode.ReadError:
                        // ParameterId is passed as a nullable here, so a missing identifier
                        // formats as an empty string instead of 65535.
                        errorText = string.Format("An error occurred reading parameter identifier {0}", readResult.ParameterId);
                        break;
                    case ParameterResultCode.InvalidIdentifier:
                        errorText = string.Format("Invalid parameter identifier {0}", readResult.ParameterId);
                        break;
                    case ParameterResultCode.ParameterValueOutOfRange:
                        errorText = string.Format("Value is out of range for parameter {0}", readResult.ParameterId);
                        break;
                    case ParameterResultCode.AccessDenied:
                        errorText = string.Format("Access denied (not readable) for parameter {0}", readResult.ParameterId);
                        break;
                    case ParameterResultCode.InvalidParameterFormat:
                        errorText = "Invalid/incorrect format for parameter";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                if (errorText != null)
                {
                    Model.UpdateStatusMessage(string.Format("Parameter set operation failed: {0}", errorText), KnownColor.Red);                
                }
            }
            catch (InvalidOperationException)
            {
                // Shows the dialog only when the identifier is known; otherwise the unprocessable
                // result is dropped.
                if (readResult.ParameterId.HasValue)
                {
                    errorText = string.Format("Could not process read result for parameter {0}, received value {1}",
                                              readResult.ParameterId,
                                              readResult.ResultCode.HasValue
                                                  ? readResult.ResultCode.Value.ToString(CultureInfo.InvariantCulture)
                                                  : "null");
                    MessageBox.Show(errorText, "Parameter Set Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public void ShowSetFailed(ParameterSetOperationResults.ResultCode resultCode)
        {
            // The enum value is appended through its ToString, so the dialog shows the member
            // name, or the number for an undefined code.
            MessageBox.Show("Failed to set the parameters - " + resultCode);
        }

        public void ShowValidationMessage(ControllerParameter parameter, string message)
        {
            var messageBoxText = string.Format("Validation failed for parameter {0}\n\n{1}", parameter.Descriptor.Id, message);
            var caption = "Parameter invalid";

            MessageBox.Show(messageBoxText, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Marks one parameter's editing control valid or invalid. A parameter counts as valid
        /// unless Model.ValidationMessages holds an entry for it, and a null dictionary also counts
        /// as valid.
        /// </summary>
        public void ShowValidationResults(ControllerParameter parameter)
        {
            var valid = true;
            var message = "";

            if ((Model.ValidationMessages != null) && (Model.ValidationMessages.ContainsKey(parameter)))
            {
                valid = false;
                message = Model.ValidationMessages[parameter];
                Log.Debug(string.Format("Validation error on parameter {0} - {1}", parameter.Descriptor.Id, message));
            }

            // Matches the control by its Parameter reference and updates only the first match.
            foreach (IParameterEditingControl currentEditingControl in currentEditingControls)
            {
                if (currentEditingControl.Parameter == parameter)
                {
                    currentEditingControl.ShowValidation(valid, message);
                    break;
                }
            }
        }


        /// <summary>
        /// Notify the user that there are validation issues with the parameters.
        /// </summary>
        public void ShowValidationFailed()
        {
            MessageBox.Show("Operation aborted - some of the selected parameters failed validation",
                            "Operation Aborted",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        public void ShowSetAborted(string message)
        {
            MessageBox.Show(string.Format("Set parameters failed:\n{0}", message),
                            "Operation Aborted",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Turns off all seven action buttons. The tree and the editing controls stay enabled.
        /// </summary>
        public void DisableControls()
        {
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
            selectAllButton.Enabled = true;
            setButton.Enabled = true;
            retrieveButton.Enabled = true;
            exportButton.Enabled = true;
            importButton.Enabled = true;
            collapseAllButton.Enabled = true;
            expandAllButton.Enabled = true;
        }

        /// <summary>
        /// Only logs the routing failure at error level; no dialog is shown to the user.
        /// </summary>
        public void ShowRoutingFailure(ControllerParameter failedParameter)
        {
            const string caption = "Parameter Routing Failed";
            var message = string.Format("Could not route parameter {0} ({1}) - device {2} not found.",
                            failedParameter.Descriptor.Id,
                            failedParameter.Descriptor.Name,
                            failedParameter.Descriptor.TargetDevice);

            Log.Error(caption + " - " + message);
        }

        #endregion

        #region IMainPartView implementation

        /// <summary>
        /// Centers the dialog over this view's form and makes that form its owner while it runs
        /// modally.
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            
            dialog.StartPosition = FormStartPosition.CenterParent;
            return dialog.ShowDialog(ParentForm);
        }
        #endregion

        /// <summary>
        /// Builds the tree from Model.Parameters, one root node per category. At least one category
        /// must be present, because Nodes[0] throws ArgumentOutOfRangeException on an empty tree.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Create the tree elements based on the contents of the model

            foreach (var rootNode in Model.Parameters)
                AddParameters(null, rootNode);

            parametersTreeView.Nodes[0].Collapse();
            // With level 0 this expands every root node, so each root shows its direct children
            // and nothing deeper is opened by this call.
            SetVisibleLevel(parametersTreeView.Nodes, 0);
            parametersTreeView.Nodes[0].EnsureVisible();
        }

        /// <summary>
        /// Expands every node in the collection, then recurses one level down with level - 1. A
        /// negative level stops the walk. For example, level 1 expands the roots and their
        /// children, and the next call with -1 returns at once.
        /// </summary>
        private void SetVisibleLevel(TreeNodeCollection rootNode, int level)
        {
            if (level < 0)
            {
                return;
            }

            foreach (TreeNode subnode in rootNode)
            {
                subnode.Expand();
                SetVisibleLevel(subnode.Nodes, level - 1);
            }
        }

        /// <summary>
        /// Applies the check state to every root and, through the node overload, to their whole
        /// subtrees.
        /// </summary>
        private void CheckAllNodes(TreeView treeView, bool check)
        {
            foreach (TreeNode rootNode in treeView.Nodes)
            {
                CheckAllNodes(rootNode, check);
            }
        }

        /// <summary>
        /// Sets the check state on a node and all its descendants, depth first. For each parameter
        /// node it sets Include, updates the matching editing control if the parameter is active,
        /// and raises ParameterIncludeChanged. Setting TreeNode.Checked raises the tree's
        /// AfterCheck event, which is why callers detach ParametersTreeView_AfterCheck around this
        /// walk.
        /// </summary>
        private void CheckAllNodes(TreeNode rootNode, bool check)
        {
            rootNode.Checked = check;
            var parameter = rootNode.Tag as ControllerParameter;
            if (parameter != null)
            {
                parameter.Include = check;
                // IndexOf gives -1 for a parameter that is not currently shown in the editor
                // panel; such parameters have no editing control to update.
                var index = Model.ActiveParameters.IndexOf(parameter);
                if (index > -1)
                {
                    currentEditingControls[index].Include = parameter.Include;
                }

                if (ParameterIncludeChanged != null)
                {
                    ParameterIncludeChanged(this, new ParameterIncludeChangedEventArgs(parameter.Descriptor.Id, parameter.Include));
                }

            }
            foreach (TreeNode subnode in rootNode.Nodes)
            {
                CheckAllNodes(subnode, check);
            }
        }

        /// <summary>
        /// Derives category check marks bottom-up: a leaf reports its own state, and a node with
        /// children becomes checked only if every child branch is checked. A category with no
        /// children is treated as a leaf and keeps its state.
        /// </summary>
        private bool IsTreeBranchChecked(TreeNode rootNode)
        {
            if (rootNode.Nodes.Count == 0)
                return rootNode.Checked;
            /*
             * The tree node is a category, set the status to be
             * checked if all the subelements are checked
             * */

            var found = false;

            // The loop does not stop at the first unchecked child, so every sub-branch is visited
            // and has its own mark recomputed. For example, children checked and unchecked leave
            // the category unchecked.
            foreach (TreeNode subnode in rootNode.Nodes)
                if (!IsTreeBranchChecked(subnode))
                    found = true;
            rootNode.Checked = !found;
            return !found;
        }

        /// <summary>
        /// Runs before the selection moves. Category nodes carry a ParameterCategory Tag rather
        /// than a ControllerParameter, so for them the method returns at once and the selection
        /// proceeds unchecked.
        /// </summary>
        private void ParametersTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs treeViewCancelEventArgs)
        {
            Log.Debug("ParametersTreeViewOnBeforeSelect ({0})", treeViewCancelEventArgs.Node);

            var eventArgs = new ParameterChangingEventArgs(treeViewCancelEventArgs.Node.Tag as ControllerParameter);
            if (eventArgs.SelectedParameter == null)
            {
               return;
            }

            // Copies the editing controls' values into the model before the presenter decides
            // whether the selection may change.
            UpdateActiveParameter();

            if (ParameterChanging != null)
            {
                ParameterChanging(this, eventArgs);
                // The presenter can set Cancel on its event args to keep the current selection;
                // the cancel only applies when a handler is attached.
                treeViewCancelEventArgs.Cancel = eventArgs.Cancel;
            }
        }

        /// <summary>
        /// Runs whenever a node's check state changes, including changes made in code while the
        /// handler is attached.
        /// </summary>
        private void ParametersTreeView_AfterCheck(object sender, TreeViewEventArgs treeViewEventArgs)
        {
            // The live check will be done on the update to make sure that it is on
            // both the item and the subitems
            var node = treeViewEventArgs.Node;

            
            // Detached so the check marks set below do not re-enter this handler; it is reattached
            // at the end.
            parametersTreeView.AfterCheck -= ParametersTreeView_AfterCheck;
            // This is a node associated with a parameter
            var parameter = node.Tag as ControllerParameter;
            if (parameter != null)
            {
                parameter.Include = node.Checked;
                var index = Model.ActiveParameters.IndexOf(parameter);
                if (index > -1)
                {
                    currentEditingControls[index].Include = parameter.Include;
                }

                if (ParameterIncludeChanged != null)
                {
                    ParameterIncludeChanged(this, new ParameterIncludeChangedEventArgs(parameter.Descriptor.Id, parameter.Include));
                }

            }
            else
            {
                // A category check cascades to all its descendants. This also sets Include on each
                // parameter under it and raises ParameterIncludeChanged per parameter.
                CheckAllNodes(node, node.Checked);
            }

            // Re-derives every category's mark from its children, so a parent shows checked only
            // when its whole branch is checked.
            foreach (TreeNode rootnode in parametersTreeView.Nodes)
            {
                IsTreeBranchChecked(rootnode);
            }

            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
            
        }

        /// <summary>
        /// Raises SelectAllClicked first, then checks every node with AfterCheck handling off. The
        /// per-parameter include events still come from CheckAllNodes.
        /// </summary>
        private void selectAllButton_Click(object sender, EventArgs e)
        {
            if (SelectAllClicked != null)
                SelectAllClicked(this, EventArgs.Empty);

            parametersTreeView.AfterCheck -= ParametersTreeView_AfterCheck;

            CheckAllNodes(parametersTreeView, true);

            parametersTreeView.AfterCheck += ParametersTreeView_AfterCheck;
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            // Pushes the edited values into the model so the export sees them.
            UpdateActiveParameter();
            if (ExportClicked != null)
            {
                ExportClicked(this, EventArgs.Empty);
            }
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            if (ImportClicked != null)
            {
                ImportClicked(this, EventArgs.Empty);
            }
        }

        private void retrieveButton_Click(object sender, EventArgs e)
        {
            if (RetrieveClicked != null)
            {
                RetrieveClicked(this, EventArgs.Empty);
            }
        }

        private void setButton_Click(object sender, EventArgs e)
        {
            // Copies the edited values into the model before the presenter runs the set operation.
            UpdateActiveParameter();
            if (SetClicked != null)
            {
                SetClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Requires a non-empty tree because it indexes Nodes[0] directly.
        /// </summary>
        private void collapseAllButton_Click(object sender, EventArgs e)
        {
            
            parametersTreeView.Nodes[0].Collapse();
            // Every node in parametersTreeView.Nodes has Level 0, so the loop always stops at the
            // first one. That is the same node collapsed just above, so the net effect is that
            // node shown open again after the collapse.
            foreach (TreeNode rootNode in parametersTreeView.Nodes)
            {
                if (rootNode.Level == 0)
                {
                    rootNode.Expand();
                    break;
                }
            }
            if (CollapseAllClicked != null)
            {
                CollapseAllClicked(this, EventArgs.Empty);
            }
        }

        private void expandAllButton_Click(object sender, EventArgs e)
        {
            // Expands only the first root's subtree; any other roots keep their state.
            parametersTreeView.Nodes[0].ExpandAll();
            if (ExpandAllClicked != null)
            {
                ExpandAllClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reports the selected parameters to the presenter. A parameter node gives a list of one.
        /// A category gives only its direct parameter children, so a category holding three
        /// parameters and one subcategory reports those three. An empty list raises nothing.
        /// </summary>
        private void parametersTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Log.Debug("parametersTreeView_AfterSelect ({0})", e.Node);
            // Send the event to signal that a new parameter was selected
            var parameters = new List<ControllerParameter>();

            var p = e.Node.Tag as ControllerParameter;
            // If the selected node has a parameter, then notify the presenter
            // of parameter selection, otherwise search through the sub nodes
            // to browse them
            if (p != null)
            {
                Log.Debug("Parameter node selected - {0}/{1}", p.Descriptor.Id, p.Descriptor.Name);
                parameters.Add(p);
            }
            else
            {
                Log.Debug("No associated controller parameter, locating all parameters in the sub elements.");
                foreach (TreeNode subnode in e.Node.Nodes)
                {
                    p = subnode.Tag as ControllerParameter;
                    if (p != null)
                    {
                        parameters.Add(p);
                    }
                }
            }

            if (parameters.Count > 0 && ParameterSelected != null)
            {
                ParameterSelected(this, new ParameterChangedEventArgs(parameters));
            }
        }

        #region Private Helpers
        /// <summary>
        /// Adds the properties and subcategories within the current category to the
        /// rendering tree.
        /// 
        /// This must be recursive as the category may have additional properties and 
        /// sub-categories within it.
        /// </summary>
        /// <param name="parentNode">The node in the tree that corresponds to the passed category</param>
        /// <param name="p">The category being added to the tree</param>
        private void AddParameters(TreeNode parentNode, ParameterCategory p)
        {
            if (p == null)
            {
                return;
            }

            var prop = new TreeNode();
            prop.Text = p.Name;
            prop.Tag = p;

            if (null != parentNode)
                parentNode.Nodes.Add(prop);
            else
                parametersTreeView.Nodes.Add(prop);

            // Categories may be null, in which case only the category's own parameters are added.
            if (p.Categories != null)
                foreach (var pp in p.Categories) 
                    AddParameters(prop, pp);

            foreach (var des in p.Parameters)
            {
                if (des.IncludeInList)
                {
                    var pnode = new TreeNode();
                    pnode.Text = des.Name;
                    pnode.Tag = Model.ParameterInstances[des];
                    pnode.Checked = false;

                    prop.Nodes.Add(pnode);
                }
            }
        }

        /// <summary>
        /// Refits the view to its parent's display area, so it assumes a parent exists. The tree
        /// fills the height minus padding and its margins; with a 600-pixel parent, zero padding
        /// and 3-pixel margins the tree is 594 pixels high. The buttons sit at the bottom right,
        /// and the editor panel takes the width right of the tree and the height above the buttons.
        /// </summary>
        private void ParametersEditorView_Resize(object sender, EventArgs e)
        {
            Height = Parent.DisplayRectangle.Height;
            Width = Parent.DisplayRectangle.Width;

            parametersTreeView.Height = Height - Padding.Bottom - Padding.Top - parametersTreeView.Margin.Top - parametersTreeView.Margin.Bottom;

            buttonsPanel.Location = new Point(Width - buttonsPanel.Width - buttonsPanel.Margin.Right, Height - Padding.Bottom - buttonsPanel.Margin.Bottom - buttonsPanel.Height);
            buttonsPanel.BorderStyle = BorderStyle.FixedSingle;

            // Only the size is applied here (BoundsSpecified.Size), so the panel keeps the
            // position set in the constructor.
            editorPanel.SetBounds(0, 0,
                                  ClientRectangle.Width - parametersTreeView.ClientRectangle.Width - parametersTreeView.Margin.Right -
                                  parametersTreeView.Margin.Left - Padding.Right - Padding.Left - editorPanel.Margin.Right - editorPanel.Margin.Left,
                                  ClientRectangle.Height - buttonsPanel.Height - buttonsPanel.Margin.Top - editorPanel.Margin.Bottom - editorPanel.Margin.Top - Padding.Top,
                                  BoundsSpecified.Size);
        }

        private void CleanupCurrentControl()
        {
            foreach (var editingControl in currentEditingControls)
            {
                editingControl.IncludeChanged -= CurrentEditingControl_IncludeChanged;
            }
        }
        

        /// <summary>
        /// Event occurs once the include has actually changed to the value provided by the sender
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void CurrentEditingControl_IncludeChanged(object sender, EventArgs eventArgs)
        {
            var editingControl = sender as IParameterEditingControl;
            if (editingControl == null)
            {
                Log.Error("The control was not an editing control type.");
                return;
            }
            if(editingControl.Parameter == null)
            {
                Log.Error("There is not parameter associated with the editing control.");
                return;
            }

            TreeNode node = null;
            foreach (TreeNode rootNode in parametersTreeView.Nodes)
            {
                node = FindParameterNode(rootNode, editingControl.Parameter);
                if (node != null)
                {
                    break;
                }
            }

            if (node == null)
            {
                Log.Error("Node not found in the TreeView.");
                return;
            }

            // When this changes the node's state it raises AfterCheck.
            // ParametersTreeView_AfterCheck then sets the parameter's Include and recomputes the
            // category marks above it.
            node.Checked = editingControl.Include;

            if (ParameterIncludeChanged != null)
            {
                ParameterIncludeChanged(this, new ParameterIncludeChangedEventArgs(editingControl.Descriptor.Id, editingControl.Include));
            }
        }

        /// <summary>
        /// Searches the tree from the specified node for a node referencing
        /// the passed controller parameter.
        /// </summary>
        /// <param name="rootNode">The node to search</param>
        /// <param name="parameter">The parameter to search for</param>
        /// <returns>The corresponding node or null if no node has been found</returns>
        private TreeNode FindParameterNode(TreeNode rootNode, ControllerParameter parameter)
        {
            var param = rootNode.Tag as ControllerParameter;
            if (param != null && param == parameter)
            {
                return rootNode;
            }
            TreeNode foundNode = null;
            foreach (TreeNode node in rootNode.Nodes)
            {
                foundNode = FindParameterNode(node, parameter);
                if (foundNode != null)
                {
                    break;
                }
            }
            return foundNode;
        }

        /// <summary>
        /// Asks the presenter to revalidate the sender's parameter whenever the control's error
        /// state changes.
        /// </summary>
        private void CurrentEditingControl_ValueErrorChanged(object sender, EventArgs e)
        {
            var editor = sender as IParameterEditingControl;
            
            if (ValidateParameterRequested != null)
            {
                ValidateParameterRequested(this, new ValidateParameterRequestedEventArgs(editor.Parameter));
            }
        }


        /// <summary>
        /// Event occurs after the value of the controller parameter control has been changed
        /// and reports the new value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void CurrentEditingControl_ValueChanged(object sender, EventArgs eventArgs)
        {
            Log.Info("Updating active parameter");
            var editingControl = sender as IParameterEditingControl;

            var index = Model.ActiveParameters.IndexOf(editingControl.Parameter);
            Model.ActiveParameters[index].Value = editingControl.Value;


            if (ValidateParameterRequested != null)
            {
                ValidateParameterRequested(this, new ValidateParameterRequestedEventArgs(editingControl.Parameter));
            }
        }



        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EditParametersView
            // 
            this.Name = "EditParametersView";
            this.Size = new System.Drawing.Size(1008, 500);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.EditParametersView_Layout);
            this.ResumeLayout(false);

        }

        private void EditParametersView_Layout(object sender, LayoutEventArgs e)
        {

        }


        /// <summary>
        /// Sets the values of the active parameters to the current values
        /// in the parameters editing controls.
        /// </summary>
        private void UpdateActiveParameter()
        {
            if(Model.ActiveParameters.Count != currentEditingControls.Count)
            {
                Log.Error("The number of active parameters does not match the number of editing controls.");
                return;
            }

            for (var i = 0; i < Model.ActiveParameters.Count; i++)
            {
                Model.ActiveParameters[i].Value = currentEditingControls[i].Value;
            }
        }
        #endregion
    }


    /// <summary>
    /// Closes the generic MainPartView over EditParametersModel so EditParametersView derives from
    /// a non-generic base; it adds no members.
    /// </summary>
    public class EditParametersViewSlice : MainPartView<Models.EditParametersModel>
    {
    }
}
