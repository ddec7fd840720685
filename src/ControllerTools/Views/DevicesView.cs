/*
 * Shows the devices of a DevicesModel in a grid and turns button clicks into events for the
 * presenter bound through WinFormsMvp, which answers by calling the public view methods.
 * DevicesUpdated binds the grid once through a BindingSource on the model's Devices property.
 * Later calls rebind, move the first device with source address "0" to the top, apply each
 * device's visibility flag, give that device a list of the others, and restore the selection. The
 * button state follows the grid selection. Binding and progress calls from other threads are
 * marshalled onto the UI thread before touching controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ControllerTools.Communication;
using ControllerTools.Models;
using ControllerTools.Presenters;
using Microsoft.Practices.Unity;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Forms;

namespace ControllerTools.Views
{
    /// <summary>
    /// WinFormsMvp creates a DevicesPresenter for this control and hands it the view, so the
    /// presenter subscribes to the events below and sets Model.
    /// </summary>
    [PresenterBinding(typeof(DevicesPresenter))]
    public class DevicesView : DevicesViewSlice, IDevicesView
    {
        /// <summary>
        /// One shared logger for all instances; it is used for debug tracing in BindDevicesList and
        /// for the rejected-activation and missing-folder messages.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("DevicesView");

        /**
         * Constructor
         */

        public DevicesView()
        {
            InitializeComponent();
        }

        #region IDevicesView Members

        /// <summary>
        /// Raised by the reprogram button with the first selected row's wrapper; the presenter
        /// answers through GetReprogrammingFile, UpdateReprogrammingProgress and
        /// ShowProgrammingResult.
        /// </summary>
        public event EventHandler<ReprogrammingRequestEventArgs> ReprogrammingRequested;

        /// <summary>
        /// Raised only for a selected device whose connection is not a SlaveDeviceConnection.
        /// </summary>
        public event EventHandler<ActivateDeviceEventArgs> ActivateDeviceRequested;

        /// <summary>
        /// Raised by the terminal button; the presenter can answer with ShowTerminalNotSupported or
        /// ShowOpenTerminalFailed.
        /// </summary>
        public event EventHandler<ActivateDeviceEventArgs> DeviceTerminalRequested;

        /// <summary>
        /// Raised by the additional info button; it reuses ActivateDeviceEventArgs to carry the
        /// selected wrapper.
        /// </summary>
        public event EventHandler<ActivateDeviceEventArgs> DeviceInfoRequested;

        /// <summary>
        /// Raised only when something calls Activated; nothing in this control raises it by itself.
        /// </summary>
        public event EventHandler ViewActivated;

        public event EventHandler ViewDeactivated;

        /// <summary>
        /// Must run on the UI thread, since it touches the grid directly with no InvokeRequired
        /// check.
        /// </summary>
        public void DevicesUpdated()
        {

            /*
             * Checking to see if the BindingSource has already been set
             * This is done so that selected rows aren't lost
             */
            if (devicesDataGridView.DataSource == null)
            {
                // Binding to the member name "Devices" rather than to the list makes the
                // BindingSource read the list through the model's property, so ResetBindings later
                // picks up the current contents.
                var bindingSource = new BindingSource(Model, "Devices")
                {
                    RaiseListChangedEvents = true
                };

                // Columns are added by hand before the data source is set, so with auto generation
                // off the grid shows only those columns, in that order.
                devicesDataGridView.AutoGenerateColumns = false;
                // Only reached while DataSource is null, so in this path the columns are added
                // once per binding.
                ConfigureGridColumns();

                // The grid picks its first row when binding, so the selection-changed handler runs
                // and the buttons follow it.
                devicesDataGridView.DataSource = bindingSource;
            }
            else
            {
                // If BindDevicesList has bound the grid straight to Model.Devices, this cast gives
                // null and the whole refresh below is skipped.
                BindingSource dataSource = devicesDataGridView.DataSource as BindingSource;

                if (dataSource != null)
                {
                    // Selection is restored by device, not by row position, so it follows the
                    // selected device after devices are reordered.
                    object selectedDevice = (devicesDataGridView.SelectedRows.Count > 0) ? devicesDataGridView.SelectedRows[0].DataBoundItem : null;

                    /* Update the data source set on the gridview */
                    dataSource.ResetBindings(true);

                    // After the reset the grid may have selected a row by itself; clearing it
                    // leaves only the restored device selected, or none if the device is gone.
                    devicesDataGridView.ClearSelection();

                    // This runs before the selection is restored, so moving the master to the
                    // top does not change which device is selected.
                    hideControllerRows();
                    attachSlaveControllers();

                    // With no earlier selection, or when the device is no longer in the list, the
                    // grid stays unselected and the buttons below are turned off.
                    if (selectedDevice != null)
                    {
                        foreach (DataGridViewRow row in devicesDataGridView.Rows)
                        {
                            // Equals is used so a wrapper that compares equal to the old one is
                            // found even at a new position.
                            if (selectedDevice.Equals(row.DataBoundItem))
                            {
                                row.Selected = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Runs on both paths so the reprogram, info and terminal buttons match the selection
            // left after binding.
            RefreshDeviceRequiredButtons();
        }

        /// <summary>
        /// Controllers send Logical Link Status polls to each slave
        /// This method will attach that list of polled slaves to them
        /// </summary>
        private void attachSlaveControllers()
        {
            // Reads the model back through the grid's BindingSource, so it works only after
            // DevicesUpdated has bound the grid.
            DevicesModel devModel = (devicesDataGridView.DataSource as BindingSource).DataSource as DevicesModel;
            DeviceConnectionDisplayWrapper masterDevice = findMasterDevice(devModel);

            // With no device at source address "0" no slave list is built and earlier lists stay
            // as they were.
            if (masterDevice == null)
            {
                return;
            }

            // A new list is made on every update, so slaves that have left the model drop out of
            // it.
            masterDevice.Slavelist = new List<DeviceConnectionDisplayWrapper>();
            // Every other device in the model goes into the list in model order, visible or not;
            // for devices A, master M and B the list is A, B.
            foreach(DeviceConnectionDisplayWrapper devWrapper in devModel.Devices)
            {
                if (!devWrapper.Equals(masterDevice))
                {
                    masterDevice.Slavelist.Add(devWrapper);
                }
            }
        }

        /// <summary>
        /// The DeviceDispay objects are bound to the DataGridView
        /// Each have a flag to set whether its row should be visible in the view
        /// Additionally, any master devices should be ordered above their slaves with SourceAddress == 0
        /// </summary>
        private void hideControllerRows()
        {
            // Same BindingSource lookup as in attachSlaveControllers; the grid rows and
            // devModel.Devices are taken to be in the same order.
            DevicesModel devModel = (devicesDataGridView.DataSource as BindingSource).DataSource as DevicesModel;

            /* Pushing controllers to the top of the list */
            if (devicesDataGridView.Rows.Count > 1 && devModel.Devices[0].SourceAddress != "0")
            {
                // Reached only with more than one row and a first device whose address is not "0",
                // so a master already on top is not moved.
                DeviceConnectionDisplayWrapper control = findMasterDevice(devModel);

                if (control != null)
                {
                    // Moving the master with Remove then Insert at 0 shifts the devices before it
                    // down by one: for A, B, M the order becomes M, A, B.
                    devModel.Devices.Remove(control);
                    devModel.Devices.Insert(0, control);
                }
            }

            // Row i takes the flag of Devices[i], so this depends on the grid rows following the
            // list order after the move above.
            for (int i=0; i < devicesDataGridView.Rows.Count; i++)
            {
                DataGridViewRow row = devicesDataGridView.Rows[i];

                // Any exception from one row is swallowed and that row keeps its old visibility,
                // so the loop still reaches the other rows.
                try
                {
                    row.Visible = devModel.Devices[i].isvisible;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Used by the DataGridView to find a matching controller row to move up the list
        /// </summary>
        private DeviceConnectionDisplayWrapper findMasterDevice(DevicesModel model)
        {
            // Scans only as many devices as the grid has rows and returns the first one with
            // source address "0", or null.
            for (int i = 0; i < devicesDataGridView.Rows.Count; i++)
            {
                DataGridViewRow row = devicesDataGridView.Rows[i];
                DeviceConnectionDisplayWrapper device = model.Devices[i];
                // The address is compared as the text "0", so a value such as "00" does not count
                // as a master.
                if (device.SourceAddress == "0")
                {
                    return device;
                }
            }
            return null;
        }

        public void BindDevicesList()
        {
            // The check avoids the reflection call when debug logging is off.
            if (Log.IsDebugEnabled)
            {
                Log.Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            if (devicesDataGridView.InvokeRequired)
            {
                // Control.Invoke with a delegate blocks the calling thread until the method has
                // run again on the UI thread.
                BindDevicesListDelegate method = BindDevicesList;
                devicesDataGridView.Invoke(method);
            }
            else
            {
                // The first test is implied by the second, so binding happens only when polling
                // has completed and a device list exists.
                if (Model.CurrentState != DevicesModel.ModelState.Disabled &&
                    Model.CurrentState == DevicesModel.ModelState.PollingCompleted &&
                    Model.Devices != null)
                {
                    // Binding straight to the list leaves no BindingSource, so DevicesUpdated
                    // later skips its refresh branch on this grid.
                    devicesDataGridView.DataSource = Model.Devices;
                }

                // Dock must be Fill here!
                devicesDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            }
        }

        /// <summary>
        /// Returns the chosen file path, or null when the dialog is cancelled; only existing files
        /// of the one filtered type can be picked.
        /// </summary>
        public string GetReprogrammingFile(string lastPath)
        {
            var openFile = new OpenFileDialog
            {
                CheckFileExists = true,
                AutoUpgradeEnabled = true,
                AddExtension = true,
                DefaultExt = ".hb",
                Filter = "HoneyBee Programming File (*.hb)|*.hb"
            };
            // The last path is used as the starting folder only when it names an existing
            // directory; otherwise the dialog picks its own folder.
            if (!string.IsNullOrWhiteSpace(lastPath))
            {
                if (System.IO.Directory.Exists(lastPath))
                {
                    openFile.InitialDirectory = lastPath;
                }
            }
            if (openFile.ShowDialog() == DialogResult.OK) return openFile.FileName;

            return null;
        }

        /// <summary>
        /// Each known code has its own message; ReprogrammingFailUnknown and any code not listed
        /// here fall to the default text.
        /// </summary>
        public void ShowProgrammingResult(ReprogrammingResultCode result)
        {
            switch (result)
            {
                case ReprogrammingResultCode.ReprogrammingSuccess:
                    MessageBox.Show("Programming successfully completed.", "Reprogramming Complete",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailTimeout:
                    MessageBox.Show("Programming failed - Timed out while waiting for the device to respond.", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailUnableToConnect:
                    MessageBox.Show("Programming failed - Unable to connect to the device for the reprogramming operation.", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailUnableToRebootDevice:
                    MessageBox.Show("Programming failed - Unable to reboot the device.", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailUnableToEraseDevice:
                    MessageBox.Show("Programming failed - Unable to erase the device's memory.", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailUnableToWriteDevice:
                    MessageBox.Show("Programming failed - Unable to write the programming file on the device.", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailCRCVerificationError:
                    MessageBox.Show("Programming failed - CRC verification failed", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailWrongOrderNumber:
                    MessageBox.Show("Programming failed - The programming file was not intended for this device.", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case ReprogrammingResultCode.ReprogrammingFailUnknown:
                default:
                    MessageBox.Show("Programming failed - Unknown Reason", "Reprogramming Unsuccessful",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        /// <summary>
        /// Called from other threads during reprogramming; the value must lie within the bar's
        /// Minimum and Maximum, left at the default 0 to 100, or the setter throws.
        /// </summary>
        public void UpdateReprogrammingProgress(int progress)
        {
            if (reprogrammingProgressBar.InvokeRequired)
            {
                SetProgressValue setProg = UpdateReprogrammingProgress;
                // Control.Invoke with a delegate and argument runs this method again on the UI
                // thread and waits for it, so the bar is set in call order.
                this.Invoke(setProg, progress);
            }
            else
            {
                reprogrammingProgressBar.Value = progress;
            }
        }

        /// <summary>
        /// Stores the inverse of the flag in _blockOperations; the buttons themselves are not
        /// changed here.
        /// </summary>
        public void EnableOperationsOptions(bool enable)
        {
            _blockOperations = !enable;
        }

        public void Activated()
        {
            if (ViewActivated != null) ViewActivated(this, EventArgs.Empty);
        }

        public void Deactivated()
        {
            if (ViewDeactivated != null) ViewDeactivated(this, EventArgs.Empty);
        }

        public void ShowTerminalNotSupported()
        {
            MessageBox.Show("The selected device does not support terminal output", "Open Terminal", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowOpenTerminalFailed()
        {
            MessageBox.Show("Could not open a terminal window to the selected device.", "Open Terminal", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion


        public void Invoke(Action action)
        {
            // The action is queued on the UI thread that owns this control and this returns
            // without waiting for it to run.
            BeginInvoke(action);
        }

        /// <summary>
        /// The dialog is modal and owned by the form that holds this control, and is centred over
        /// it.
        /// </summary>
        public void ShowDialog(DeviceInfoView dialogWindow)
        {
            dialogWindow.StartPosition = FormStartPosition.CenterParent;
            dialogWindow.ShowDialog(ParentForm);
        }

        /// <summary>
        /// Each DataPropertyName must match a public property on the bound device wrapper; a name
        /// with no matching property leaves that column empty.
        /// </summary>
        private void ConfigureGridColumns()
        {
            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "ConnectionType",
                HeaderText = "Connection"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "SourceAddress",
                HeaderText = "Address"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "SerialNumber",
                HeaderText = "Serial No"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "HasController",
                HeaderText = "Controller Status"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Platform",
                HeaderText = "Hardware Platform"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "HardwareRevision",
                HeaderText = "Hardware Rev"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "SoftwareName",
                HeaderText = "Software Name"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "SoftwarePartNumber",
                HeaderText = "Software #"
            });

            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "SoftwareVersion",
                HeaderText = "Software Ver"
            });
            devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "DeviceName",
                HeaderText = "Name"
            });
        }

        /// <summary>
        /// Updates all the controls on the view when it changes size.
        /// </summary>
        private void DevicesView_Layout(object sender, LayoutEventArgs e)
        {
            // Layout can fire before the control is placed on a parent; there is nothing to size
            // against then.
            if (Parent == null)
            {
                return;
            }

            Rectangle dRect = Parent.DisplayRectangle;

            // The control takes the parent's full client area, so the panels docked inside it
            // resize with the parent.
            Width = dRect.Width;
            Height = dRect.Height;

            // Adjust the width of the progress bar to compensate for the printed text and the margins around it.
            reprogrammingProgressBar.Width = reprogrammingStatusPanel.Width -
                                             reprogrammingProgressBarLabel.Width -
                                             reprogrammingProgressBar.Padding.Horizontal -
                                             reprogrammingStatusPanel.Margin.Horizontal -
                                             reprogrammingProgressBarLabel.Padding.Horizontal -
                                             reprogrammingProgressBar.Margin.Horizontal;

            // Adjust the height of the text label to fill the available space.
            reprogrammingProgressBarLabel.Height = reprogrammingStatusPanel.Height - reprogrammingProgressBarLabel.Padding.Vertical -
                                                   reprogrammingStatusPanel.Margin.Vertical;

            //Adjust the padding of the grid control so that it won't shift other controls when enabling/disabling the status progress bar.
            gridPanel.Padding = new Padding(gridPanel.Padding.Left,
                                            gridPanel.Padding.Top,
                                            gridPanel.Padding.Right,
                                            reprogrammingStatusPanel.Height +
                                            flowLayoutPanel1.Height);
        }

        /// <summary>
        /// Handler for the open terminal button click
        /// </summary>
        private void openTerminalButton_Click(object sender, EventArgs e)
        {
            // Only the first selected row is passed on, even when more are selected.
            if (devicesDataGridView.SelectedRows.Count <= 0)
            {
                return;
            }

            var handler = DeviceTerminalRequested;
            if (handler != null)
            {
                // The cast gives null if the row is not bound to a DeviceConnectionDisplayWrapper,
                // and the handler receives that null.
                var eventArgs = new ActivateDeviceEventArgs(devicesDataGridView.SelectedRows[0].DataBoundItem as DeviceConnectionDisplayWrapper);
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Update the buttons to enabled or disabled
        /// based on if they have a row from the gridview selected
        /// </summary>
        private void devicesDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Both refreshes run on every selection change, including the one caused by
            // ClearSelection in DevicesUpdated.
            RefreshDeviceRequiredButtons();
            RefreshActivateDeviceButton();
        }

        /// <summary>
        /// Enables or disables the activate button.  
        /// If multiple devices or none are selected, disable it
        /// </summary>
        private void RefreshActivateDeviceButton()
        {
            if (devicesDataGridView.SelectedRows.Count == 1)
            {
                // With one row selected, a row that is not a DeviceConnectionDisplayWrapper makes
                // this null and the next line throws.
                var selectedRow = devicesDataGridView.SelectedRows[0].DataBoundItem as DeviceConnectionDisplayWrapper;

                // The button is disabled for the device that is already active and for slave
                // connections, which activateDeviceButton_Click also rejects.
                activateDeviceButton.Enabled = (Model.ActiveConnection != selectedRow.Connection &&
                                                !(selectedRow.Connection is SlaveDeviceConnection));
            }
            else
            {
                activateDeviceButton.Enabled = false;
            }
        }

        /// <summary>
        /// Enable or disable the buttons if a device is selected with the gridview
        /// </summary>
        private void RefreshDeviceRequiredButtons()
        {
            // Any selection, even several rows, turns these three buttons on; the logs button is
            // never changed here.
            bool enabled = (devicesDataGridView.SelectedRows.Count > 0);

            reprogramDeviceButton.Enabled = enabled;
            additionalInfoButton.Enabled = enabled;
            openTerminalButton.Enabled = enabled;
        }

        /// <summary>
        /// Handler for the reprogrammingDevice button click.
        /// Sends a reprogramming request to the device presenter.
        /// </summary>
        private void reprogramDeviceButton_Click(object sender, EventArgs e)
        {
            if (devicesDataGridView.SelectedRows.Count <= 0)
            {
                return;
            }

            // Only the first selected row is sent, and it is cast to the wrapper type when the
            // event args are built.
            var selectedRow = devicesDataGridView.SelectedRows[0].DataBoundItem;

            if (ReprogrammingRequested != null)
            {
                ReprogrammingRequested(this, new ReprogrammingRequestEventArgs(selectedRow as DeviceConnectionDisplayWrapper));
            }
        }

        /// <summary>
        /// Handler for the activate device button.
        /// Sends a request to activate the device to the device presenter.
        /// </summary>
        private void activateDeviceButton_Click(object sender, EventArgs e)
        {
            if (devicesDataGridView.SelectedRows.Count <= 0)
            {
                return;
            }

            var deviceWrapper = devicesDataGridView.SelectedRows[0].DataBoundItem as DeviceConnectionDisplayWrapper;

            // Checked again here although the button is disabled for slaves, so a click that
            // arrives before the button is refreshed is still refused.
            if (deviceWrapper.Connection is SlaveDeviceConnection)
            {
                Log.Info("Application attempted to activate a slave device connection type. Rejecting...");
                return;
            }

            if (ActivateDeviceRequested != null)
            {
                ActivateDeviceRequested(this, new ActivateDeviceEventArgs(deviceWrapper));
            }
        }

        /// <summary>
        /// Handler for the additional info button click.
        /// Sends a device info request to the device presenter.
        /// </summary>
        private void additionalInfoButton_Click(object sender, EventArgs e)
        {
            if (devicesDataGridView.SelectedRows.Count <= 0)
            {
                return;
            }

            var selectedRow = devicesDataGridView.SelectedRows[0].DataBoundItem;

            if (DeviceInfoRequested != null)
            {
                DeviceInfoRequested(this, new ActivateDeviceEventArgs(selectedRow as DeviceConnectionDisplayWrapper));
            }
        }

        /// <summary>
        /// Handler for the Open Logs Folder button click.
        /// Opens the communication logs folder under the user's application data.
        /// </summary>
        private void openLogsFolderButton_Click(object sender, EventArgs e)
        {
            // The folder sits under the current user's roaming application data directory.
            string logsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PELSALIX_ControllerTools";

            try
            {
                // Starting a folder path opens it in the shell's file browser; a missing folder
                // makes this throw and fall to the handler below.
                Process.Start(logsPath);
            }
            catch (Exception ex)
            {
                // Every exception is logged with the path and reported to the user as a missing
                // folder, whatever its actual cause.
                Log.Error(ex, "Unable to locate the folder \"{0}\"", logsPath);
                MessageBox.Show(@"Logs folder does not exist.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes components held in the designer container; child controls are disposed by
            // the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private DataGridView devicesDataGridView;
        private ProgressBar reprogrammingProgressBar;
        private Label reprogrammingProgressBarLabel;

        /// <summary>
        /// Lets BindDevicesList marshal itself to the UI thread through Control.Invoke.
        /// </summary>
        private delegate void BindDevicesListDelegate();
        /// <summary>
        /// Lets UpdateReprogrammingProgress marshal itself with its progress value to the UI
        /// thread.
        /// </summary>
        private delegate void SetProgressValue(int progressValue);
        private Button openTerminalButton;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel gridPanel;
        private Panel mainLayoutPnael;
        private FlowLayoutPanel reprogrammingStatusPanel;
        private Button additionalInfoButton;
        private Button activateDeviceButton;
        private Button reprogramDeviceButton;
        private Button openLogsFolderButton;

        /// <summary>
        /// Written only by EnableOperationsOptions; true while operations are to be blocked.
        /// </summary>
        private bool _blockOperations;

        /// <summary>
        /// Builds the grid in full-row, programmatic-edit mode so clicks select whole rows and
        /// cells cannot be typed into. The bottom button strip flows right to left, so the terminal
        /// button, added first, ends up rightmost. The reprogram, info and activate buttons start
        /// disabled until a row is selected. The Layout handler is hooked here, so
        /// DevicesView_Layout resizes the panels each time layout runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.devicesDataGridView = new System.Windows.Forms.DataGridView();
            this.reprogrammingProgressBar = new System.Windows.Forms.ProgressBar();
            this.reprogrammingProgressBarLabel = new System.Windows.Forms.Label();
            this.openTerminalButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.additionalInfoButton = new System.Windows.Forms.Button();
            this.activateDeviceButton = new System.Windows.Forms.Button();
            this.reprogramDeviceButton = new System.Windows.Forms.Button();
            this.openLogsFolderButton = new System.Windows.Forms.Button();
            this.gridPanel = new System.Windows.Forms.Panel();
            this.mainLayoutPnael = new System.Windows.Forms.Panel();
            this.reprogrammingStatusPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.devicesDataGridView)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.gridPanel.SuspendLayout();
            this.mainLayoutPnael.SuspendLayout();
            this.reprogrammingStatusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // devicesDataGridView
            // 
            this.devicesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.devicesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.devicesDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.devicesDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.devicesDataGridView.Location = new System.Drawing.Point(0, 0);
            this.devicesDataGridView.Name = "devicesDataGridView";
            this.devicesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.devicesDataGridView.Size = new System.Drawing.Size(619, 332);
            this.devicesDataGridView.TabIndex = 0;
            this.devicesDataGridView.SelectionChanged += new System.EventHandler(this.devicesDataGridView_SelectionChanged);
            // 
            // reprogrammingProgressBar
            // 
            this.reprogrammingProgressBar.Location = new System.Drawing.Point(-3, 3);
            this.reprogrammingProgressBar.Name = "reprogrammingProgressBar";
            this.reprogrammingProgressBar.Size = new System.Drawing.Size(619, 22);
            this.reprogrammingProgressBar.TabIndex = 1;
            // 
            // reprogrammingProgressBarLabel
            // 
            this.reprogrammingProgressBarLabel.AutoSize = true;
            this.reprogrammingProgressBarLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reprogrammingProgressBarLabel.Location = new System.Drawing.Point(491, 28);
            this.reprogrammingProgressBarLabel.Name = "reprogrammingProgressBarLabel";
            this.reprogrammingProgressBarLabel.Size = new System.Drawing.Size(125, 13);
            this.reprogrammingProgressBarLabel.TabIndex = 2;
            this.reprogrammingProgressBarLabel.Text = "Reprogramming Progress";
            this.reprogrammingProgressBarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // openTerminalButton
            // 
            this.openTerminalButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.openTerminalButton.Location = new System.Drawing.Point(527, 3);
            this.openTerminalButton.Name = "openTerminalButton";
            this.openTerminalButton.Size = new System.Drawing.Size(89, 23);
            this.openTerminalButton.TabIndex = 7;
            this.openTerminalButton.Text = "Open Terminal";
            this.openTerminalButton.UseVisualStyleBackColor = true;
            this.openTerminalButton.Click += new System.EventHandler(this.openTerminalButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.flowLayoutPanel1.Controls.Add(this.openTerminalButton);
            this.flowLayoutPanel1.Controls.Add(this.additionalInfoButton);
            this.flowLayoutPanel1.Controls.Add(this.activateDeviceButton);
            this.flowLayoutPanel1.Controls.Add(this.reprogramDeviceButton);
            this.flowLayoutPanel1.Controls.Add(this.openLogsFolderButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 303);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(619, 29);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // additionalInfoButton
            // 
            this.additionalInfoButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.additionalInfoButton.Enabled = false;
            this.additionalInfoButton.Location = new System.Drawing.Point(432, 3);
            this.additionalInfoButton.Name = "additionalInfoButton";
            this.additionalInfoButton.Size = new System.Drawing.Size(89, 23);
            this.additionalInfoButton.TabIndex = 6;
            this.additionalInfoButton.Text = "Additional Info";
            this.additionalInfoButton.UseVisualStyleBackColor = true;
            this.additionalInfoButton.Click += new System.EventHandler(this.additionalInfoButton_Click);
            // 
            // activateDeviceButton
            // 
            this.activateDeviceButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.activateDeviceButton.Enabled = false;
            this.activateDeviceButton.Location = new System.Drawing.Point(337, 3);
            this.activateDeviceButton.Name = "activateDeviceButton";
            this.activateDeviceButton.Size = new System.Drawing.Size(89, 23);
            this.activateDeviceButton.TabIndex = 5;
            this.activateDeviceButton.Text = "Activate";
            this.activateDeviceButton.UseVisualStyleBackColor = true;
            this.activateDeviceButton.Click += new System.EventHandler(this.activateDeviceButton_Click);
            // 
            // reprogramDeviceButton
            // 
            this.reprogramDeviceButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.reprogramDeviceButton.Enabled = false;
            this.reprogramDeviceButton.Location = new System.Drawing.Point(212, 3);
            this.reprogramDeviceButton.Name = "reprogramDeviceButton";
            this.reprogramDeviceButton.Size = new System.Drawing.Size(119, 23);
            this.reprogramDeviceButton.TabIndex = 4;
            this.reprogramDeviceButton.Text = "Reprogram Device...";
            this.reprogramDeviceButton.UseVisualStyleBackColor = true;
            this.reprogramDeviceButton.Click += new System.EventHandler(this.reprogramDeviceButton_Click);
            // 
            // openLogsFolderButton
            // 
            this.openLogsFolderButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.openLogsFolderButton.Location = new System.Drawing.Point(87, 3);
            this.openLogsFolderButton.Name = "openLogsFolderButton";
            this.openLogsFolderButton.Size = new System.Drawing.Size(119, 23);
            this.openLogsFolderButton.TabIndex = 3;
            this.openLogsFolderButton.Text = "Open Logs Folder";
            this.openLogsFolderButton.UseVisualStyleBackColor = true;
            this.openLogsFolderButton.Click += new System.EventHandler(this.openLogsFolderButton_Click);
            // 
            // gridPanel
            // 
            this.gridPanel.AutoSize = true;
            this.gridPanel.BackColor = System.Drawing.SystemColors.Control;
            this.gridPanel.Controls.Add(this.devicesDataGridView);
            this.gridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPanel.Location = new System.Drawing.Point(0, 0);
            this.gridPanel.Name = "gridPanel";
            this.gridPanel.Size = new System.Drawing.Size(619, 332);
            this.gridPanel.TabIndex = 4;
            // 
            // mainLayoutPnael
            // 
            this.mainLayoutPnael.Controls.Add(this.reprogrammingStatusPanel);
            this.mainLayoutPnael.Controls.Add(this.flowLayoutPanel1);
            this.mainLayoutPnael.Controls.Add(this.gridPanel);
            this.mainLayoutPnael.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayoutPnael.Location = new System.Drawing.Point(0, 0);
            this.mainLayoutPnael.Name = "mainLayoutPnael";
            this.mainLayoutPnael.Size = new System.Drawing.Size(619, 332);
            this.mainLayoutPnael.TabIndex = 5;
            // 
            // reprogrammingStatusPanel
            // 
            this.reprogrammingStatusPanel.AutoSize = true;
            this.reprogrammingStatusPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.reprogrammingStatusPanel.BackColor = System.Drawing.Color.White;
            this.reprogrammingStatusPanel.Controls.Add(this.reprogrammingProgressBar);
            this.reprogrammingStatusPanel.Controls.Add(this.reprogrammingProgressBarLabel);
            this.reprogrammingStatusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.reprogrammingStatusPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.reprogrammingStatusPanel.Location = new System.Drawing.Point(0, 262);
            this.reprogrammingStatusPanel.Name = "reprogrammingStatusPanel";
            this.reprogrammingStatusPanel.Size = new System.Drawing.Size(619, 41);
            this.reprogrammingStatusPanel.TabIndex = 5;
            // 
            // DevicesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Red;
            this.Controls.Add(this.mainLayoutPnael);
            this.Name = "DevicesView";
            this.Size = new System.Drawing.Size(619, 332);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.DevicesView_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.devicesDataGridView)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.gridPanel.ResumeLayout(false);
            this.mainLayoutPnael.ResumeLayout(false);
            this.mainLayoutPnael.PerformLayout();
            this.reprogrammingStatusPanel.ResumeLayout(false);
            this.reprogrammingStatusPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// An implementation of the passive view for the DevicesPresenter.
    /// The DevicesView is basically a Windows Forms usercontrol that
    /// implements the IDevicesView interface.
    /// </summary>
    public class DevicesViewSlice : MvpUserControl<DevicesModel> { }
}
