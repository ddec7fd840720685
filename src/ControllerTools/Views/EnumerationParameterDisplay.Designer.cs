namespace ControllerTools.Views
{
    partial class EnumerationParameterDisplay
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
            this.includeCheckBox = new System.Windows.Forms.CheckBox();
            this.parameterNameLabel = new System.Windows.Forms.Label();
            this.parameterDescriptionLabel = new System.Windows.Forms.Label();
            this.validationResultLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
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
            this.parameterNameLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterNameLabel.TabIndex = 10;
            this.parameterNameLabel.Text = "label1";
            // 
            // parameterDescriptionLabel
            // 
            this.parameterDescriptionLabel.AutoSize = true;
            this.parameterDescriptionLabel.Location = new System.Drawing.Point(30, 38);
            this.parameterDescriptionLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
            this.parameterDescriptionLabel.Size = new System.Drawing.Size(133, 13);
            this.parameterDescriptionLabel.TabIndex = 13;
            this.parameterDescriptionLabel.Text = "parameterDescriptionLabel";
            // 
            // validationResultLabel
            // 
            this.validationResultLabel.AutoSize = true;
            this.validationResultLabel.ForeColor = System.Drawing.Color.Red;
            this.validationResultLabel.Location = new System.Drawing.Point(248, 11);
            this.validationResultLabel.Name = "validationResultLabel";
            this.validationResultLabel.Size = new System.Drawing.Size(0, 13);
            this.validationResultLabel.TabIndex = 14;
            // 
            // EnumerationParameterDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.validationResultLabel);
            this.Controls.Add(this.parameterDescriptionLabel);
            this.Controls.Add(this.includeCheckBox);
            this.Controls.Add(this.parameterNameLabel);
            this.Name = "EnumerationParameterDisplay";
            this.Size = new System.Drawing.Size(582, 134);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox includeCheckBox;
        private System.Windows.Forms.Label parameterNameLabel;
        private System.Windows.Forms.Label parameterDescriptionLabel;
        private System.Windows.Forms.Label validationResultLabel;
    }
}
