/*
 * Small fixed dialog, centred on screen with no control box, icon or taskbar entry, that shows a
 * progress bar above a status label while initialization runs. The label starts at a fixed message
 * and is refreshed from Model.CurrentStatus whenever UpdateStatus is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WinFormsMvp;
using WinFormsMvp.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Initialization view.
    /// </summary>
    [PresenterBinding(typeof(InitializationPresenter))]
    public partial class InitializationView : InitializationViewSlice, IInitializationView
    {
        #region Constructor

        /// <summary>
        /// Construct an instance.
        /// </summary>
        public InitializationView()
        {
            InitializeComponent();
            statusLabel.Text = "Reading configuration";
            // Progress values set on the bar must fall between 0 and 100.
            initProgressBar.Minimum = 0;
            initProgressBar.Maximum = 100;
        }

        /// <summary>
        /// Initialize controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.initProgressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.initProgressBar, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.statusLabel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(284, 59);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // initProgressBar
            // 
            this.initProgressBar.Location = new System.Drawing.Point(3, 3);
            this.initProgressBar.Name = "initProgressBar";
            this.initProgressBar.Size = new System.Drawing.Size(278, 23);
            this.initProgressBar.TabIndex = 0;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(3, 29);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(35, 13);
            this.statusLabel.TabIndex = 1;
            this.statusLabel.Text = "label1";
            // 
            // InitializationView
            // 
            this.ClientSize = new System.Drawing.Size(284, 61);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InitializationView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion // Constructor

        private System.Windows.Forms.ProgressBar initProgressBar;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        #region IInitializationView
        #region Events

        /// <summary>
        /// Event raised when models are available.
        /// </summary>
        public event EventHandler AdvanceConfiguration
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        #endregion // Events
        #region Methods

        /// <summary>
        /// Update model status.
        /// </summary>
        public void UpdateStatus()
        {
            // Reads the model at call time and does no thread check, so call it on the form's UI
            // thread after CurrentStatus has been updated.
            statusLabel.Text = Model.CurrentStatus;
        }

        /// <summary>
        /// Hides the inherited Close with new and only forwards to it, so closing through either
        /// reference closes the form.
        /// </summary>
        public new void Close()
        {
            base.Close();
        }

        #endregion // Methods
        #endregion // IInitializationView
    }
}
