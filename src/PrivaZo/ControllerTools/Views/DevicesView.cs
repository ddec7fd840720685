/*
 * Shows the devices held by a DevicesModel in a grid and turns button clicks into events that the
 * bound presenter handles. The presenter calls DevicesUpdated or BindDevicesList after the model
 * changes. Each click handler takes the first selected row's bound item and raises an event
 * carrying it. Results, file choice and dialogs come back through the public Show and Get methods.
 * Calls that may arrive from another thread are marshalled onto the grid's or control's UI thread
 * before they touch controls. Button enabled states are recalculated whenever the grid selection
 * or its data changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Forms;


namespace PrivaZo.ControllerTools.Views {
   /// <summary>
   /// WinFormsMvp reads this attribute to create a DevicesPresenter and attach it to each instance
   /// of this view.
   /// </summary>
   [PresenterBinding(typeof (Presenters.DevicesPresenter))]
   public class DevicesView : DevicesViewSlice, IDevicesView {
      public DevicesView() {
         InitializeComponent();
      }

      public event EventHandler<ReprogrammingRequestEventArgs> ReprogrammingRequested;

      public event EventHandler<ActivateDeviceEventArgs> ActivateDeviceRequested;

      /// <summary> Raised when the user requests a terminal to the selected device</summary>
      public event EventHandler<ActivateDeviceEventArgs> DeviceTerminalRequested;

      public event EventHandler<ActivateDeviceEventArgs> DeviceInfoRequested;

      /// <summary>
      /// On the first call this creates the binding and columns. Later calls re-read the model's
      /// list and try to keep the selected row by its position. If BindDevicesList has already put
      /// the raw list in DataSource, the cast below yields null and no refresh or reselection
      /// happens.
      /// </summary>
      public void DevicesUpdated() {
         // set bindings data source
         if (devicesDataGridView.DataSource == null) {
            // Binding to the model's "Devices" member, not to a list instance, lets ResetBindings
            // pick up a list the model has replaced.
            BindingSource devicesSource = new BindingSource(Model, "Devices");
            devicesSource.RaiseListChangedEvents = true;
            // This must be false before DataSource is set, or the grid adds a column for every
            // public property of the items.
            devicesDataGridView.AutoGenerateColumns = false;
            // Runs only on this first-bind path, so the columns are added once.
            ConfigureGridColumns();
            devicesDataGridView.DataSource = devicesSource;
         }
         // refresh data as the presenter expects
         else {
            BindingSource dataSource = devicesDataGridView.DataSource as BindingSource;

            if (dataSource != null) {
               // The selection is remembered by row index, not by item, and -1 means none. If row
               // 3 was selected and the list shrinks to two rows, nothing is reselected.
               int selectionIndex = devicesDataGridView.SelectedRows.Count > 0 ? devicesDataGridView.SelectedRows[0].Index : -1;

               // Only the list changed, not the item type: a metadata reset first would rebuild
               // the rows while the currency manager still points past the end of a shorter list.
               dataSource.ResetBindings(false);

               // Resetting the bindings can leave the grid's own default row selected, so the
               // selection is cleared before the old index is restored.
               devicesDataGridView.ClearSelection();
               if (selectionIndex >= 0 && devicesDataGridView.Rows.Count > selectionIndex) {
                  devicesDataGridView.Rows[selectionIndex].Selected = true;
               }
            }
         }

         // Data changes can add or remove the selection without a click, so the button states are
         // refreshed here too.
         RefreshDeviceRequiredButtons();
      }


      /// <summary>
      /// Used for the method-name trace in BindDevicesList and for the rejected slave activation.
      /// </summary>
      private static readonly Logger Log = LogManager.GetLogger("DevicesView");

      /// <summary>
      /// Adds seven text columns whose DataPropertyName must match property names on the bound
      /// items. A name that matches no property shows an empty column.
      /// </summary>
      private void ConfigureGridColumns() {
         // columns to display the information

         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "ConnectionType", HeaderText = "Connection"});
         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "SourceAddress", HeaderText = "Address"});
         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "SerialNumber", HeaderText = "Serial No"});
         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "HardwareRevision", HeaderText = "Hardware Rev"});
         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "SoftwarePartNumber", HeaderText = "Software #"});
         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "SoftwareVersion", HeaderText = "Software Ver"});
         devicesDataGridView.Columns.Add(new DataGridViewTextBoxColumn {DataPropertyName = "DeviceName", HeaderText = "Name"});
      }

      /// <summary>
      /// The grid's Invoke blocks until the re-entrant call finishes on the UI thread, and that
      /// call then does the work.
      /// </summary>
      public void BindDevicesList() {
         if (Log.IsDebugEnabled) {
            Log.Debug(MethodBase.GetCurrentMethod().Name);
         }

         if (devicesDataGridView.InvokeRequired) {
            var updateSet = new BindDevicesListDelegate(BindDevicesList);
            devicesDataGridView.Invoke(updateSet);
            return;
         }

         // update this device datasource
         if (Model.CurrentState != DevicesModel.ModelState.Initializing && Model.CurrentState == DevicesModel.ModelState.PollingCompleted && Model.Devices != null) {
            // This replaces any BindingSource with the model's list itself, and only once polling
            // has completed with a non-null list.
            devicesDataGridView.DataSource = Model.Devices;
         }

         devicesDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      }

      /// <summary>
      /// Returns the chosen .hex path, or null when the dialog is cancelled. lastPath is used as
      /// the starting folder only if it names an existing directory.
      /// </summary>
      public string GetReprogrammingFile(string lastPath) {
         OpenFileDialog dialog = new OpenFileDialog {
            CheckFileExists = true,
            AutoUpgradeEnabled = true,
            AddExtension = true,
            DefaultExt = ".hex",
            Filter = "Hex Records (*.hex)|*.hex"
         };

         if (!string.IsNullOrWhiteSpace(lastPath)) {
            if (Directory.Exists(lastPath)) {
               dialog.InitialDirectory = lastPath;
            }
         }

         // open file dialog
         return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
      }

      /// <summary>
      /// Maps each result code to a message box. Any code not listed falls to the Unknown Reason
      /// message.
      /// </summary>
      public void ShowProgrammingResult(ReprogrammingResultCode result) {
         switch (result) {
            case ReprogrammingResultCode.Success:
               MessageBox.Show("Programming successfully completed.", "Reprogramming Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
               break;

            case ReprogrammingResultCode.FailedTimeout:
               MessageBox.Show("Programming failed - Timed out while waiting for the device to respond.", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            case ReprogrammingResultCode.FailedKeyValidation:
               MessageBox.Show("Programming failed - Unable to connect to the device for the reprogramming operation.", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            case ReprogrammingResultCode.FailedReboot:
               MessageBox.Show("Programming failed - Unable to reboot the device.", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            case ReprogrammingResultCode.FailedEraseSector:
               MessageBox.Show("Programming failed - Unable to erase the device's memory.", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            case ReprogrammingResultCode.FailedDataWrite:
               MessageBox.Show("Programming failed - Unable to write the programming file on the device.", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            case ReprogrammingResultCode.FailedCrcFailed:
               MessageBox.Show("Programming failed - CRC verification failed", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            case ReprogrammingResultCode.FailedWrongPlatform:
               MessageBox.Show("Programming failed - The programming file was not intented for this device.", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;

            default:
               MessageBox.Show("Programming failed - Unknown Reason", "Reprogramming Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Error);
               break;
         }
      }

      /// <summary>
      /// Control.Invoke waits for the UI thread to apply the value. The value must lie within the
      /// bar's range, 0 to 100 as the designer leaves it, or setting Value throws.
      /// </summary>
      public void UpdateReprogrammingProgress(int progress) {
         if (reprogrammingProgressBar.InvokeRequired) {
            SetProgressValue progressSet = UpdateReprogrammingProgress;
            Invoke(progressSet, progress);
            return;
         }

         reprogrammingProgressBar.Value = progress;
      }


      /// <summary>
      /// Stores the inverse of the flag.
      /// </summary>
      public void EnableOperationsOptions(bool enable) {
         _blockOperations = !enable;
      }

      /// <summary>
      /// Stretches the view to its parent's display area, then sizes the progress bar and label to
      /// fit their panel.
      /// </summary>
      private void DevicesView_Layout(object sender, LayoutEventArgs e) {
         if (Parent == null) {
            return;
         }

         // keep the view as big as the panel containing the view
         Rectangle newLocation = Parent.DisplayRectangle;
         // Parent can be null before the view is placed, which is why the method returns early
         // above.
         Width = newLocation.Width;
         Height = newLocation.Height;

         // set the size of the progress bar
         reprogrammingProgressBar.Width = reprogrammingStatusPanel.Width - reprogrammingProgressBarLabel.Width - reprogrammingProgressBar.Padding.Horizontal - reprogrammingStatusPanel.Margin.Horizontal - reprogrammingProgressBarLabel.Padding.Horizontal - reprogrammingProgressBar.Margin.Horizontal;
         // For example, a 619-pixel panel with a 125-pixel label, no padding and 6-pixel
         // horizontal margins gives a bar width of 619 − 125 − 6 − 6 = 482.
         reprogrammingProgressBarLabel.Height = reprogrammingStatusPanel.Height - reprogrammingProgressBarLabel.Padding.Vertical - reprogrammingStatusPanel.Margin.Vertical;

         // resize the list view to keep it up with the progress bars and buttons below it
         gridPanel.Padding = new Padding(gridPanel.Padding.Left, gridPanel.Padding.Top, gridPanel.Padding.Right, reprogrammingStatusPanel.Height + flowLayoutPanel1.Height);
      }

      public event EventHandler ViewActivated;
      public event EventHandler ViewDeactivated;
      /// <summary>
      /// Raises ViewActivated for the presenter.
      /// </summary>
      public void Activated() {
         ViewActivated?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>
      /// Raises ViewDeactivated for the presenter.
      /// </summary>
      public void Deactivated() {
         ViewDeactivated?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>
      /// As in the other click handlers, only the first selected row is sent. An item that is not a
      /// DeviceConnectionDisplayWrapper arrives as null.
      /// </summary>
      private void openTerminalButton_Click(object sender, EventArgs e) {
         if (devicesDataGridView.SelectedRows.Count > 0) {
            DeviceTerminalRequested?.Invoke(this, new ActivateDeviceEventArgs(devicesDataGridView.SelectedRows[0].DataBoundItem as DeviceConnectionDisplayWrapper));
         }
      }


      private void devicesDataGridView_SelectionChanged(object sender, EventArgs e) {
         RefreshDeviceRequiredButtons();
         RefreshActivateDeviceButton();
      }

      /// <summary>
      /// The button is enabled only for exactly one selected row, and only when its connection is
      /// neither the model's active connection nor a SlaveDeviceConnection.
      /// </summary>
      private void RefreshActivateDeviceButton() {
         // can only activate a device if only one is selected
         if (devicesDataGridView.SelectedRows.Count == 1) {
            var parms = devicesDataGridView.SelectedRows[0].DataBoundItem as DeviceConnectionDisplayWrapper;
            activateDeviceButton.Enabled = !(Model.ActiveConnection == parms.Connection || parms.Connection is SlaveDeviceConnection);
         }
         else {
            activateDeviceButton.Enabled = false;
         }
      }

      /// <summary>
      /// Reprogram, info and terminal need at least one selected row.
      /// </summary>
      private void RefreshDeviceRequiredButtons() {
         bool option = devicesDataGridView.SelectedRows.Count > 0;

         reprogramDeviceButton.Enabled = option;
         additionalInfoButton.Enabled = option;
         openTerminalButton.Enabled = option;
      }

      public void ShowTerminalNotSupported() {
         MessageBox.Show("The selected device does not support terminal output", "Open Terminal", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      public void ShowOpenTerminalFailed() {
         MessageBox.Show("Could not open a terminal window to the selected device.", "Open Terminal", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      /// <summary>
      /// This queues the action on the control's own UI thread and returns without waiting.
      /// </summary>
      public void Invoke(Action action) {
         BeginInvoke(action);
      }

      private void reprogramDeviceButton_Click(object sender, EventArgs e) {
         // one device is selected
         if (devicesDataGridView.SelectedRows.Count > 0) {
            object item = devicesDataGridView.SelectedRows[0].DataBoundItem;
            ReprogrammingRequested?.Invoke(this, new ReprogrammingRequestEventArgs(item as DeviceConnectionDisplayWrapper));
         }
      }

      private void activateDeviceButton_Click(object sender, EventArgs e) {
         // one device is selected
         if (devicesDataGridView.SelectedRows.Count > 0) {
            var requestParms = devicesDataGridView.SelectedRows[0].DataBoundItem as DeviceConnectionDisplayWrapper;
            // This is a second guard for callers that bypass the disabled button.
            if (requestParms.Connection is SlaveDeviceConnection) {
               // this should never happen because the button is disabled
               Log.Info("Application attempted to activate a slave device connection type. Rejecting...");
               return;
            }

            ActivateDeviceRequested?.Invoke(this, new ActivateDeviceEventArgs(requestParms));
         }
      }

      private void additionalInfoButton_Click(object sender, EventArgs e) {
         // one device is selected
         if (devicesDataGridView.SelectedRows.Count > 0) {
            object item = devicesDataGridView.SelectedRows[0].DataBoundItem;
            DeviceInfoRequested?.Invoke(this, new ActivateDeviceEventArgs(item as DeviceConnectionDisplayWrapper));
         }
      }

      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Presenter ensures calling assembly is the only one allowed to use this method.")]
      public void ShowDialog(DeviceInfoView dialogWindow) {
         dialogWindow.StartPosition = FormStartPosition.CenterParent;
         dialogWindow.ShowDialog(ParentForm);
      }

      /// <summary>
      /// components is only disposed when it has been created; the base class still disposes child
      /// controls.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the control tree. The grid sits in a fill-docked panel, and the status panel and
      /// button row are docked to the bottom. Because the button row flows right to left, Open
      /// Terminal, added first, sits rightmost. BeginInit and SuspendLayout pair with EndInit and
      /// ResumeLayout so layout runs once at the end.
      /// </summary>
      private void InitializeComponent() {
         this.devicesDataGridView = new System.Windows.Forms.DataGridView();
         this.reprogrammingProgressBar = new System.Windows.Forms.ProgressBar();
         this.reprogrammingProgressBarLabel = new System.Windows.Forms.Label();
         this.openTerminalButton = new System.Windows.Forms.Button();
         this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
         this.additionalInfoButton = new System.Windows.Forms.Button();
         this.activateDeviceButton = new System.Windows.Forms.Button();
         this.reprogramDeviceButton = new System.Windows.Forms.Button();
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
         this.openTerminalButton.TabIndex = 6;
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
         this.additionalInfoButton.TabIndex = 5;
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
         this.activateDeviceButton.TabIndex = 4;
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
         this.reprogramDeviceButton.TabIndex = 3;
         this.reprogramDeviceButton.Text = "Reprogram Device...";
         this.reprogramDeviceButton.UseVisualStyleBackColor = true;
         this.reprogramDeviceButton.Click += new System.EventHandler(this.reprogramDeviceButton_Click);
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

      #region Delegations

      /// <summary>
      /// Signature used to re-enter BindDevicesList on the grid's thread.
      /// </summary>
      private delegate void BindDevicesListDelegate();

      /// <summary>
      /// Signature used to re-enter UpdateReprogrammingProgress on the UI thread.
      /// </summary>
      private delegate void SetProgressValue(int progressValue);
      #endregion

      /// <summary>
      /// Set only by EnableOperationsOptions.
      /// </summary>
      private bool _blockOperations;

      /// <summary>
      /// Stays null unless components are added, which Dispose checks for.
      /// </summary>
      private System.ComponentModel.IContainer components;

      private System.Windows.Forms.DataGridView devicesDataGridView;
      private System.Windows.Forms.ProgressBar reprogrammingProgressBar;
      private System.Windows.Forms.Label reprogrammingProgressBarLabel;
      private System.Windows.Forms.Button openTerminalButton;
      private FlowLayoutPanel flowLayoutPanel1;
      private Panel gridPanel;
      private Panel mainLayoutPnael;
      private FlowLayoutPanel reprogrammingStatusPanel;
      private Button additionalInfoButton;
      private Button activateDeviceButton;
      private Button reprogramDeviceButton;
   }

   /// <summary>
   /// Closes the generic parameter, so DevicesView inherits a Model property typed as DevicesModel.
   /// </summary>
   public class DevicesViewSlice : MvpUserControl<DevicesModel> {
      public DevicesViewSlice() {}
   }
}
