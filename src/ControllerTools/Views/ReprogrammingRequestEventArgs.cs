/*
 * Event data naming the device connection a reprogramming request targets; the constructor sets
 * it, and it stays publicly settable afterward.
 */
namespace ControllerTools.Views
{
	using ControllerTools.Models;
	using System;

	public class ReprogrammingRequestEventArgs : EventArgs
	{
		public DeviceConnectionDisplayWrapper RequestedTarget { get; set; }

		public ReprogrammingRequestEventArgs(DeviceConnectionDisplayWrapper target)
		{
			RequestedTarget = target;
		}
	}
}
