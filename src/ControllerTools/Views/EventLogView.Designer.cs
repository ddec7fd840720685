using System;
using NLog;

namespace ControllerTools.Views
{
    partial class EventLogView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlsLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.clearButton = new System.Windows.Forms.Button();
            this.connectionDropDown = new System.Windows.Forms.ComboBox();
            this.messagesGridView = new System.Windows.Forms.DataGridView();
            this.controlsLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.messagesGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // controlsLayoutPanel
            // 
            this.controlsLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            this.controlsLayoutPanel.Controls.Add(this.clearButton);
            this.controlsLayoutPanel.Controls.Add(this.connectionDropDown);
            this.controlsLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.controlsLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.controlsLayoutPanel.Location = new System.Drawing.Point(0, 358);
            this.controlsLayoutPanel.Name = "controlsLayoutPanel";
            this.controlsLayoutPanel.Size = new System.Drawing.Size(615, 29);
            this.controlsLayoutPanel.TabIndex = 1;
            // 
            // clearButton
            // 
            this.clearButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.clearButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.clearButton.Location = new System.Drawing.Point(537, 3);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(75, 23);
            this.clearButton.TabIndex = 0;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // connectionDropDown
            // 
            this.connectionDropDown.FormattingEnabled = true;
            this.connectionDropDown.Location = new System.Drawing.Point(410, 3);
            this.connectionDropDown.Name = "connectionDropDown";
            this.connectionDropDown.Size = new System.Drawing.Size(121, 21);
            this.connectionDropDown.TabIndex = 1;
            this.connectionDropDown.Visible = false;
            // 
            // messagesGridView
            // 
            this.messagesGridView.AllowUserToAddRows = false;
            this.messagesGridView.AllowUserToDeleteRows = false;
            this.messagesGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.messagesGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.messagesGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messagesGridView.Location = new System.Drawing.Point(0, 0);
            this.messagesGridView.Name = "messagesGridView";
            this.messagesGridView.Size = new System.Drawing.Size(615, 358);
            this.messagesGridView.TabIndex = 2;
            // 
            // EventLogView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.messagesGridView);
            this.Controls.Add(this.controlsLayoutPanel);
            this.Name = "EventLogView";
            this.Size = new System.Drawing.Size(615, 387);
            this.controlsLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.messagesGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel controlsLayoutPanel;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.ComboBox connectionDropDown;
        private System.Windows.Forms.DataGridView messagesGridView;
    }
}
