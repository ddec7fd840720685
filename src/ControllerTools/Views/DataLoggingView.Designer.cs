namespace ControllerTools.Views {
    partial class DataLoggingView {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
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
            this.stopButton = new System.Windows.Forms.Button();
            this.downloadDateTimePickerTimesTo = new System.Windows.Forms.DateTimePicker();
            this.downloadDateTimePickerTimesFrom = new System.Windows.Forms.DateTimePicker();
            this.exportSeparateCheckBox = new System.Windows.Forms.CheckBox();
            this.optionsLabel = new System.Windows.Forms.Label();
            this.rawCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.downloadDateTimePickerDatesFrom = new System.Windows.Forms.DateTimePicker();
            this.downloadTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.downloadDateTimePickerDatesTo = new System.Windows.Forms.DateTimePicker();
            this.eraseGroupBox = new System.Windows.Forms.GroupBox();
            this.debugLogsEraseCheckBox = new System.Windows.Forms.CheckBox();
            this.eraseComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.dateRangeEraseCheckBox = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.eraseDateTimePickerTo = new System.Windows.Forms.DateTimePicker();
            this.eraseButton = new System.Windows.Forms.Button();
            this.eraseDateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.kmlCheckboxLocal = new System.Windows.Forms.CheckBox();
            this.tabDelimitedCheckboxLocal = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.parseButton = new System.Windows.Forms.Button();
            this.openFileParseDialog = new System.Windows.Forms.OpenFileDialog();
            this.downloadProgressBar = new WinForms.Controls.TextProgressBar();
            this.saveFileParseDialog = new System.Windows.Forms.SaveFileDialog();
            this.downloadGroupBox.SuspendLayout();
            this.eraseGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveFileToDownloadDialog
            // 
            this.saveFileToDownloadDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileToDownloadDialog_FileOk);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(197, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "Formats";
            // 
            // tabDelimitedCheckBox
            // 
            this.tabDelimitedCheckBox.AutoSize = true;
            this.tabDelimitedCheckBox.Location = new System.Drawing.Point(201, 48);
            this.tabDelimitedCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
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
            this.kmlCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.kmlCheckBox.Name = "kmlCheckBox";
            this.kmlCheckBox.Size = new System.Drawing.Size(58, 21);
            this.kmlCheckBox.TabIndex = 9;
            this.kmlCheckBox.Text = "KML";
            this.kmlCheckBox.UseVisualStyleBackColor = true;
            this.kmlCheckBox.CheckedChanged += new System.EventHandler(this.kmlCheckBox_CheckedChanged);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new System.Drawing.Point(237, 327);
            this.downloadButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new System.Drawing.Size(85, 28);
            this.downloadButton.TabIndex = 10;
            this.downloadButton.Text = "Download";
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new System.EventHandler(this.downloadButton_Click);
            // 
            // allLogsCheckBox
            // 
            this.allLogsCheckBox.AutoSize = true;
            this.allLogsCheckBox.Location = new System.Drawing.Point(23, 48);
            this.allLogsCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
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
            this.dateRangeCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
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
            this.mostRecentCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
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
            this.mostRecentTextbox.Location = new System.Drawing.Point(139, 75);
            this.mostRecentTextbox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.mostRecentTextbox.Name = "mostRecentTextbox";
            this.mostRecentTextbox.Size = new System.Drawing.Size(25, 22);
            this.mostRecentTextbox.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(37, 354);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 17);
            this.label5.TabIndex = 16;
            this.label5.Text = "Available Logs";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // availableLogsTextBox
            // 
            this.availableLogsTextBox.BackColor = System.Drawing.SystemColors.Info;
            this.availableLogsTextBox.Location = new System.Drawing.Point(144, 351);
            this.availableLogsTextBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.availableLogsTextBox.Name = "availableLogsTextBox";
            this.availableLogsTextBox.ReadOnly = true;
            this.availableLogsTextBox.Size = new System.Drawing.Size(39, 22);
            this.availableLogsTextBox.TabIndex = 17;
            this.availableLogsTextBox.TextChanged += new System.EventHandler(this.availableLogsTextBox_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 28);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 17);
            this.label6.TabIndex = 18;
            this.label6.Text = "Erase Device Logs";
            // 
            // allLogsEraseCheckBox
            // 
            this.allLogsEraseCheckBox.AutoSize = true;
            this.allLogsEraseCheckBox.Location = new System.Drawing.Point(21, 48);
            this.allLogsEraseCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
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
            this.OnlyDownloadedEraseCheckBox.Location = new System.Drawing.Point(21, 75);
            this.OnlyDownloadedEraseCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.OnlyDownloadedEraseCheckBox.Name = "OnlyDownloadedEraseCheckBox";
            this.OnlyDownloadedEraseCheckBox.Size = new System.Drawing.Size(176, 21);
            this.OnlyDownloadedEraseCheckBox.TabIndex = 20;
            this.OnlyDownloadedEraseCheckBox.Text = "Only Downloaded Logs";
            this.OnlyDownloadedEraseCheckBox.UseVisualStyleBackColor = true;
            this.OnlyDownloadedEraseCheckBox.CheckedChanged += new System.EventHandler(this.OnlyDownloadedEraseCheckBox_CheckedChanged);
            // 
            // downloadGroupBox
            // 
            this.downloadGroupBox.Controls.Add(this.stopButton);
            this.downloadGroupBox.Controls.Add(this.downloadDateTimePickerTimesTo);
            this.downloadGroupBox.Controls.Add(this.downloadDateTimePickerTimesFrom);
            this.downloadGroupBox.Controls.Add(this.exportSeparateCheckBox);
            this.downloadGroupBox.Controls.Add(this.optionsLabel);
            this.downloadGroupBox.Controls.Add(this.rawCheckBox);
            this.downloadGroupBox.Controls.Add(this.label1);
            this.downloadGroupBox.Controls.Add(this.downloadDateTimePickerDatesFrom);
            this.downloadGroupBox.Controls.Add(this.downloadTypeComboBox);
            this.downloadGroupBox.Controls.Add(this.label10);
            this.downloadGroupBox.Controls.Add(this.label2);
            this.downloadGroupBox.Controls.Add(this.mostRecentCheckBox);
            this.downloadGroupBox.Controls.Add(this.allLogsCheckBox);
            this.downloadGroupBox.Controls.Add(this.label4);
            this.downloadGroupBox.Controls.Add(this.downloadDateTimePickerDatesTo);
            this.downloadGroupBox.Controls.Add(this.dateRangeCheckBox);
            this.downloadGroupBox.Controls.Add(this.kmlCheckBox);
            this.downloadGroupBox.Controls.Add(this.availableLogsTextBox);
            this.downloadGroupBox.Controls.Add(this.tabDelimitedCheckBox);
            this.downloadGroupBox.Controls.Add(this.label3);
            this.downloadGroupBox.Controls.Add(this.label5);
            this.downloadGroupBox.Controls.Add(this.mostRecentTextbox);
            this.downloadGroupBox.Controls.Add(this.downloadButton);
            this.downloadGroupBox.Location = new System.Drawing.Point(45, 22);
            this.downloadGroupBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadGroupBox.Name = "downloadGroupBox";
            this.downloadGroupBox.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadGroupBox.Size = new System.Drawing.Size(339, 389);
            this.downloadGroupBox.TabIndex = 21;
            this.downloadGroupBox.TabStop = false;
            this.downloadGroupBox.Text = "Download";
            // 
            // stopButton
            // 
            this.stopButton.Enabled = false;
            this.stopButton.Location = new System.Drawing.Point(237, 357);
            this.stopButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(85, 28);
            this.stopButton.TabIndex = 25;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // downloadDateTimePickerTimesTo
            // 
            this.downloadDateTimePickerTimesTo.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.downloadDateTimePickerTimesTo.Location = new System.Drawing.Point(85, 267);
            this.downloadDateTimePickerTimesTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadDateTimePickerTimesTo.Name = "downloadDateTimePickerTimesTo";
            this.downloadDateTimePickerTimesTo.ShowUpDown = true;
            this.downloadDateTimePickerTimesTo.Size = new System.Drawing.Size(245, 22);
            this.downloadDateTimePickerTimesTo.TabIndex = 29;
            // 
            // downloadDateTimePickerTimesFrom
            // 
            this.downloadDateTimePickerTimesFrom.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.downloadDateTimePickerTimesFrom.Location = new System.Drawing.Point(84, 201);
            this.downloadDateTimePickerTimesFrom.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.downloadDateTimePickerTimesFrom.Name = "downloadDateTimePickerTimesFrom";
            this.downloadDateTimePickerTimesFrom.ShowUpDown = true;
            this.downloadDateTimePickerTimesFrom.Size = new System.Drawing.Size(248, 22);
            this.downloadDateTimePickerTimesFrom.TabIndex = 28;
            // 
            // exportSeparateCheckBox
            // 
            this.exportSeparateCheckBox.AutoSize = true;
            this.exportSeparateCheckBox.Location = new System.Drawing.Point(23, 149);
            this.exportSeparateCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.exportSeparateCheckBox.Name = "exportSeparateCheckBox";
            this.exportSeparateCheckBox.Size = new System.Drawing.Size(165, 21);
            this.exportSeparateCheckBox.TabIndex = 25;
            this.exportSeparateCheckBox.Text = "Export Separate Files";
            this.exportSeparateCheckBox.UseVisualStyleBackColor = true;
            this.exportSeparateCheckBox.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // optionsLabel
            // 
            this.optionsLabel.AutoSize = true;
            this.optionsLabel.Location = new System.Drawing.Point(20, 127);
            this.optionsLabel.Name = "optionsLabel";
            this.optionsLabel.Size = new System.Drawing.Size(57, 17);
            this.optionsLabel.TabIndex = 25;
            this.optionsLabel.Text = "Options";
            // 
            // rawCheckBox
            // 
            this.rawCheckBox.AutoSize = true;
            this.rawCheckBox.Location = new System.Drawing.Point(201, 102);
            this.rawCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rawCheckBox.Name = "rawCheckBox";
            this.rawCheckBox.Size = new System.Drawing.Size(57, 21);
            this.rawCheckBox.TabIndex = 25;
            this.rawCheckBox.Text = "Raw";
            this.rawCheckBox.UseVisualStyleBackColor = true;
            this.rawCheckBox.CheckedChanged += new System.EventHandler(this.rawCheckBox_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(47, 245);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 17);
            this.label1.TabIndex = 25;
            this.label1.Text = "To:";
            // 
            // downloadDateTimePickerDatesFrom
            // 
            this.downloadDateTimePickerDatesFrom.Location = new System.Drawing.Point(84, 170);
            this.downloadDateTimePickerDatesFrom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadDateTimePickerDatesFrom.Name = "downloadDateTimePickerDatesFrom";
            this.downloadDateTimePickerDatesFrom.Size = new System.Drawing.Size(247, 22);
            this.downloadDateTimePickerDatesFrom.TabIndex = 24;
            // 
            // downloadTypeComboBox
            // 
            this.downloadTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.downloadTypeComboBox.FormattingEnabled = true;
            this.downloadTypeComboBox.Location = new System.Drawing.Point(85, 299);
            this.downloadTypeComboBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadTypeComboBox.Name = "downloadTypeComboBox";
            this.downloadTypeComboBox.Size = new System.Drawing.Size(247, 24);
            this.downloadTypeComboBox.TabIndex = 25;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(35, 303);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(44, 17);
            this.label10.TabIndex = 27;
            this.label10.Text = "Type:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(35, 177);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 17);
            this.label2.TabIndex = 26;
            this.label2.Text = "From:";
            // 
            // downloadDateTimePickerDatesTo
            // 
            this.downloadDateTimePickerDatesTo.Location = new System.Drawing.Point(85, 238);
            this.downloadDateTimePickerDatesTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadDateTimePickerDatesTo.Name = "downloadDateTimePickerDatesTo";
            this.downloadDateTimePickerDatesTo.Size = new System.Drawing.Size(245, 22);
            this.downloadDateTimePickerDatesTo.TabIndex = 23;
            // 
            // eraseGroupBox
            // 
            this.eraseGroupBox.Controls.Add(this.debugLogsEraseCheckBox);
            this.eraseGroupBox.Controls.Add(this.eraseComboBox);
            this.eraseGroupBox.Controls.Add(this.label7);
            this.eraseGroupBox.Controls.Add(this.label11);
            this.eraseGroupBox.Controls.Add(this.dateRangeEraseCheckBox);
            this.eraseGroupBox.Controls.Add(this.label8);
            this.eraseGroupBox.Controls.Add(this.eraseDateTimePickerTo);
            this.eraseGroupBox.Controls.Add(this.eraseButton);
            this.eraseGroupBox.Controls.Add(this.eraseDateTimePickerFrom);
            this.eraseGroupBox.Controls.Add(this.allLogsEraseCheckBox);
            this.eraseGroupBox.Controls.Add(this.label6);
            this.eraseGroupBox.Controls.Add(this.OnlyDownloadedEraseCheckBox);
            this.eraseGroupBox.Location = new System.Drawing.Point(391, 22);
            this.eraseGroupBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.eraseGroupBox.Name = "eraseGroupBox";
            this.eraseGroupBox.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.eraseGroupBox.Size = new System.Drawing.Size(347, 281);
            this.eraseGroupBox.TabIndex = 22;
            this.eraseGroupBox.TabStop = false;
            this.eraseGroupBox.Text = "Erase";
            // 
            // debugLogsEraseCheckBox
            // 
            this.debugLogsEraseCheckBox.AutoSize = true;
            this.debugLogsEraseCheckBox.Location = new System.Drawing.Point(219, 48);
            this.debugLogsEraseCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.debugLogsEraseCheckBox.Name = "debugLogsEraseCheckBox";
            this.debugLogsEraseCheckBox.Size = new System.Drawing.Size(107, 21);
            this.debugLogsEraseCheckBox.TabIndex = 25;
            this.debugLogsEraseCheckBox.Text = "Debug Logs";
            this.debugLogsEraseCheckBox.UseVisualStyleBackColor = true;
            this.debugLogsEraseCheckBox.CheckedChanged += new System.EventHandler(this.debugLogsEraseCheckBox_CheckedChanged);
            // 
            // eraseComboBox
            // 
            this.eraseComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.eraseComboBox.FormattingEnabled = true;
            this.eraseComboBox.Location = new System.Drawing.Point(85, 210);
            this.eraseComboBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.eraseComboBox.Name = "eraseComboBox";
            this.eraseComboBox.Size = new System.Drawing.Size(256, 24);
            this.eraseComboBox.TabIndex = 28;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(36, 139);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 17);
            this.label7.TabIndex = 30;
            this.label7.Text = "From:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(36, 213);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(44, 17);
            this.label11.TabIndex = 29;
            this.label11.Text = "Type:";
            // 
            // dateRangeEraseCheckBox
            // 
            this.dateRangeEraseCheckBox.AutoSize = true;
            this.dateRangeEraseCheckBox.Location = new System.Drawing.Point(21, 102);
            this.dateRangeEraseCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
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
            this.label8.Location = new System.Drawing.Point(49, 169);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 17);
            this.label8.TabIndex = 29;
            this.label8.Text = "To:";
            // 
            // eraseDateTimePickerTo
            // 
            this.eraseDateTimePickerTo.Location = new System.Drawing.Point(85, 160);
            this.eraseDateTimePickerTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.eraseDateTimePickerTo.Name = "eraseDateTimePickerTo";
            this.eraseDateTimePickerTo.Size = new System.Drawing.Size(256, 22);
            this.eraseDateTimePickerTo.TabIndex = 27;
            // 
            // eraseButton
            // 
            this.eraseButton.Location = new System.Drawing.Point(239, 247);
            this.eraseButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.eraseButton.Name = "eraseButton";
            this.eraseButton.Size = new System.Drawing.Size(85, 28);
            this.eraseButton.TabIndex = 23;
            this.eraseButton.Text = "Erase";
            this.eraseButton.UseVisualStyleBackColor = true;
            this.eraseButton.Click += new System.EventHandler(this.eraseButton_Click);
            // 
            // eraseDateTimePickerFrom
            // 
            this.eraseDateTimePickerFrom.Location = new System.Drawing.Point(85, 130);
            this.eraseDateTimePickerFrom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.eraseDateTimePickerFrom.Name = "eraseDateTimePickerFrom";
            this.eraseDateTimePickerFrom.Size = new System.Drawing.Size(256, 22);
            this.eraseDateTimePickerFrom.TabIndex = 28;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label9.Location = new System.Drawing.Point(0, 413);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(132, 17);
            this.label9.TabIndex = 23;
            this.label9.Text = "Operation Progress";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.kmlCheckboxLocal);
            this.groupBox1.Controls.Add(this.tabDelimitedCheckboxLocal);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.parseButton);
            this.groupBox1.Location = new System.Drawing.Point(743, 22);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(169, 148);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Local Operations";
            // 
            // kmlCheckboxLocal
            // 
            this.kmlCheckboxLocal.AutoSize = true;
            this.kmlCheckboxLocal.Location = new System.Drawing.Point(45, 75);
            this.kmlCheckboxLocal.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.kmlCheckboxLocal.Name = "kmlCheckboxLocal";
            this.kmlCheckboxLocal.Size = new System.Drawing.Size(58, 21);
            this.kmlCheckboxLocal.TabIndex = 33;
            this.kmlCheckboxLocal.Text = "KML";
            this.kmlCheckboxLocal.UseVisualStyleBackColor = true;
            this.kmlCheckboxLocal.CheckedChanged += new System.EventHandler(this.kmlCheckboxLocal_CheckedChanged);
            // 
            // tabDelimitedCheckboxLocal
            // 
            this.tabDelimitedCheckboxLocal.AutoSize = true;
            this.tabDelimitedCheckboxLocal.Location = new System.Drawing.Point(45, 48);
            this.tabDelimitedCheckboxLocal.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tabDelimitedCheckboxLocal.Name = "tabDelimitedCheckboxLocal";
            this.tabDelimitedCheckboxLocal.Size = new System.Drawing.Size(117, 21);
            this.tabDelimitedCheckboxLocal.TabIndex = 32;
            this.tabDelimitedCheckboxLocal.Text = "Tab Delimited";
            this.tabDelimitedCheckboxLocal.UseVisualStyleBackColor = true;
            this.tabDelimitedCheckboxLocal.CheckedChanged += new System.EventHandler(this.tabDelimitedCheckboxLocal_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(43, 28);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(59, 17);
            this.label12.TabIndex = 31;
            this.label12.Text = "Formats";
            // 
            // parseButton
            // 
            this.parseButton.Location = new System.Drawing.Point(64, 114);
            this.parseButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.parseButton.Name = "parseButton";
            this.parseButton.Size = new System.Drawing.Size(85, 28);
            this.parseButton.TabIndex = 23;
            this.parseButton.Text = "Parse";
            this.parseButton.UseVisualStyleBackColor = true;
            this.parseButton.Click += new System.EventHandler(this.parseButton_Click);
            // 
            // openFileParseDialog
            // 
            this.openFileParseDialog.FileName = "openFileParseDialog";
            // 
            // downloadProgressBar
            // 
            this.downloadProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.downloadProgressBar.Location = new System.Drawing.Point(0, 430);
            this.downloadProgressBar.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.downloadProgressBar.Name = "downloadProgressBar";
            this.downloadProgressBar.Size = new System.Drawing.Size(1147, 23);
            this.downloadProgressBar.TabIndex = 1;
            // 
            // DataLoggingView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.eraseGroupBox);
            this.Controls.Add(this.downloadGroupBox);
            this.Controls.Add(this.downloadProgressBar);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "DataLoggingView";
            this.Size = new System.Drawing.Size(1147, 453);
            this.downloadGroupBox.ResumeLayout(false);
            this.downloadGroupBox.PerformLayout();
            this.eraseGroupBox.ResumeLayout(false);
            this.eraseGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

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
        private System.Windows.Forms.DateTimePicker downloadDateTimePickerDatesFrom;
        private System.Windows.Forms.DateTimePicker downloadDateTimePickerDatesTo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DateTimePicker eraseDateTimePickerFrom;
        private System.Windows.Forms.DateTimePicker eraseDateTimePickerTo;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox kmlCheckboxLocal;
        private System.Windows.Forms.CheckBox tabDelimitedCheckboxLocal;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button parseButton;
        private System.Windows.Forms.OpenFileDialog openFileParseDialog;
        private System.Windows.Forms.ComboBox downloadTypeComboBox;
        private System.Windows.Forms.Label label10;
        private WinForms.Controls.TextProgressBar downloadProgressBar;
        private System.Windows.Forms.CheckBox debugLogsEraseCheckBox;
        private System.Windows.Forms.ComboBox eraseComboBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox rawCheckBox;
        private System.Windows.Forms.CheckBox exportSeparateCheckBox;
        private System.Windows.Forms.Label optionsLabel;
        private System.Windows.Forms.DateTimePicker downloadDateTimePickerTimesTo;
        private System.Windows.Forms.DateTimePicker downloadDateTimePickerTimesFrom;
        private System.Windows.Forms.SaveFileDialog saveFileParseDialog;
        private System.Windows.Forms.Button stopButton;
    }
}
