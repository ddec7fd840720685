namespace PrivaZo.ControllerTools.Views
{
    partial class ImportParametersView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.filenameLabel = new System.Windows.Forms.Label();
            this.filenameTextBox = new System.Windows.Forms.TextBox();
            this.importNameLabel = new System.Windows.Forms.Label();
            this.importNameTextBox = new System.Windows.Forms.TextBox();
            this.timestampLabel = new System.Windows.Forms.Label();
            this.timestampTextBox = new System.Windows.Forms.TextBox();
            this.importConfigurationLabel = new System.Windows.Forms.Label();
            this.importConfigurationTextBox = new System.Windows.Forms.TextBox();
            this.currentConfigurationLabel = new System.Windows.Forms.Label();
            this.currentConfigurationTextBox = new System.Windows.Forms.TextBox();
            this.selectFileButton = new System.Windows.Forms.Button();
            this.messagesListBox = new System.Windows.Forms.ListBox();
            this.importButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // filenameLabel
            // 
            this.filenameLabel.AutoSize = true;
            this.filenameLabel.Location = new System.Drawing.Point(12, 12);
            this.filenameLabel.Name = "filenameLabel";
            this.filenameLabel.TabIndex = 0;
            this.filenameLabel.Text = "Import File";
            // 
            // filenameTextBox
            // 
            this.filenameTextBox.Location = new System.Drawing.Point(86, 9);
            this.filenameTextBox.Name = "filenameTextBox";
            this.filenameTextBox.ReadOnly = true;
            this.filenameTextBox.Size = new System.Drawing.Size(263, 20);
            this.filenameTextBox.TabIndex = 1;
            // 
            // importNameLabel
            // 
            this.importNameLabel.AutoSize = true;
            this.importNameLabel.Location = new System.Drawing.Point(12, 40);
            this.importNameLabel.Name = "importNameLabel";
            this.importNameLabel.TabIndex = 2;
            this.importNameLabel.Text = "Import Name";
            // 
            // importNameTextBox
            // 
            this.importNameTextBox.Location = new System.Drawing.Point(86, 37);
            this.importNameTextBox.Name = "importNameTextBox";
            this.importNameTextBox.ReadOnly = true;
            this.importNameTextBox.Size = new System.Drawing.Size(325, 20);
            this.importNameTextBox.TabIndex = 3;
            // 
            // timestampLabel
            // 
            this.timestampLabel.AutoSize = true;
            this.timestampLabel.Location = new System.Drawing.Point(12, 68);
            this.timestampLabel.Name = "timestampLabel";
            this.timestampLabel.TabIndex = 4;
            this.timestampLabel.Text = "Created";
            // 
            // timestampTextBox
            // 
            this.timestampTextBox.Location = new System.Drawing.Point(86, 65);
            this.timestampTextBox.Name = "timestampTextBox";
            this.timestampTextBox.ReadOnly = true;
            this.timestampTextBox.Size = new System.Drawing.Size(325, 20);
            this.timestampTextBox.TabIndex = 5;
            // 
            // importConfigurationLabel
            // 
            this.importConfigurationLabel.AutoSize = true;
            this.importConfigurationLabel.Location = new System.Drawing.Point(12, 96);
            this.importConfigurationLabel.Name = "importConfigurationLabel";
            this.importConfigurationLabel.TabIndex = 6;
            this.importConfigurationLabel.Text = "Made For";
            // 
            // importConfigurationTextBox
            // 
            this.importConfigurationTextBox.Location = new System.Drawing.Point(86, 93);
            this.importConfigurationTextBox.Name = "importConfigurationTextBox";
            this.importConfigurationTextBox.ReadOnly = true;
            this.importConfigurationTextBox.Size = new System.Drawing.Size(325, 20);
            this.importConfigurationTextBox.TabIndex = 7;
            // 
            // currentConfigurationLabel
            // 
            this.currentConfigurationLabel.AutoSize = true;
            this.currentConfigurationLabel.Location = new System.Drawing.Point(12, 124);
            this.currentConfigurationLabel.Name = "currentConfigurationLabel";
            this.currentConfigurationLabel.TabIndex = 8;
            this.currentConfigurationLabel.Text = "Current";
            // 
            // currentConfigurationTextBox
            // 
            this.currentConfigurationTextBox.Location = new System.Drawing.Point(86, 121);
            this.currentConfigurationTextBox.Name = "currentConfigurationTextBox";
            this.currentConfigurationTextBox.ReadOnly = true;
            this.currentConfigurationTextBox.Size = new System.Drawing.Size(325, 20);
            this.currentConfigurationTextBox.TabIndex = 9;
            // 
            // selectFileButton
            // 
            this.selectFileButton.Location = new System.Drawing.Point(355, 8);
            this.selectFileButton.Name = "selectFileButton";
            this.selectFileButton.Size = new System.Drawing.Size(56, 23);
            this.selectFileButton.TabIndex = 10;
            this.selectFileButton.Text = "...";
            this.selectFileButton.UseVisualStyleBackColor = true;
            this.selectFileButton.Click += new System.EventHandler(this.selectFileButton_Click);
            // 
            // messagesListBox
            // 
            this.messagesListBox.FormattingEnabled = true;
            this.messagesListBox.HorizontalScrollbar = true;
            this.messagesListBox.Location = new System.Drawing.Point(15, 149);
            this.messagesListBox.Name = "messagesListBox";
            this.messagesListBox.Size = new System.Drawing.Size(396, 108);
            this.messagesListBox.TabIndex = 11;
            // 
            // importButton
            // 
            this.importButton.Enabled = false;
            this.importButton.Location = new System.Drawing.Point(255, 267);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(75, 23);
            this.importButton.TabIndex = 12;
            this.importButton.Text = "Import";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(336, 267);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Close";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ImportParametersView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(423, 302);
            this.Controls.Add(this.filenameLabel);
            this.Controls.Add(this.filenameTextBox);
            this.Controls.Add(this.importNameLabel);
            this.Controls.Add(this.importNameTextBox);
            this.Controls.Add(this.timestampLabel);
            this.Controls.Add(this.timestampTextBox);
            this.Controls.Add(this.importConfigurationLabel);
            this.Controls.Add(this.importConfigurationTextBox);
            this.Controls.Add(this.currentConfigurationLabel);
            this.Controls.Add(this.currentConfigurationTextBox);
            this.Controls.Add(this.selectFileButton);
            this.Controls.Add(this.messagesListBox);
            this.Controls.Add(this.importButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportParametersView";
            this.ShowInTaskbar = false;
            this.Text = "Import Parameters";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label filenameLabel;
        private System.Windows.Forms.TextBox filenameTextBox;
        private System.Windows.Forms.Label importNameLabel;
        private System.Windows.Forms.TextBox importNameTextBox;
        private System.Windows.Forms.Label timestampLabel;
        private System.Windows.Forms.TextBox timestampTextBox;
        private System.Windows.Forms.Label importConfigurationLabel;
        private System.Windows.Forms.TextBox importConfigurationTextBox;
        private System.Windows.Forms.Label currentConfigurationLabel;
        private System.Windows.Forms.TextBox currentConfigurationTextBox;
        private System.Windows.Forms.Button selectFileButton;
        private System.Windows.Forms.ListBox messagesListBox;
        private System.Windows.Forms.Button importButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
