/*
 * Shows event-log messages in a grid bound to the model's Messages list. It has fixed Timestamp,
 * Address, Level and Message columns and a Clear button that raises ClearClicked. Activated binds
 * the grid once the model is available. RefreshMessages can be called from any thread: it moves
 * itself onto the UI thread, binds if needed and scrolls to the newest row, at most once every 50
 * ms. The field lastScrollToBottomEvent carries that throttle state between calls.
 */
using System;
using System.Windows.Forms;
using ControllerTools.Presenters;
using ControllerTools.Models;
using ControllerTools.Common;
using NLog;
using WinFormsMvp;

namespace ControllerTools.Views
{
    [PresenterBinding(typeof(EventLogPresenter))]
    public partial class EventLogView : EventLogViewSlice, IEventLogView
    {
        private static readonly Logger Log = LogManager.GetLogger("EventLogView"); 
        /// <summary>
        /// Environment.TickCount at the last auto-scroll. It starts at 0, so the first refresh
        /// scrolls.
        /// </summary>
        private int lastScrollToBottomEvent;

        public EventLogView()
        {
            InitializeComponent();

            // With automatic columns off, only the four columns added below appear, whatever
            // properties the message type has.
            messagesGridView.AutoGenerateColumns = false;
            messagesGridView.RowHeadersVisible = false;
            messagesGridView.AllowUserToResizeRows = false;
            // Shows times like 14:03:07.125, down to milliseconds.
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells, DataPropertyName = "Timestamp", HeaderText = "Timestamp", DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter, Format = "HH:mm:ss.fff" } });
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells, DataPropertyName = "DeviceAddress", HeaderText = "Address", DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter } });
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells, DataPropertyName = "Level", HeaderText = "Level", DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter } });
            // This column has no AutoSizeMode of its own, so it takes the grid's Fill mode and the
            // remaining width.
            messagesGridView.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Message", HeaderText = "Message" });
        }

        public event EventHandler ClearClicked;

        #region IMainPartView Impementation

        /// <summary>
        /// Returns early while there is no model. Otherwise it binds the grid only when Messages is
        /// a different list, so the grid is not rebound on every activation.
        /// </summary>
        public override void Activated()
        {
            base.Activated();
            if (Model == null)
            {
                return;
            }
            if (Model.Messages != null && !ReferenceEquals(Model.Messages, messagesGridView.DataSource))
            {
                messagesGridView.DataSource = Model.Messages;
            }
        }

        #endregion IMainPartView Impementation

        #region IEventLogView Implementation

        /// <summary>
        /// Refresh the messages display.
        /// </summary>
        /// <remarks>
        /// This blocks invoking the refresh on the GUI thread.
        /// </remarks>
        public void RefreshMessages()
        {
            // Invoke waits while the UI thread runs this same method again; the calling thread
            // then returns.
            if (messagesGridView.InvokeRequired)
            {
                messagesGridView.Invoke(new RefreshMessagesDelegate(RefreshMessages));
                return;
            }
            // Binds lazily in case Activated ran before Messages existed. This path reads Model
            // without a null check.
            if (messagesGridView.DataSource == null)
            {
                messagesGridView.DataSource = Model.Messages;
            }
            // Throttles scrolling. If the last scroll was at tick 10000, a call at 10040 skips it
            // and a call at 10051 scrolls.
            if (Model.Messages.Count > 0 && lastScrollToBottomEvent + 50 < Environment.TickCount)
            {
                lastScrollToBottomEvent = Environment.TickCount;
                try
                {
                    // Brings the last row, the newest message, to the top of the view.
                    messagesGridView.FirstDisplayedScrollingRowIndex = Model.Messages.Count - 1;
                }
                catch (ArgumentOutOfRangeException argumentOutOfRangeException)
                {
                    //This is apparently a .NET bug.  Unfortunately not much we can do, so just catch and continue to the next
                    //update.
                    Log.Debug(argumentOutOfRangeException, "Caught argument out of range exception");
                }
            }
        }
        /// <summary>
        /// Matches RefreshMessages so the method can be passed to Invoke.
        /// </summary>
        private delegate void RefreshMessagesDelegate();
        #endregion IEventLogView Implementation
        
        private void clearButton_Click(object sender, EventArgs e)
        {
            // Copies the handler to a local so it cannot change between the null test and the
            // call.
            var handler = ClearClicked;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
