namespace PrivaZo.ControllerTools.Views
{
    partial class ConfigurationInfoView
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
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameValueLabel = new System.Windows.Forms.Label();
            this.idLabel = new System.Windows.Forms.Label();
            this.idValueLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.versionValueLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.dateValueLabel = new System.Windows.Forms.Label();
            this.applicationVersionLabel = new System.Windows.Forms.Label();
            this.applicationVersionValueLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(12, 12);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Configuration";
            // 
            // nameValueLabel
            // 
            this.nameValueLabel.AutoSize = true;
            this.nameValueLabel.Location = new System.Drawing.Point(130, 12);
            this.nameValueLabel.Name = "nameValueLabel";
            this.nameValueLabel.TabIndex = 1;
            // 
            // idLabel
            // 
            this.idLabel.AutoSize = true;
            this.idLabel.Location = new System.Drawing.Point(12, 36);
            this.idLabel.Name = "idLabel";
            this.idLabel.TabIndex = 2;
            this.idLabel.Text = "Id";
            // 
            // idValueLabel
            // 
            this.idValueLabel.AutoSize = true;
            this.idValueLabel.Location = new System.Drawing.Point(130, 36);
            this.idValueLabel.Name = "idValueLabel";
            this.idValueLabel.TabIndex = 3;
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(12, 60);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.TabIndex = 4;
            this.versionLabel.Text = "Version";
            // 
            // versionValueLabel
            // 
            this.versionValueLabel.AutoSize = true;
            this.versionValueLabel.Location = new System.Drawing.Point(130, 60);
            this.versionValueLabel.Name = "versionValueLabel";
            this.versionValueLabel.TabIndex = 5;
            // 
            // dateLabel
            // 
            this.dateLabel.AutoSize = true;
            this.dateLabel.Location = new System.Drawing.Point(12, 84);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.TabIndex = 6;
            this.dateLabel.Text = "Generated";
            // 
            // dateValueLabel
            // 
            this.dateValueLabel.AutoSize = true;
            this.dateValueLabel.Location = new System.Drawing.Point(130, 84);
            this.dateValueLabel.Name = "dateValueLabel";
            this.dateValueLabel.TabIndex = 7;
            // 
            // applicationVersionLabel
            // 
            this.applicationVersionLabel.AutoSize = true;
            this.applicationVersionLabel.Location = new System.Drawing.Point(12, 108);
            this.applicationVersionLabel.Name = "applicationVersionLabel";
            this.applicationVersionLabel.TabIndex = 8;
            this.applicationVersionLabel.Text = "Application Version";
            // 
            // applicationVersionValueLabel
            // 
            this.applicationVersionValueLabel.AutoSize = true;
            this.applicationVersionValueLabel.Location = new System.Drawing.Point(130, 108);
            this.applicationVersionValueLabel.Name = "applicationVersionValueLabel";
            this.applicationVersionValueLabel.TabIndex = 9;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(337, 140);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 10;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // ConfigurationInfoView
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 175);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameValueLabel);
            this.Controls.Add(this.idLabel);
            this.Controls.Add(this.idValueLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.versionValueLabel);
            this.Controls.Add(this.dateLabel);
            this.Controls.Add(this.dateValueLabel);
            this.Controls.Add(this.applicationVersionLabel);
            this.Controls.Add(this.applicationVersionValueLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationInfoView";
            this.ShowInTaskbar = false;
            this.Text = "About";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label nameValueLabel;
        private System.Windows.Forms.Label idLabel;
        private System.Windows.Forms.Label idValueLabel;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.Label versionValueLabel;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label dateValueLabel;
        private System.Windows.Forms.Label applicationVersionLabel;
        private System.Windows.Forms.Label applicationVersionValueLabel;
        private System.Windows.Forms.Button okButton;
    }
}
