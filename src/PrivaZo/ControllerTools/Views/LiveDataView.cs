/*
 * Shows a tree of live-data pages on the left and, beside it, a grid of the selected page's
 * points, each a name label and a read-only value box. Selecting a tree node stores its page in
 * Model.CurrentPage and raises PageSelected; BindCurrentPage then rebuilds the grid and records
 * each value box by point Id in _pointDisplayControls. UpdateCurrentPage, callable from any
 * thread, looks up each result in that map, writes its text and colours the box by result type. A
 * page must therefore be bound before results arrive, and the Layout handler places the controls
 * by hand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using WinFormsMvp;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;

namespace PrivaZo.ControllerTools.Views
{
    [PresenterBinding(typeof(LiveDataPresenter))]
    public partial class LiveDataView : LiveDataViewSlice, ILiveDataView
    {
        /// <summary>
        /// Named logger shared by all instances; used only to record a missing result set.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("LiveDataView");

        /// <summary>
        /// Page whose grid is currently built; compared with Model.CurrentPage so that rebinding
        /// the same page keeps the existing controls.
        /// </summary>
        private DataPage _currentPage;
        /// <summary>
        /// Maps each point Id on the bound page to its value text box; created on the first
        /// GenerateDataPage call and cleared on each later one, so UpdateCurrentPage needs a page
        /// bound first.
        /// </summary>
        private Dictionary<uint, Control> _pointDisplayControls;

        public LiveDataView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Raised after a tree selection has already written the chosen page into
        /// Model.CurrentPage.
        /// </summary>
        public event EventHandler PageSelected;

        private delegate void UpdateCurrentPageDelegate();

        public void BindCurrentPage()
        {
            // With no page chosen, show the prompt and an empty panel; _currentPage keeps its old
            // value.
            if (Model.CurrentPage == null)
            {
                ShowNoPageSelection();
                return;
            }

            // Same page as last bound: the grid and point map stay as they are, so values already
            // shown are kept.
            if (_currentPage == Model.CurrentPage)
            {
                return;
            }

            _currentPage = Model.CurrentPage;

            pageTitleLabel.Text = _currentPage.Title;

            // Swaps the previous page's grid for a new one; GenerateDataPage also rebuilds the
            // point map.
            pageFlowLayoutPanel.Controls.Clear();
            pageFlowLayoutPanel.Controls.Add(GenerateDataPage(_currentPage));
        }

        private void ShowNoPageSelection()
        {
            pageTitleLabel.Text = "Select a page to view data";
            pageFlowLayoutPanel.Controls.Clear();
        }

        public void UpdateCurrentPage()
        {
            // From another thread, re-run this method on the UI thread and wait for it; because
            // the delegate is not an Action, this binds to Control.Invoke(Delegate), not to the
            // queuing Invoke(Action) of MainPartView.
            if (InvokeRequired)
            {
                UpdateCurrentPageDelegate updateDelegate = UpdateCurrentPage;
                Invoke(updateDelegate);
                return;
            }

            // No result set: log it and leave every box showing its last value.
            if (Model.CurrentPageResults == null)
            {
                Log.Debug("Error - Model.CurrentPageResults is null");
                return;
            }

            foreach (var result in Model.CurrentPageResults)
            {
                // Results whose key is not a point on the bound page are skipped.
                if (_pointDisplayControls.ContainsKey(result.Key))
                {
                    var textBox = _pointDisplayControls[result.Key] as TextBox;
                    if (textBox != null)
                    {
                        textBox.Text = result.Value.FormatForDisplay();

                        // Each overload casts with as and returns false on null, so only the first
                        // type that matches sets colours; e.g. a LiveDataReadParameterFailed skips
                        // the first overload and turns the box red with white text. A result of
                        // none of the three types keeps the box's previous colours.
                        if (FormatValueField(textBox, result.Value as LiveDataSuccessfulRead))
                        {
                        }
                        else if (FormatValueField(textBox, result.Value as LiveDataReadParameterFailed))
                        {
                        }
                        else if (FormatValueField(textBox, result.Value as LiveDataInvalidParameterResult))
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one node per available page, carrying the page in Tag for the selection handler;
        /// existing nodes are not cleared, so a second call adds a duplicate set.
        /// </summary>
        public void BindPagesTree()
        {
            foreach (var dataPage in Model.AvailablePages)
            {
                var node = new TreeNode
                {
                    Text = dataPage.Title,
                    Tag = dataPage
                };

                pagesTreeView.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Builds the content control for a page and, as a side effect, refills
        /// _pointDisplayControls with that page's value boxes.
        /// </summary>
        private Control GenerateDataPage(DataPage dataPage)
        {
            if (_pointDisplayControls == null)
            {
                _pointDisplayControls = new Dictionary<uint, Control>();
            }
            else
            {
                _pointDisplayControls.Clear();
            }

            // A page with no points gets a bordered panel holding a message, and the point map
            // stays empty.
            if (dataPage.Parameters.Count == 0)
            {
                var emptyPageFlowLayoutPanel = new FlowLayoutPanel
                {
                    FlowDirection = FlowDirection.TopDown,
                    BorderStyle = BorderStyle.FixedSingle
                };
                // Sized to the host panel's display area less this panel's own margins; e.g. a
                // 500-pixel-high area with 3-pixel top and bottom margins gives 494.
                emptyPageFlowLayoutPanel.Height = pageFlowLayoutPanel.DisplayRectangle.Height - 
                    emptyPageFlowLayoutPanel.Margin.Vertical;
                emptyPageFlowLayoutPanel.Width = pageFlowLayoutPanel.DisplayRectangle.Width - 
                    emptyPageFlowLayoutPanel.Margin.Horizontal;
                emptyPageFlowLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                emptyPageFlowLayoutPanel.AutoSize = true;

                var emptyPageMessageLabel = new Label
                {
                    Text = "Page is empty (no data points defined)",
                    AutoSize = true,
                    Dock = DockStyle.Fill
                };

                emptyPageFlowLayoutPanel.Controls.Add(emptyPageMessageLabel);
                return emptyPageFlowLayoutPanel;
            }

            var tableLayoutPanel = new TableLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                GrowStyle = TableLayoutPanelGrowStyle.AddRows,
                Dock = DockStyle.Top,
                AutoScroll = true
            };

            tableLayoutPanel.SuspendLayout();
            // Two columns of equal percent weight split the width evenly between names and values.
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 0.5f));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 0.5f));

            foreach (var dataPoint in dataPage.Parameters)
            {
                // Each point adds a 36-pixel row and bumps RowCount, so RowCount - 1 is the new
                // row; the third point lands in row 2.
                tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
                tableLayoutPanel.RowCount++;

                var pointLabel = new Label
                {
                    Text = dataPoint.Name,
                    AutoSize = true,
                    Anchor = AnchorStyles.Left
                };

                // One 10-point font in the label's family, shared by the row's label and value
                // box.
                var font = new Font(pointLabel.Font.FontFamily, 10);
                pointLabel.Font = font;

                tableLayoutPanel.Controls.Add(pointLabel, 0, tableLayoutPanel.RowCount - 1);

                var pointValueTextbox = new TextBox
                {
                    ReadOnly = true,
                    AutoSize = true,
                    Anchor = AnchorStyles.Right,
                    TextAlign = HorizontalAlignment.Right,
                    Font = font
                };

                tableLayoutPanel.Controls.Add(pointValueTextbox, 1, tableLayoutPanel.RowCount - 1);

                // Indexer assignment: a second point with the same Id replaces the first, so only
                // the later box receives updates.
                _pointDisplayControls[dataPoint.Id] = pointValueTextbox;
            }

            tableLayoutPanel.ResumeLayout();

            return tableLayoutPanel;
        }

        private delegate void SetColourDelegate(TextBox control, Color? backColor, Color? foreColor);

        /// <summary>
        /// Successful read: both colours reset to their defaults, clearing red or yellow left by an
        /// earlier result. A null result means another type, so false lets the caller try the next
        /// overload.
        /// </summary>
        private bool FormatValueField(TextBox valueControl, LiveDataSuccessfulRead result)
        {
            if (result == null)
            {
                return false;
            }

            if (valueControl.InvokeRequired)
            {
                SetColourDelegate colourDelegate = SetControlColours;
                valueControl.Invoke(colourDelegate, valueControl, null, null);
            }
            else
            {
                SetControlColours(valueControl, null, null);
            }


            return true;
        }

        /// <summary>
        /// Failed read: red background with white text.
        /// </summary>
        private bool FormatValueField(TextBox valueControl, LiveDataReadParameterFailed result)
        {
            if (result == null)
            {
                return false;
            }

            if (valueControl.InvokeRequired)
            {
                SetColourDelegate colourDelegate = SetControlColours;
                valueControl.Invoke(colourDelegate, valueControl, Color.Red, Color.White);
            }
            else
            {
                SetControlColours(valueControl, Color.Red, Color.White);
            }

            return true;
        }

        /// <summary>
        /// Invalid parameter: yellow background, default text colour.
        /// </summary>
        private bool FormatValueField(TextBox valueControl, LiveDataInvalidParameterResult result)
        {
            if (result == null)
            {
                return false;
            }

            if (valueControl.InvokeRequired)
            {
                SetColourDelegate colourDelegate = SetControlColours;
                valueControl.Invoke(colourDelegate, valueControl, Color.Yellow, null);
            }
            else
            {
                SetControlColours(valueControl, Color.Yellow, null);
            }

            return true;
        }

        /// <summary>
        /// A null colour resets that property instead of keeping whatever colour was set before.
        /// </summary>
        private void SetControlColours(TextBox control, Color? backColor, Color? foreColor)
        {
            if (backColor == null)
            {
                control.ResetBackColor();
            }
            else
            {
                control.BackColor = backColor.Value;
            }

            if (foreColor == null)
            {
                control.ResetForeColor();
            }
            else
            {
                control.ForeColor = foreColor.Value;
            }
        }

        /// <summary>
        /// Places the controls on each layout pass: tree down the left, title above, page panel
        /// right of the tree and under the title.
        /// </summary>
        private void LiveDataView_Layout(object sender, LayoutEventArgs e)
        {
            // Skip until the control has a parent.
            if (Parent == null)
            {
                return;
            }

            // Left edge sits past the tree and both margins; e.g. tree right edge 183 with 3-pixel
            // margins gives 189.
            int flowLayoutLeft = 
                pagesTreeView.Right + pagesTreeView.Margin.Right + pageFlowLayoutPanel.Margin.Left;

            int flowLayoutTop = pageTitleLabel.Bottom + pageFlowLayoutPanel.Margin.Top +
                                pageTitleLabel.Margin.Bottom;

            pageFlowLayoutPanel.Location = new Point(flowLayoutLeft, flowLayoutTop);

            // Width is the control's width minus the tree, the control's padding and margins, and
            // the tree's margins; e.g. width 532, tree 180, no padding and 3-pixel margins all
            // round give 532 - 180 - 0 - 3 - 3 - 6 = 340.
            pageFlowLayoutPanel.Width =
                Width - 
                pagesTreeView.Width -
                Padding.Horizontal - 
                Margin.Left - 
                Margin.Right - 
                pagesTreeView.Margin.Horizontal;

            pagesTreeView.Height = DisplayRectangle.Height - pagesTreeView.Margin.Vertical;

            // Panel height follows the tree's height less the panel's vertical margins and the
            // title label's height.
            pageFlowLayoutPanel.Height =
                pagesTreeView.Height - pageFlowLayoutPanel.Margin.Vertical -
                pageTitleLabel.DisplayRectangle.Height;
        }

        private void pagesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes whose Tag is not a DataPage are ignored.
            var selectedDataPage = e.Node.Tag as DataPage;

            if (selectedDataPage != null)
            {
                Model.CurrentPage = selectedDataPage;
                // The model is set before the event, so handlers see the new page; the grid is
                // rebuilt only when BindCurrentPage is called.
                PageSelected?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
