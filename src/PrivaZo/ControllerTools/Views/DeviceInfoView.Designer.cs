namespace PrivaZo.ControllerTools.Views
{
    partial class DeviceInfoView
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.informationListBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // informationListBox
            // 
            this.informationListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.informationListBox.FormattingEnabled = true;
            this.informationListBox.Location = new System.Drawing.Point(0, 0);
            this.informationListBox.Name = "informationListBox";
            this.informationListBox.Size = new System.Drawing.Size(284, 261);
            this.informationListBox.TabIndex = 0;
            // 
            // DeviceInfoView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.informationListBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceInfoView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Device Info";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox informationListBox;
    }
}
