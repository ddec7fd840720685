namespace ControllerTools.Views
{
    partial class NumericParameterDisplay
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

        private void InitializeComponent()
        {
            this.valueNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.parameterDescriptionLabel = new System.Windows.Forms.Label();
            this.includeCheckBox = new System.Windows.Forms.CheckBox();
            this.parameterNameLabel = new System.Windows.Forms.Label();
            this.parameterRangeLabel = new System.Windows.Forms.Label();
            this.validationResultLabel = new System.Windows.Forms.Label();
            this.valueTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.valueNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // valueNumericUpDown
            // 
            this.valueNumericUpDown.Location = new System.Drawing.Point(30, 38);
            this.valueNumericUpDown.Name = "valueNumericUpDown";
            this.valueNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.valueNumericUpDown.TabIndex = 1;
            this.valueNumericUpDown.Visible = false;
            this.valueNumericUpDown.ValueChanged += new System.EventHandler(this.valueNumericUpDown_ValueChanged);
            this.valueNumericUpDown.Click += new System.EventHandler(this.valueNumericUpDown_Click);
            this.valueNumericUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.valueNumericUpDown_KeyDown);
            // 
            // parameterDescriptionLabel
            // 
            this.parameterDescriptionLabel.AutoSize = true;
            this.parameterDescriptionLabel.Location = new System.Drawing.Point(30, 85);
            this.parameterDescriptionLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
            this.parameterDescriptionLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterDescriptionLabel.TabIndex = 3;
            this.parameterDescriptionLabel.Text = "label1";
            // 
            // includeCheckBox
            // 
            this.includeCheckBox.AutoSize = true;
            this.includeCheckBox.Location = new System.Drawing.Point(3, 11);
            this.includeCheckBox.Name = "includeCheckBox";
            this.includeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.includeCheckBox.TabIndex = 12;
            this.includeCheckBox.UseVisualStyleBackColor = true;
            this.includeCheckBox.CheckedChanged += new System.EventHandler(this.includeCheckBox_CheckedChanged);
            // 
            // parameterNameLabel
            // 
            this.parameterNameLabel.AutoSize = true;
            this.parameterNameLabel.Location = new System.Drawing.Point(20, 11);
            this.parameterNameLabel.Name = "parameterNameLabel";
            this.parameterNameLabel.Size = new System.Drawing.Size(108, 13);
            this.parameterNameLabel.TabIndex = 10;
            this.parameterNameLabel.Text = "parameterNameLabel";
            // 
            // parameterRangeLabel
            // 
            this.parameterRangeLabel.AutoSize = true;
            this.parameterRangeLabel.Location = new System.Drawing.Point(30, 68);
            this.parameterRangeLabel.Name = "parameterRangeLabel";
            this.parameterRangeLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterRangeLabel.TabIndex = 13;
            this.parameterRangeLabel.Text = "label1";
            // 
            // validationResultLabel
            // 
            this.validationResultLabel.AutoSize = true;
            this.validationResultLabel.ForeColor = System.Drawing.Color.Red;
            this.validationResultLabel.Location = new System.Drawing.Point(248, 11);
            this.validationResultLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.validationResultLabel.Name = "validationResultLabel";
            this.validationResultLabel.Size = new System.Drawing.Size(0, 13);
            this.validationResultLabel.TabIndex = 14;
            // 
            // valueTextBox
            // 
            this.valueTextBox.Location = new System.Drawing.Point(30, 38);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(100, 20);
            this.valueTextBox.TabIndex = 15;
            this.valueTextBox.Visible = false;
            this.valueTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.valueTextBox_KeyDown);
            // 
            // NumericParameterDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.valueTextBox);
            this.Controls.Add(this.validationResultLabel);
            this.Controls.Add(this.parameterRangeLabel);
            this.Controls.Add(this.includeCheckBox);
            this.Controls.Add(this.parameterNameLabel);
            this.Controls.Add(this.parameterDescriptionLabel);
            this.Controls.Add(this.valueNumericUpDown);
            this.Name = "NumericParameterDisplay";
            this.Size = new System.Drawing.Size(564, 121);
            ((System.ComponentModel.ISupportInitialize)(this.valueNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.NumericUpDown valueNumericUpDown;
        private System.Windows.Forms.Label parameterDescriptionLabel;
        private System.Windows.Forms.CheckBox includeCheckBox;
        private System.Windows.Forms.Label parameterNameLabel;
        private System.Windows.Forms.Label parameterRangeLabel;
        private System.Windows.Forms.Label validationResultLabel;
        private System.Windows.Forms.TextBox valueTextBox;
    }
}
