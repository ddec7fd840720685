namespace ControllerTools.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using ControllerTools.Common.Device;
    using ControllerTools.Communication;
    using ControllerTools.Models;
    using ControllerTools.Views;

    using global::WinFormsMvp;

    /// <summary>
    /// The diagnostics presenter.
    /// </summary>
    public class DiagnosticsPresenter : Presenter<IDiagnosticsView>, IMainPartPresenter, IDisposable
    {
        /// <summary>
        /// The packet response timeout.
        /// </summary>
        private readonly int PacketResponseTimeout = 1000;

        /// <summary>
        /// The polling interval.
        /// </summary>
        private readonly int PollingInterval = 5000;

        /// <summary>
        /// The receive event.
        /// </summary>
        private readonly ManualResetEventSlim receiveEvent;

        /// <summary>
        /// The device repository.
        /// </summary>
        private IDeviceRepository deviceRepository;

        /// <summary>
        /// The connection.
        /// </summary>
        private IDeviceConnection connection;

        /// <summary>
        /// The received packet.
        /// </summary>
        private Packet receivedPacket;

        /// <summary>
        /// The polling worker.
        /// </summary>
        private BackgroundWorker pollingWorker;

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsPresenter"/> class.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        /// <param name="deviceRepository">
        /// The device repository.
        /// </param>
        public DiagnosticsPresenter(IDiagnosticsView view, IDeviceRepository deviceRepository)
            : base(view)
        {
            // The event is signalled from the packet handler and waited on by the polling thread,
            // so it carries the response between threads.
            this.receiveEvent = new ManualResetEventSlim();
            this.View.ViewActivated += this.View_ViewActivated;
            this.View.ViewDeactivated += this.View_ViewDeactivated;
            this.View.DeviceSelected += this.View_DeviceSelected;
            this.View.Model = new DiagnosticsModel();
            this.deviceRepository = deviceRepository;
        }

        /// <summary>
        /// The activate.
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// The deactivate.
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// The view_ device selected.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void View_DeviceSelected(object sender, DeviceSelectedEventArgs e)
        {
            // Any earlier poller is cancelled first so that two workers never poll at once after a
            // new selection.
            this.DisablePoller();

            // A negative index means no device is selected; the task list is emptied and no poller
            // starts.
            if (e.Index < 0)
            {
                this.View.Model.TaskInfoList = new List<TaskInfo>();
            }
            else
            {
                IList<IDeviceConnection> deviceList = this.deviceRepository.GetAllConnections();
                // The index is used directly on the repository list, so it must match the order
                // the device names were listed in on activation.
                this.connection = deviceList[e.Index];
                
                this.pollingWorker = new BackgroundWorker {
                    WorkerReportsProgress = true,
                    WorkerSupportsCancellation = true
                };
                this.pollingWorker.ProgressChanged += this.PollingWorker_ProgressChanged;
                this.pollingWorker.DoWork += this.PollingWorker_DoWork;
                // The worker gets its own copy of the connection and interval, so later changes to
                // the fields do not affect a running poll.
                this.pollingWorker.RunWorkerAsync(new DiagnosticsPollerArguments { Connection = this.connection, Interval = this.PollingInterval });
            }

            this.View.ModelUpdated();
        }

        /// <summary>
        /// The disable poller.
        /// </summary>
        private void DisablePoller()
        {
            if (this.pollingWorker != null)
            {
                // Cancellation is only requested; the loop stops after its current sleep, up to
                // one interval later.
                this.pollingWorker.CancelAsync();
                // Unhooking the handlers keeps a late report from the cancelled worker from
                // overwriting the new device's list.
                this.pollingWorker.ProgressChanged -= this.PollingWorker_ProgressChanged;
                this.pollingWorker.DoWork -= this.PollingWorker_DoWork;
                this.pollingWorker = null;
            }
        }

        /// <summary>
        /// The polling worker_ do work.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PollingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            var args = e.Argument as DiagnosticsPollerArguments;

            // The device is polled at least once, and cancellation is checked only after each
            // sleep.
            do
            {
                IList<TaskInfo> list = this.GetTaskInfoList(args.Connection);
                ((List<TaskInfo>)list).Sort(
                    (x, y) =>
                        {
                            // The comparer flips the sign, so tasks with the highest processor
                            // load come first.
                            int result = x.CpuUsage.CompareTo(y.CpuUsage);

                            // Reverse results to get a descending list
                            if (result == 1)
                            {
                                result = -1;
                            }
                            else if (result == -1)
                            {
                                result = 1;
                            }

                            return result;
                        });
                // Progress reports are raised on the thread that started the worker, so the view
                // is updated there.
                worker.ReportProgress(0, list);
                // With the 5000 ms interval, a new list reaches the view about every 5 seconds
                // plus the wait for the response.
                Thread.Sleep(args.Interval);
            }
            while (!worker.CancellationPending);
        }

        /// <summary>
        /// The polling worker_ progress changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PollingWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress handlers run on the thread that started the worker, so the model and view
            // are updated there.
            var list = e.UserState as IList<TaskInfo>;
            this.View.Model.TaskInfoList = list;
            this.View.ModelUpdated();
        }

        /// <summary>
        /// The get task information.
        /// </summary>
        /// <param name="deviceConnection">
        /// The device Connection.
        /// </param>
        /// <returns>
        /// The list of task information.
        /// </returns>
        private IList<TaskInfo> GetTaskInfoList(IDeviceConnection deviceConnection)
        {
            var requestFormatter = new TaskInfoRequestFormatter();
            requestFormatter.CreatePacket(deviceConnection.Address);
            requestFormatter.CompletePacket();

            // The handler is attached for this one request only and removed on both the timeout
            // and the success path.
            deviceConnection.PacketReceived += this.Connection_PacketReceived;

            // The event is reset before sending so a signal from an earlier response cannot
            // satisfy this wait.
            this.receiveEvent.Reset();
            deviceConnection.Send(requestFormatter.Packet);

            // A device that gives no response within 1000 ms yields an empty list for that cycle
            // instead of an error.
            if (!this.receiveEvent.Wait(this.PacketResponseTimeout))
            {
                deviceConnection.PacketReceived -= this.Connection_PacketReceived;
                return new List<TaskInfo>();
            }

            deviceConnection.PacketReceived -= this.Connection_PacketReceived;
            return TaskInfoResponseUnpacker.GetTaskInfoList(this.receivedPacket);
        }

        /// <summary>
        /// The connection_ packet received.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Connection_PacketReceived(IDeviceConnection device, PacketReceivedEventArgs e)
        {
            // Packets from other connections raised through the same handler are ignored.
            if (device != this.connection)
            {
                // Not for us, wait for next packet...
                return;
            }

            // Only task information responses release the waiting poller; other packet types are
            // skipped.
            if (e.ReceivedPacket.Packet.Type != (byte)PacketCommandType.TaskInfoResponse)
            {
                return;
            }

            // The packet is stored before the event is set so the waiting thread reads the new
            // packet.
            this.receivedPacket = e.ReceivedPacket.Packet;
            this.receiveEvent.Set();
        }

        /// <summary>
        /// The view_ view activated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void View_ViewActivated(object sender, EventArgs e)
        {
            // Each entry shows the device name with trailing zero bytes removed, the slave address
            // when no name is set, or "Unknown Device" when there is no controller information.
            this.View.Model.Devices =
                (from x in this.deviceRepository.GetAllConnections()
                    select x.ControllerInformation == null
                               ? "Unknown Device"
                               : x.ControllerInformation.IsDeviceNameSet()
                                     ? Encoding.ASCII.GetString(x.ControllerInformation.DeviceName).Trim('\0')
                                     : x.ControllerInformation.SlaveAddress.ToString()).
                    ToList();

            this.View.ModelUpdated();
        }

        /// <summary>
        /// The view_ view deactivated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void View_ViewDeactivated(object sender, EventArgs e)
        {
            // The poller is stopped and both lists are emptied, so a hidden view does not keep
            // polling.
            this.DisablePoller();
            this.View.Model.Devices = new List<string>();
            this.View.Model.TaskInfoList = new List<TaskInfo>();
            this.View.ModelUpdated();
        }

        #region IDisposable Support

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing once the flag is set.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.receiveEvent != null)
                    {
                        this.receiveEvent.Dispose();
                    }
                }

                this.disposedValue = true;
            }
        }

        #endregion
    }
}
