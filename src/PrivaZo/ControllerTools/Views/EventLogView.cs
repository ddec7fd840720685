/*
 * Shows event-log messages in a grid bound to the model's Messages collection, with fixed
 * Timestamp, Address, Level and Message columns. Activated binds the grid when the model holds a
 * different collection. RefreshMessages may be called from any thread: it moves onto the grid's
 * thread, binds if needed, and scrolls to the last row at most once every 50 ms. The Clear button
 * only raises ClearClicked, leaving the clearing to its handler.
 */
using System;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using NLog;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    [PresenterBinding(typeof(EventLogPresenter))]
    public partial class EventLogView : EventLogViewSlice, IEventLogView
    {
        private static readonly Logger Log = LogManager.GetLogger("EventLogView");

        public event EventHandler ClearClicked;

        public EventLogView()
        {
            InitializeComponent();

            // Columns are added by hand, so only these four properties appear, in this order.
            messagesGridView.AutoGenerateColumns = false;
            messagesGridView.RowHeadersVisible = false;
            messagesGridView.AllowUserToResizeRows = false;
            // The format shows 24-hour time with milliseconds, such as 14:03:07.125.
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                DataPropertyName = "Timestamp",
                HeaderText = "Timestamp",
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = DataGridViewContentAlignment.MiddleCenter,
                    Format = "HH:mm:ss.fff"
                }
            });
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                DataPropertyName = "DeviceAddress",
                HeaderText = "Address",
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = DataGridViewContentAlignment.MiddleCenter
                }
            });
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                DataPropertyName = "Level",
                HeaderText = "Level",
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = DataGridViewContentAlignment.MiddleCenter
                }
            });
            // With no auto-size mode of its own, this column takes the grid's Fill mode and gets
            // the width the other three leave.
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Message",
                HeaderText = "Message"
            });
        }

        /// <summary>
        /// Copying the delegate first means a handler removed on another thread between the check
        /// and the call can't leave a null to invoke.
        /// </summary>
        private void clearButton_Click(object sender, EventArgs e)
        {
            var handler = ClearClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public override void Activated()
        {
            base.Activated();

            if (Model == null)
            {
                return;
            }
            // Rebinding only when the collection object differs avoids rebuilding the grid's rows
            // on every activation.
            if (Model.Messages != null && Model.Messages != messagesGridView.DataSource)
            {
                messagesGridView.DataSource = Model.Messages;
            }
        }

        private delegate void RefreshMessagesDelegate();

        /// <summary>
        /// Environment.TickCount at the last scroll; it starts at zero, so the first refresh
        /// scrolls.
        /// </summary>
        private int lastScrollToBottomEvent;

        public void RefreshMessages()
        {
            // Invoke blocks the calling thread until the delegate has run on the grid's thread.
            if (messagesGridView.InvokeRequired)
            {
                var dlg = new RefreshMessagesDelegate(RefreshMessages);
                messagesGridView.Invoke(dlg);
                return;
            }

            if (messagesGridView.DataSource == null)
            {
                messagesGridView.DataSource = Model.Messages;
            }
            // A scroll at tick 1000 makes calls at 1040 skip scrolling; the first call after tick
            // 1050 scrolls again.
            if (Model.Messages.Count > 0 && lastScrollToBottomEvent + 50 < Environment.TickCount)
            {
                lastScrollToBottomEvent = Environment.TickCount;
                // try to update the first displayed row index
                try
                {
                    // Count - 1 is the newest row, so making it the first displayed row scrolls
                    // the grid to the bottom.
                    messagesGridView.FirstDisplayedScrollingRowIndex = Model.Messages.Count - 1;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // catch and ignore this exception, we might have modified the collection on a different thread
                    Log.Debug(ex, "Caught argument out of range exception");
                }
            }
        }
    }

    /// <summary>
    /// Closes the generic base over EventLogModel, so EventLogView itself derives from a
    /// non-generic class.
    /// </summary>
    public class EventLogViewSlice : MainPartView<EventLogModel> { }

}
