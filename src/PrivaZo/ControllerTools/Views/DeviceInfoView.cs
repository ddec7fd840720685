/*
 * A small form that lists facts about a controller connection, one line of text each, tied to
 * DeviceInfoPresenter and DeviceInfoModel through PresenterBinding. RenderModel binds a
 * BindingList of strings to the list box and then appends lines to it, so each addition shows up
 * in the list. It writes the connection type, address and last-received time. Platform and
 * hardware details follow only when the controller reports them. Helper methods format the address
 * in hex, map platform values to display names and expand the accessory bit flags into one line
 * per set flag.
 */
#region Using Directives

using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using System;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Communication;
using System.ComponentModel;
using WinFormsMvp;
using WinFormsMvp.Forms;

#endregion // Using Directives

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Event data that carries the device wrapper a request refers to.
    /// </summary>
    internal class DeviceInfoRequestedEventArgs : EventArgs
    {
        public DeviceConnectionDisplayWrapper Device { get; set; }
    }

    [PresenterBinding(typeof(DeviceInfoPresenter))]
    public partial class DeviceInfoView : DeviceInfoViewSlice, IDeviceInfoView
    {
        #region Fields

        /// <summary>
        /// A BindingList raises change notifications, so lines added after binding appear in the
        /// list box without rebinding.
        /// </summary>
        private BindingList<string> _elements;

        #endregion // Fields

        #region Constructors

        public DeviceInfoView()
        {
            InitializeComponent();
            // Created empty here; it is bound to the list box only when RenderModel runs.
            _elements = new BindingList<string>();
        }

        #endregion // Constructors

        #region Implementation

        public void RenderModel()
        {
            // With no model, nothing is bound and the list box stays empty.
            if (Model == null)
                return;

            informationListBox.DataSource = _elements;

            // A model without a connection yields the single line "Not available" and nothing
            // else.
            if (Model.Connection == null)
            {
                _elements.Add("Not available");

                return;
            }

            // GetType().Name gives the runtime class name, for example "J1939Connection" for that
            // type.
            _elements.Add(String.Format("Connection type: {0}", Model.Connection.GetType().Name));

            // A J1939 connection supplies its address through DestinationAddress; every other
            // connection uses ControllerInformation.SlaveAddress.
            if (Model.Connection is J1939Connection)
            {
                AddAddress(((J1939Connection) Model.Connection).DestinationAddress);
            }
            else
            {
                AddAddress(Model.Connection.ControllerInformation.SlaveAddress);
            }

            // ToLongTimeString shows only the time of day in the current culture's format, not the
            // date.
            _elements.Add(String.Format("Last packet received: {0}",  Model.Connection.LastReceived.ToLongTimeString()));

            if (Model.Connection.ControllerInformation.PlatformId.HasValue)
            {
                // Enum.IsDefined checks that the raw value matches a named HardwarePlatform
                // member; otherwise the line shows "Unknown" with the raw number.
                if (Enum.IsDefined(typeof(HardwarePlatform),Model.Connection.ControllerInformation.PlatformId.Value))
                    _elements.Add(String.Format("Platform: {0} ({1})",FormatPlatform((HardwarePlatform)Model.Connection.ControllerInformation.PlatformId.Value),
                                  Model.Connection.ControllerInformation.PlatformId.Value));
                else
                    _elements.Add(String.Format("Platform: Unknown ({0})", Model.Connection.ControllerInformation.PlatformId));
            }

            // Hardware revision and accessories are shown only together. HardwareRevision.Value is
            // read only after this availability check.
            if (Model.Connection.ControllerInformation.IsHardwareRevisionAvailable())
            {
                _elements.Add(String.Format("Hardware Revision: {0}", Model.Connection.ControllerInformation.HardwareRevision.Value));

                AccessoryFlags accessoryFlags = Model.Connection.ControllerInformation.AccessoryFlags;

                AddAccessoryFlags(accessoryFlags);
            }
        }

        #endregion // Implementation

        #region Internal Methods

        private void AddAddress(Byte address)
        {
            // The x2 format gives lower-case hex padded to two digits; address 10 becomes
            // "Address: 0x0a".
            _elements.Add(String.Format("Address: 0x{0:x2}", address));
        }

        private String FormatPlatform(HardwarePlatform platform)
        {
            // Members not named in a case, and any undefined value, fall through to "Unknown".
            switch (platform)
            {
                case HardwarePlatform.FalconController:
                    return "Falcon Controller";

                case HardwarePlatform.OrioleController:
                    return "Oriole Controller";

                case HardwarePlatform.MerlinLoadCellModule:
                    return "Merlin Load Cell Interface Module";

                case HardwarePlatform.TestJig:
                    return "PELSALIX Test Jig";

                case HardwarePlatform.MuxBoard:
                    return "PELSALIX ATE Mux Board";

                case HardwarePlatform.Undefined:
                    return "Undefined";

                default:
                    return "Unknown";
            }
        }

        private void AddAccessoryFlags(AccessoryFlags accessories)
        {
            // An empty flag set gives one "Accessories: None" line; otherwise each tested flag
            // adds its own line.
            if (accessories == AccessoryFlags.None)
            {
                _elements.Add("Accessories: None");

                return;
            }

            // Lines follow the fixed order of these checks, not the bit order of the input. A
            // value with Bluetooth and User1 set gives exactly two lines, and bits that match no
            // tested flag add nothing.
            if ((accessories & AccessoryFlags.PowerLineCommunication) != 0)
                _elements.Add("Accessory: Power Line Communication");

            if ((accessories & AccessoryFlags.Bluetooth) != 0)
                _elements.Add("Accessory: Bluetooth");

            if ((accessories & AccessoryFlags.Wifi) != 0)
                _elements.Add("Accesorry: WiFi");

            if ((accessories & AccessoryFlags.Reserved4) != 0)
                _elements.Add("Accessory: Reserved4");

            if ((accessories & AccessoryFlags.Reserved5) != 0)
                _elements.Add("Accessory: Reserved5");

            if ((accessories & AccessoryFlags.Reserved6) != 0)
                _elements.Add("Accessory: Reserved6");

            if ((accessories & AccessoryFlags.Reserved7) != 0)
                _elements.Add("Accessory: Reserved7");

            if ((accessories & AccessoryFlags.Reserved8) != 0)
                _elements.Add("Accessory: Reserved8");

            if ((accessories & AccessoryFlags.Reserved9) != 0)
                _elements.Add("Accessory: Reserved9");

            if ((accessories & AccessoryFlags.Reserved10) != 0)
                _elements.Add("Accessory: Reserved10");

            if ((accessories & AccessoryFlags.Reserved11) != 0)
                _elements.Add("Accessory: Reserved11");

            if ((accessories & AccessoryFlags.Reserved12) != 0)
                _elements.Add("Accessory: Reserved12");

            if ((accessories & AccessoryFlags.Reserved13) != 0)
                _elements.Add("Accessory: Reserved13");

            if ((accessories & AccessoryFlags.Reserved14) != 0)
                _elements.Add("Accessory: Reserved14");

            if ((accessories & AccessoryFlags.Reserved15) != 0)
                _elements.Add("Accessory: Reserved15");

            if ((accessories & AccessoryFlags.Reserved16) != 0)
                _elements.Add("Accessory: Reserved16");

            if ((accessories & AccessoryFlags.User1) != 0)
                _elements.Add("Accessory: User1");

            if ((accessories & AccessoryFlags.User2) != 0)
                _elements.Add("Accessory: User2");

            if ((accessories & AccessoryFlags.User3) != 0)
                _elements.Add("Accessory: User3");

            if ((accessories & AccessoryFlags.User4) != 0)
                _elements.Add("Accessory: User4");

            if ((accessories & AccessoryFlags.User5) != 0)
                _elements.Add("Accessory: User5");

            if ((accessories & AccessoryFlags.User6) != 0)
                _elements.Add("Accessory: User6");

            if ((accessories & AccessoryFlags.User7) != 0)
                _elements.Add("Accessory: User7");

            if ((accessories & AccessoryFlags.User8) != 0)
                _elements.Add("Accessory: User8");
        }

        #endregion // Internal Methods
    }

    /// <summary>
    /// Supplies the model type argument so DeviceInfoView derives from a non-generic form class.
    /// </summary>
    public class DeviceInfoViewSlice : MvpForm<DeviceInfoModel>
    {
    }
}
