namespace PrivaZo.ControllerTools.Views
{
    partial class StringParameterDisplay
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
            this.parameterNameLabel = new System.Windows.Forms.Label();
            this.valueTextBox = new System.Windows.Forms.TextBox();
            this.parameterDescriptionLabel = new System.Windows.Forms.Label();
            this.parameterLengthLabel = new System.Windows.Forms.Label();
            this.includeCheckBox = new System.Windows.Forms.CheckBox();
            this.validationResultLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // parameterNameLabel
            // 
            this.parameterNameLabel.AutoSize = true;
            this.parameterNameLabel.Location = new System.Drawing.Point(20, 11);
            this.parameterNameLabel.Name = "parameterNameLabel";
            this.parameterNameLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterNameLabel.TabIndex = 0;
            this.parameterNameLabel.Text = "label1";
            // 
            // valueTextBox
            // 
            this.valueTextBox.Location = new System.Drawing.Point(30, 38);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(279, 20);
            this.valueTextBox.TabIndex = 1;
            this.valueTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.valueTextBox_KeyPress);
            // 
            // parameterDescriptionLabel
            // 
            this.parameterDescriptionLabel.AutoSize = true;
            this.parameterDescriptionLabel.Location = new System.Drawing.Point(30, 85);
            this.parameterDescriptionLabel.MaximumSize = new System.Drawing.Size(350, 0);
            this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
            this.parameterDescriptionLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterDescriptionLabel.TabIndex = 2;
            this.parameterDescriptionLabel.Text = "label1";
            // 
            // parameterLengthLabel
            // 
            this.parameterLengthLabel.AutoSize = true;
            this.parameterLengthLabel.Location = new System.Drawing.Point(30, 68);
            this.parameterLengthLabel.Name = "parameterLengthLabel";
            this.parameterLengthLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterLengthLabel.TabIndex = 3;
            this.parameterLengthLabel.Text = "label1";
            // 
            // includeCheckBox
            // 
            this.includeCheckBox.AutoSize = true;
            this.includeCheckBox.Location = new System.Drawing.Point(3, 11);
            this.includeCheckBox.Name = "includeCheckBox";
            this.includeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.includeCheckBox.TabIndex = 5;
            this.includeCheckBox.UseVisualStyleBackColor = true;
            this.includeCheckBox.CheckedChanged += new System.EventHandler(this.includeCheckBox_CheckStateChanged);
            // 
            // validationResultLabel
            // 
            this.validationResultLabel.AutoSize = true;
            this.validationResultLabel.ForeColor = System.Drawing.Color.Red;
            this.validationResultLabel.Location = new System.Drawing.Point(248, 11);
            this.validationResultLabel.Name = "validationResultLabel";
            this.validationResultLabel.Size = new System.Drawing.Size(0, 13);
            this.validationResultLabel.TabIndex = 6;
            // 
            // StringParameterDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.validationResultLabel);
            this.Controls.Add(this.includeCheckBox);
            this.Controls.Add(this.parameterLengthLabel);
            this.Controls.Add(this.parameterDescriptionLabel);
            this.Controls.Add(this.valueTextBox);
            this.Controls.Add(this.parameterNameLabel);
            this.Name = "StringParameterDisplay";
            this.Size = new System.Drawing.Size(543, 117);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label parameterNameLabel;
        private System.Windows.Forms.TextBox valueTextBox;
        private System.Windows.Forms.Label parameterDescriptionLabel;
        private System.Windows.Forms.Label parameterLengthLabel;
        private System.Windows.Forms.CheckBox includeCheckBox;
        private System.Windows.Forms.Label validationResultLabel;


    }
}
