namespace PrivaZo.ControllerTools.Views
{
    partial class DataLoggingView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ProgressBar downloadProgressBar;
        private System.Windows.Forms.SaveFileDialog saveFileToDownloadDialog;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox tabDelimitedCheckBox;
        private System.Windows.Forms.CheckBox kmlCheckBox;
        private System.Windows.Forms.Button downloadButton;
        private System.Windows.Forms.CheckBox allLogsCheckBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox dateRangeCheckBox;
        private System.Windows.Forms.CheckBox mostRecentCheckBox;
        private System.Windows.Forms.TextBox mostRecentTextbox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox availableLogsTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox allLogsEraseCheckBox;
        private System.Windows.Forms.CheckBox OnlyDownloadedEraseCheckBox;
        private System.Windows.Forms.GroupBox downloadGroupBox;
        private System.Windows.Forms.GroupBox eraseGroupBox;
        private System.Windows.Forms.Button eraseButton;
        private System.Windows.Forms.CheckBox dateRangeEraseCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker downloadDateTimePickerFrom;
        private System.Windows.Forms.DateTimePicker downloadDateTimePickerTo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DateTimePicker eraseDateTimePickerFrom;
        private System.Windows.Forms.DateTimePicker eraseDateTimePickerTo;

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
            this.downloadProgressBar = new System.Windows.Forms.ProgressBar();
            this.saveFileToDownloadDialog = new System.Windows.Forms.SaveFileDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.tabDelimitedCheckBox = new System.Windows.Forms.CheckBox();
            this.kmlCheckBox = new System.Windows.Forms.CheckBox();
            this.downloadButton = new System.Windows.Forms.Button();
            this.allLogsCheckBox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.dateRangeCheckBox = new System.Windows.Forms.CheckBox();
            this.mostRecentCheckBox = new System.Windows.Forms.CheckBox();
            this.mostRecentTextbox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.availableLogsTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.allLogsEraseCheckBox = new System.Windows.Forms.CheckBox();
            this.OnlyDownloadedEraseCheckBox = new System.Windows.Forms.CheckBox();
            this.downloadGroupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.downloadDateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
            this.downloadDateTimePickerTo = new System.Windows.Forms.DateTimePicker();
            this.eraseGroupBox = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.dateRangeEraseCheckBox = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.eraseButton = new System.Windows.Forms.Button();
            this.eraseDateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
            this.eraseDateTimePickerTo = new System.Windows.Forms.DateTimePicker();
            this.downloadGroupBox.SuspendLayout();
            this.eraseGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // downloadProgressBar
            // 
            this.downloadProgressBar.Location = new System.Drawing.Point(3, 427);
            this.downloadProgressBar.Name = "downloadProgressBar";
            this.downloadProgressBar.Size = new System.Drawing.Size(784, 23);
            this.downloadProgressBar.TabIndex = 1;
            // 
            // saveFileToDownloadDialog
            // 
            this.saveFileToDownloadDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileToDownloadDialog_FileOk);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(198, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "Formats";
            // 
            // tabDelimitedCheckBox
            // 
            this.tabDelimitedCheckBox.AutoSize = true;
            this.tabDelimitedCheckBox.Location = new System.Drawing.Point(201, 48);
            this.tabDelimitedCheckBox.Name = "tabDelimitedCheckBox";
            this.tabDelimitedCheckBox.Size = new System.Drawing.Size(117, 21);
            this.tabDelimitedCheckBox.TabIndex = 8;
            this.tabDelimitedCheckBox.Text = "Tab Delimited";
            this.tabDelimitedCheckBox.UseVisualStyleBackColor = true;
            this.tabDelimitedCheckBox.CheckedChanged += new System.EventHandler(this.tabDelimitedCheckBox_CheckedChanged);
            // 
            // kmlCheckBox
            // 
            this.kmlCheckBox.AutoSize = true;
            this.kmlCheckBox.Location = new System.Drawing.Point(201, 75);
            this.kmlCheckBox.Name = "kmlCheckBox";
            this.kmlCheckBox.Size = new System.Drawing.Size(58, 21);
            this.kmlCheckBox.TabIndex = 9;
            this.kmlCheckBox.Text = "KML";
            this.kmlCheckBox.UseVisualStyleBackColor = true;
            this.kmlCheckBox.CheckedChanged += new System.EventHandler(this.kmlCheckBox_CheckedChanged);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new System.Drawing.Point(232, 204);
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new System.Drawing.Size(86, 28);
            this.downloadButton.TabIndex = 10;
            this.downloadButton.Text = "Download";
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new System.EventHandler(this.downloadButton_Click);
            // 
            // allLogsCheckBox
            // 
            this.allLogsCheckBox.AutoSize = true;
            this.allLogsCheckBox.Location = new System.Drawing.Point(23, 48);
            this.allLogsCheckBox.Name = "allLogsCheckBox";
            this.allLogsCheckBox.Size = new System.Drawing.Size(80, 21);
            this.allLogsCheckBox.TabIndex = 11;
            this.allLogsCheckBox.Text = "All Logs";
            this.allLogsCheckBox.UseVisualStyleBackColor = true;
            this.allLogsCheckBox.CheckedChanged += new System.EventHandler(this.allLogsCheckBox_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 17);
            this.label4.TabIndex = 12;
            this.label4.Text = "Mode";
            // 
            // dateRangeCheckBox
            // 
            this.dateRangeCheckBox.AutoSize = true;
            this.dateRangeCheckBox.Location = new System.Drawing.Point(23, 102);
            this.dateRangeCheckBox.Name = "dateRangeCheckBox";
            this.dateRangeCheckBox.Size = new System.Drawing.Size(106, 21);
            this.dateRangeCheckBox.TabIndex = 13;
            this.dateRangeCheckBox.Text = "Date Range";
            this.dateRangeCheckBox.UseVisualStyleBackColor = true;
            this.dateRangeCheckBox.CheckedChanged += new System.EventHandler(this.dateRangeCheckBox_CheckedChanged);
            // 
            // mostRecentCheckBox
            // 
            this.mostRecentCheckBox.AutoSize = true;
            this.mostRecentCheckBox.Location = new System.Drawing.Point(23, 75);
            this.mostRecentCheckBox.Name = "mostRecentCheckBox";
            this.mostRecentCheckBox.Size = new System.Drawing.Size(109, 21);
            this.mostRecentCheckBox.TabIndex = 14;
            this.mostRecentCheckBox.Text = "Most Recent";
            this.mostRecentCheckBox.UseVisualStyleBackColor = true;
            this.mostRecentCheckBox.CheckedChanged += new System.EventHandler(this.mostRecentCheckBox_CheckedChanged);
            // 
            // mostRecentTextbox
            // 
            this.mostRecentTextbox.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.mostRecentTextbox.Location = new System.Drawing.Point(138, 75);
            this.mostRecentTextbox.Name = "mostRecentTextbox";
            this.mostRecentTextbox.Size = new System.Drawing.Size(25, 22);
            this.mostRecentTextbox.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(32, 210);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 17);
            this.label5.TabIndex = 16;
            this.label5.Text = "Available Logs";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // availableLogsTextBox
            // 
            this.availableLogsTextBox.BackColor = System.Drawing.SystemColors.Info;
            this.availableLogsTextBox.Location = new System.Drawing.Point(138, 207);
            this.availableLogsTextBox.Name = "availableLogsTextBox";
            this.availableLogsTextBox.ReadOnly = true;
            this.availableLogsTextBox.Size = new System.Drawing.Size(25, 22);
            this.availableLogsTextBox.TabIndex = 17;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(26, 28);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 17);
            this.label6.TabIndex = 18;
            this.label6.Text = "Erase Device Logs";
            // 
            // allLogsEraseCheckBox
            // 
            this.allLogsEraseCheckBox.AutoSize = true;
            this.allLogsEraseCheckBox.Location = new System.Drawing.Point(29, 48);
            this.allLogsEraseCheckBox.Name = "allLogsEraseCheckBox";
            this.allLogsEraseCheckBox.Size = new System.Drawing.Size(80, 21);
            this.allLogsEraseCheckBox.TabIndex = 19;
            this.allLogsEraseCheckBox.Text = "All Logs";
            this.allLogsEraseCheckBox.UseVisualStyleBackColor = true;
            this.allLogsEraseCheckBox.CheckedChanged += new System.EventHandler(this.allLogsEraseCheckBox_CheckedChanged);
            // 
            // OnlyDownloadedEraseCheckBox
            // 
            this.OnlyDownloadedEraseCheckBox.AutoSize = true;
            this.OnlyDownloadedEraseCheckBox.Location = new System.Drawing.Point(29, 75);
            this.OnlyDownloadedEraseCheckBox.Name = "OnlyDownloadedEraseCheckBox";
            this.OnlyDownloadedEraseCheckBox.Size = new System.Drawing.Size(176, 21);
            this.OnlyDownloadedEraseCheckBox.TabIndex = 20;
            this.OnlyDownloadedEraseCheckBox.Text = "Only Downloaded Logs";
            this.OnlyDownloadedEraseCheckBox.UseVisualStyleBackColor = true;
            this.OnlyDownloadedEraseCheckBox.CheckedChanged += new System.EventHandler(this.OnlyDownloadedEraseCheckBox_CheckedChanged);
            // 
            // downloadGroupBox
            // 
            this.downloadGroupBox.Controls.Add(this.label2);
            this.downloadGroupBox.Controls.Add(this.mostRecentCheckBox);
            this.downloadGroupBox.Controls.Add(this.label1);
            this.downloadGroupBox.Controls.Add(this.allLogsCheckBox);
            this.downloadGroupBox.Controls.Add(this.downloadDateTimePickerFrom);
            this.downloadGroupBox.Controls.Add(this.label4);
            this.downloadGroupBox.Controls.Add(this.downloadDateTimePickerTo);
            this.downloadGroupBox.Controls.Add(this.dateRangeCheckBox);
            this.downloadGroupBox.Controls.Add(this.kmlCheckBox);
            this.downloadGroupBox.Controls.Add(this.availableLogsTextBox);
            this.downloadGroupBox.Controls.Add(this.tabDelimitedCheckBox);
            this.downloadGroupBox.Controls.Add(this.label3);
            this.downloadGroupBox.Controls.Add(this.label5);
            this.downloadGroupBox.Controls.Add(this.mostRecentTextbox);
            this.downloadGroupBox.Controls.Add(this.downloadButton);
            this.downloadGroupBox.Location = new System.Drawing.Point(46, 22);
            this.downloadGroupBox.Name = "downloadGroupBox";
            this.downloadGroupBox.Size = new System.Drawing.Size(339, 238);
            this.downloadGroupBox.TabIndex = 21;
            this.downloadGroupBox.TabStop = false;
            this.downloadGroupBox.Text = "Download";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(36, 166);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 17);
            this.label2.TabIndex = 26;
            this.label2.Text = "From:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(51, 138);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 17);
            this.label1.TabIndex = 25;
            this.label1.Text = "To:";
            // 
            // downloadDateTimePickerFrom
            // 
            this.downloadDateTimePickerFrom.Location = new System.Drawing.Point(86, 166);
            this.downloadDateTimePickerFrom.Name = "downloadDateTimePickerFrom";
            this.downloadDateTimePickerFrom.Size = new System.Drawing.Size(247, 22);
            this.downloadDateTimePickerFrom.TabIndex = 24;
            // 
            // downloadDateTimePickerTo
            // 
            this.downloadDateTimePickerTo.Location = new System.Drawing.Point(86, 138);
            this.downloadDateTimePickerTo.Name = "downloadDateTimePickerTo";
            this.downloadDateTimePickerTo.Size = new System.Drawing.Size(247, 22);
            this.downloadDateTimePickerTo.TabIndex = 23;
            // 
            // eraseGroupBox
            // 
            this.eraseGroupBox.Controls.Add(this.label7);
            this.eraseGroupBox.Controls.Add(this.dateRangeEraseCheckBox);
            this.eraseGroupBox.Controls.Add(this.label8);
            this.eraseGroupBox.Controls.Add(this.eraseButton);
            this.eraseGroupBox.Controls.Add(this.eraseDateTimePickerFrom);
            this.eraseGroupBox.Controls.Add(this.allLogsEraseCheckBox);
            this.eraseGroupBox.Controls.Add(this.eraseDateTimePickerTo);
            this.eraseGroupBox.Controls.Add(this.label6);
            this.eraseGroupBox.Controls.Add(this.OnlyDownloadedEraseCheckBox);
            this.eraseGroupBox.Location = new System.Drawing.Point(403, 22);
            this.eraseGroupBox.Name = "eraseGroupBox";
            this.eraseGroupBox.Size = new System.Drawing.Size(355, 238);
            this.eraseGroupBox.TabIndex = 22;
            this.eraseGroupBox.TabStop = false;
            this.eraseGroupBox.Text = "Erase";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(43, 166);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 17);
            this.label7.TabIndex = 30;
            this.label7.Text = "From:";
            // 
            // dateRangeEraseCheckBox
            // 
            this.dateRangeEraseCheckBox.AutoSize = true;
            this.dateRangeEraseCheckBox.Location = new System.Drawing.Point(29, 102);
            this.dateRangeEraseCheckBox.Name = "dateRangeEraseCheckBox";
            this.dateRangeEraseCheckBox.Size = new System.Drawing.Size(106, 21);
            this.dateRangeEraseCheckBox.TabIndex = 23;
            this.dateRangeEraseCheckBox.Text = "Date Range";
            this.dateRangeEraseCheckBox.UseVisualStyleBackColor = true;
            this.dateRangeEraseCheckBox.CheckedChanged += new System.EventHandler(this.dateRangeEraseCheckBox_CheckedChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(58, 138);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 17);
            this.label8.TabIndex = 29;
            this.label8.Text = "To:";
            // 
            // eraseButton
            // 
            this.eraseButton.Location = new System.Drawing.Point(248, 204);
            this.eraseButton.Name = "eraseButton";
            this.eraseButton.Size = new System.Drawing.Size(86, 28);
            this.eraseButton.TabIndex = 23;
            this.eraseButton.Text = "Erase";
            this.eraseButton.UseVisualStyleBackColor = true;
            this.eraseButton.Click += new System.EventHandler(this.eraseButton_Click);
            // 
            // eraseDateTimePickerFrom
            // 
            this.eraseDateTimePickerFrom.Location = new System.Drawing.Point(93, 166);
            this.eraseDateTimePickerFrom.Name = "eraseDateTimePickerFrom";
            this.eraseDateTimePickerFrom.Size = new System.Drawing.Size(256, 22);
            this.eraseDateTimePickerFrom.TabIndex = 28;
            // 
            // eraseDateTimePickerTo
            // 
            this.eraseDateTimePickerTo.Location = new System.Drawing.Point(93, 138);
            this.eraseDateTimePickerTo.Name = "eraseDateTimePickerTo";
            this.eraseDateTimePickerTo.Size = new System.Drawing.Size(256, 22);
            this.eraseDateTimePickerTo.TabIndex = 27;
            // 
            // DataLoggingView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.eraseGroupBox);
            this.Controls.Add(this.downloadGroupBox);
            this.Controls.Add(this.downloadProgressBar);
            this.Name = "DataLoggingView";
            this.Size = new System.Drawing.Size(790, 453);
            this.downloadGroupBox.ResumeLayout(false);
            this.downloadGroupBox.PerformLayout();
            this.eraseGroupBox.ResumeLayout(false);
            this.eraseGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
