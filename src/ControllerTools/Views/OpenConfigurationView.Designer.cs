namespace ControllerTools.Views
{
    partial class OpenConfigurationView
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.configurationsListBox = new System.Windows.Forms.ListBox();
            this.availableConfigsLabel = new System.Windows.Forms.Label();
            this.openButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.saveAsDefaultConfigurationCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // configurationsListBox
            // 
            this.configurationsListBox.FormattingEnabled = true;
            this.configurationsListBox.Location = new System.Drawing.Point(12, 27);
            this.configurationsListBox.Name = "configurationsListBox";
            this.configurationsListBox.Size = new System.Drawing.Size(504, 160);
            this.configurationsListBox.TabIndex = 0;
            this.configurationsListBox.SelectedIndexChanged += new System.EventHandler(this.configurationsListBox_SelectedIndexChanged);
            this.configurationsListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.configurationsListBox_MouseDoubleClick);
            // 
            // availableConfigsLabel
            // 
            this.availableConfigsLabel.AutoSize = true;
            this.availableConfigsLabel.Location = new System.Drawing.Point(9, 11);
            this.availableConfigsLabel.Name = "availableConfigsLabel";
            this.availableConfigsLabel.Size = new System.Drawing.Size(123, 13);
            this.availableConfigsLabel.TabIndex = 1;
            this.availableConfigsLabel.Text = "Available Configurations:";
            // 
            // openButton
            // 
            this.openButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.openButton.Location = new System.Drawing.Point(360, 223);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(75, 23);
            this.openButton.TabIndex = 2;
            this.openButton.Text = "Open";
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(441, 223);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // saveAsDefaultConfigurationCheckBox
            // 
            this.saveAsDefaultConfigurationCheckBox.AutoSize = true;
            this.saveAsDefaultConfigurationCheckBox.Location = new System.Drawing.Point(12, 193);
            this.saveAsDefaultConfigurationCheckBox.Name = "saveAsDefaultConfigurationCheckBox";
            this.saveAsDefaultConfigurationCheckBox.Size = new System.Drawing.Size(168, 17);
            this.saveAsDefaultConfigurationCheckBox.TabIndex = 5;
            this.saveAsDefaultConfigurationCheckBox.Text = "Save As Default Configuration";
            this.saveAsDefaultConfigurationCheckBox.UseVisualStyleBackColor = true;
            // 
            // OpenConfigurationView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 261);
            this.Controls.Add(this.saveAsDefaultConfigurationCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.availableConfigsLabel);
            this.Controls.Add(this.configurationsListBox);
            this.Name = "OpenConfigurationView";
            this.Text = "Open Configuration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox configurationsListBox;
        private System.Windows.Forms.Label availableConfigsLabel;
        private System.Windows.Forms.Button openButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.CheckBox saveAsDefaultConfigurationCheckBox;
    }
}
