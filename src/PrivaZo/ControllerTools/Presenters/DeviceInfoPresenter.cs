/*
 * On load, gives the device info view an empty DeviceInfoModel if it has no model yet, keeping any
 * model already set, then asks the view to render it.
 */
using System;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Views;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Presenters
{
	public class DeviceInfoPresenter : Presenter<IDeviceInfoView>
	{
		public DeviceInfoPresenter(IDeviceInfoView view)
			:base(view)
		{
			View.Load += this.ViewOnLoad;
		}

		private void ViewOnLoad(object sender, EventArgs eventArgs)
		{
			if (View.Model == null)
			{
				View.Model = new DeviceInfoModel();
			}
			View.RenderModel();
		}
	}
}
