namespace ControllerTools.Views
{
    partial class BooleanParameterDisplay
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
			this.onRadioButton = new System.Windows.Forms.RadioButton();
			this.offRadioButton = new System.Windows.Forms.RadioButton();
			this.parameterNameLabel = new System.Windows.Forms.Label();
			this.parameterDescriptionLabel = new System.Windows.Forms.Label();
			this.includeCheckBox = new System.Windows.Forms.CheckBox();
			this.validationResultLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// onRadioButton
			// 
			this.onRadioButton.AutoSize = true;
			this.onRadioButton.Location = new System.Drawing.Point(30, 38);
			this.onRadioButton.Name = "onRadioButton";
			this.onRadioButton.Size = new System.Drawing.Size(85, 17);
			this.onRadioButton.TabIndex = 0;
			this.onRadioButton.TabStop = true;
			this.onRadioButton.Text = "radioButton1";
			this.onRadioButton.UseVisualStyleBackColor = true;
			this.onRadioButton.CheckedChanged += new System.EventHandler(this.onRadioButton_CheckedChanged);
			// 
			// offRadioButton
			// 
			this.offRadioButton.AutoSize = true;
			this.offRadioButton.Location = new System.Drawing.Point(130, 38);
			this.offRadioButton.Name = "offRadioButton";
			this.offRadioButton.Size = new System.Drawing.Size(85, 17);
			this.offRadioButton.TabIndex = 1;
			this.offRadioButton.TabStop = true;
			this.offRadioButton.Text = "radioButton1";
			this.offRadioButton.UseVisualStyleBackColor = true;
			this.offRadioButton.CheckedChanged += new System.EventHandler(this.offRadioButton_CheckedChanged);
			// 
			// parameterNameLabel
			// 
			this.parameterNameLabel.AutoSize = true;
			this.parameterNameLabel.Location = new System.Drawing.Point(20, 11);
			this.parameterNameLabel.Name = "parameterNameLabel";
			this.parameterNameLabel.Size = new System.Drawing.Size(35, 13);
			this.parameterNameLabel.TabIndex = 2;
			this.parameterNameLabel.Text = "label1";
			// 
			// parameterDescriptionLabel
			// 
			this.parameterDescriptionLabel.AutoSize = true;
			this.parameterDescriptionLabel.Location = new System.Drawing.Point(30, 68);
			this.parameterDescriptionLabel.MinimumSize = new System.Drawing.Size(200, 0);
			this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
			this.parameterDescriptionLabel.Size = new System.Drawing.Size(200, 13);
			this.parameterDescriptionLabel.TabIndex = 3;
			this.parameterDescriptionLabel.Text = "label1";
			// 
			// includeCheckBox
			// 
			this.includeCheckBox.AutoSize = true;
			this.includeCheckBox.Location = new System.Drawing.Point(3, 11);
			this.includeCheckBox.Name = "includeCheckBox";
			this.includeCheckBox.Size = new System.Drawing.Size(15, 14);
			this.includeCheckBox.TabIndex = 5;
			this.includeCheckBox.UseVisualStyleBackColor = true;
			this.includeCheckBox.CheckedChanged += new System.EventHandler(this.includeCheckBox_CheckedChanged);
			// 
			// validationResultLabel
			// 
			this.validationResultLabel.ForeColor = System.Drawing.Color.Red;
			this.validationResultLabel.Location = new System.Drawing.Point(205, 11);
			this.validationResultLabel.MinimumSize = new System.Drawing.Size(200, 0);
			this.validationResultLabel.Name = "validationResultLabel";
			this.validationResultLabel.Size = new System.Drawing.Size(200, 13);
			this.validationResultLabel.TabIndex = 6;
			// 
			// BooleanParameterDisplay
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.validationResultLabel);
			this.Controls.Add(this.includeCheckBox);
			this.Controls.Add(this.parameterDescriptionLabel);
			this.Controls.Add(this.parameterNameLabel);
			this.Controls.Add(this.offRadioButton);
			this.Controls.Add(this.onRadioButton);
			this.Name = "BooleanParameterDisplay";
			this.Size = new System.Drawing.Size(408, 90);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.RadioButton onRadioButton;
        private System.Windows.Forms.RadioButton offRadioButton;
        private System.Windows.Forms.Label parameterNameLabel;
        private System.Windows.Forms.Label parameterDescriptionLabel;
        private System.Windows.Forms.CheckBox includeCheckBox;
		private System.Windows.Forms.Label validationResultLabel;
	}
}
