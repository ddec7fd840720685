namespace ControllerTools.Presenters
{
    using System;

    using ControllerTools.Models;
    using ControllerTools.Views;

    using global::WinFormsMvp;

    /// <summary>
    /// The device information presenter.
    /// </summary>
    public class DeviceInfoPresenter : Presenter<IDeviceInfoView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoPresenter"/> class.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public DeviceInfoPresenter(IDeviceInfoView view)
            : base(view)
        {
            this.View.Load += this.ViewOnLoad;
        }

        /// <summary>
        /// The on load.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            // A model already set on the view is kept, so only a view without one gets a fresh
            // empty model.
            if (this.View.Model == null)
            {
                this.View.Model = new DeviceInfoModel();
            }

            // Rendering runs on every load, whether or not the model was just created.
            this.View.RenderModel();
        }
    }
}
