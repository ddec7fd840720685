using WinFormsMvp;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;

namespace PrivaZo.ControllerTools.Views
{
    partial class LiveDataView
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
            if(disposing && (components!=null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pagesTreeView = new System.Windows.Forms.TreeView();
            this.pageFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pageTitleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // pagesTreeView
            this.pagesTreeView.Location = new System.Drawing.Point(3, 3);
            this.pagesTreeView.Name = "pagesTreeView";
            this.pagesTreeView.Size = new System.Drawing.Size(180, 336);
            this.pagesTreeView.TabIndex = 0;
            this.pagesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.pagesTreeView_AfterSelect);
            // pageFlowLayoutPanel
            this.pageFlowLayoutPanel.AutoScroll = true;
            this.pageFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pageFlowLayoutPanel.Location = new System.Drawing.Point(192, 31);
            this.pageFlowLayoutPanel.Name = "pageFlowLayoutPanel";
            this.pageFlowLayoutPanel.Size = new System.Drawing.Size(318, 500);
            this.pageFlowLayoutPanel.TabIndex = 1;
            // pageTitleLabel
            this.pageTitleLabel.AutoSize = true;
            this.pageTitleLabel.Location = new System.Drawing.Point(189, 3);
            this.pageTitleLabel.Name = "pageTitleLabel";
            this.pageTitleLabel.Size = new System.Drawing.Size(35, 13);
            this.pageTitleLabel.TabIndex = 2;
            this.pageTitleLabel.Text = "label1";
            // LiveDataView
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pageTitleLabel);
            this.Controls.Add(this.pageFlowLayoutPanel);
            this.Controls.Add(this.pagesTreeView);
            this.Name = "LiveDataView";
            this.Size = new System.Drawing.Size(532, 534);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.LiveDataView_Layout);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView pagesTreeView;
        private System.Windows.Forms.FlowLayoutPanel pageFlowLayoutPanel;
        private System.Windows.Forms.Label pageTitleLabel;
    }
}
