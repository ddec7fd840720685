namespace PrivaZo.ControllerTools.Views
{
    partial class StructParameterDisplay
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
            this.validationResultLabel = new System.Windows.Forms.Label();
            this.includeCheckBox = new System.Windows.Forms.CheckBox();
            this.parameterNameLabel = new System.Windows.Forms.Label();
            this.parameterDescriptionLabel = new System.Windows.Forms.Label();
            this.structElementView = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // validationResultLabel
            // 
            this.validationResultLabel.AutoSize = true;
            this.validationResultLabel.ForeColor = System.Drawing.Color.Red;
            this.validationResultLabel.Location = new System.Drawing.Point(248, 11);
            this.validationResultLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.validationResultLabel.Name = "validationResultLabel";
            this.validationResultLabel.Size = new System.Drawing.Size(0, 13);
            this.validationResultLabel.TabIndex = 20;
            // 
            // includeCheckBox
            // 
            this.includeCheckBox.AutoSize = true;
            this.includeCheckBox.Location = new System.Drawing.Point(3, 11);
            this.includeCheckBox.Name = "includeCheckBox";
            this.includeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.includeCheckBox.TabIndex = 18;
            this.includeCheckBox.UseVisualStyleBackColor = true;
            this.includeCheckBox.CheckedChanged += new System.EventHandler(this.includeCheckBox_CheckedChanged);
            // 
            // parameterNameLabel
            // 
            this.parameterNameLabel.AutoSize = true;
            this.parameterNameLabel.Location = new System.Drawing.Point(20, 11);
            this.parameterNameLabel.Name = "parameterNameLabel";
            this.parameterNameLabel.Size = new System.Drawing.Size(108, 13);
            this.parameterNameLabel.TabIndex = 17;
            this.parameterNameLabel.Text = "parameterNameLabel";
            // 
            // parameterDescriptionLabel
            // 
            this.parameterDescriptionLabel.AutoSize = true;
            this.parameterDescriptionLabel.Location = new System.Drawing.Point(30, 38);
            this.parameterDescriptionLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
            this.parameterDescriptionLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterDescriptionLabel.TabIndex = 16;
            this.parameterDescriptionLabel.Text = "label1";
            // 
            // structElementView
            // 
            this.structElementView.AutoSize = true;
            this.structElementView.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.structElementView.Location = new System.Drawing.Point(0, 67);
            this.structElementView.Name = "structElementView";
            this.structElementView.Size = new System.Drawing.Size(707, 63);
            this.structElementView.TabIndex = 21;
            // 
            // StructParameterDisplay
            // 
            this.AutoSize = true;
            this.Controls.Add(this.structElementView);
            this.Controls.Add(this.validationResultLabel);
            this.Controls.Add(this.includeCheckBox);
            this.Controls.Add(this.parameterNameLabel);
            this.Controls.Add(this.parameterDescriptionLabel);
            this.Name = "StructParameterDisplay";
            this.Size = new System.Drawing.Size(713, 133);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label validationResultLabel;
        private System.Windows.Forms.CheckBox includeCheckBox;
        private System.Windows.Forms.Label parameterNameLabel;
        private System.Windows.Forms.Label parameterDescriptionLabel;
        private System.Windows.Forms.FlowLayoutPanel structElementView;
    }
}
