namespace PrivaZo.ControllerTools.Views
{
    partial class DateTimeView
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.controllerDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.newTimeLabel = new System.Windows.Forms.Label();
            this.currentTimeLabel = new System.Windows.Forms.Label();
            this.currentTimeTextBox = new System.Windows.Forms.TextBox();
            this.setButton = new System.Windows.Forms.Button();
            this.useSystemTimeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // controllerDateTimePicker
            // 
            this.controllerDateTimePicker.CustomFormat = "dd MMM yyyy HH:mm:ss";
            this.controllerDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.controllerDateTimePicker.Location = new System.Drawing.Point(34, 96);
            this.controllerDateTimePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.controllerDateTimePicker.Name = "controllerDateTimePicker";
            this.controllerDateTimePicker.Size = new System.Drawing.Size(200, 20);
            this.controllerDateTimePicker.TabIndex = 0;
            this.controllerDateTimePicker.ValueChanged += new System.EventHandler(this.controllerDateTimePicker_ValueChanged);
            // 
            // newTimeLabel
            // 
            this.newTimeLabel.AutoSize = true;
            this.newTimeLabel.Location = new System.Drawing.Point(31, 71);
            this.newTimeLabel.Name = "newTimeLabel";
            this.newTimeLabel.Size = new System.Drawing.Size(58, 13);
            this.newTimeLabel.TabIndex = 1;
            this.newTimeLabel.Text = "New Time:";
            // 
            // currentTimeLabel
            // 
            this.currentTimeLabel.AutoSize = true;
            this.currentTimeLabel.Location = new System.Drawing.Point(31, 20);
            this.currentTimeLabel.Name = "currentTimeLabel";
            this.currentTimeLabel.Size = new System.Drawing.Size(70, 13);
            this.currentTimeLabel.TabIndex = 2;
            this.currentTimeLabel.Text = "Current Time:";
            // 
            // currentTimeTextBox
            // 
            this.currentTimeTextBox.Location = new System.Drawing.Point(34, 48);
            this.currentTimeTextBox.Name = "currentTimeTextBox";
            this.currentTimeTextBox.ReadOnly = true;
            this.currentTimeTextBox.Size = new System.Drawing.Size(200, 20);
            this.currentTimeTextBox.TabIndex = 3;
            // 
            // setButton
            // 
            this.setButton.Location = new System.Drawing.Point(34, 183);
            this.setButton.Name = "setButton";
            this.setButton.Size = new System.Drawing.Size(96, 23);
            this.setButton.TabIndex = 4;
            this.setButton.Text = "Set";
            this.setButton.UseVisualStyleBackColor = true;
            this.setButton.Click += new System.EventHandler(this.setButton_Click);
            // 
            // useSystemTimeButton
            // 
            this.useSystemTimeButton.Location = new System.Drawing.Point(136, 183);
            this.useSystemTimeButton.Name = "useSystemTimeButton";
            this.useSystemTimeButton.Size = new System.Drawing.Size(98, 23);
            this.useSystemTimeButton.TabIndex = 5;
            this.useSystemTimeButton.Text = "Use System Time";
            this.useSystemTimeButton.UseVisualStyleBackColor = true;
            this.useSystemTimeButton.Click += new System.EventHandler(this.useSystemTimeButton_Click);
            // 
            // DateTimeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.useSystemTimeButton);
            this.Controls.Add(this.setButton);
            this.Controls.Add(this.currentTimeTextBox);
            this.Controls.Add(this.currentTimeLabel);
            this.Controls.Add(this.newTimeLabel);
            this.Controls.Add(this.controllerDateTimePicker);
            this.Name = "DateTimeView";
            this.Size = new System.Drawing.Size(351, 309);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DateTimePicker controllerDateTimePicker;
        private System.Windows.Forms.Label newTimeLabel;
        private System.Windows.Forms.Label currentTimeLabel;
        private System.Windows.Forms.TextBox currentTimeTextBox;
        private System.Windows.Forms.Button setButton;
        private System.Windows.Forms.Button useSystemTimeButton;
    }
}
