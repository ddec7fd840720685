namespace PrivaZo.ControllerTools.Communication
{
    using System;
    using System.Collections.Generic;
    using PrivaZo.ControllerTools.Common.Device; 

    /// <summary>
    /// Recieve device notifications in here
    /// </summary>
    /// <param name="device">The device communication layer</param>
    /// <param name="e">Event handler</param>
    public delegate void PacketReceivedEventHandler(IDeviceConnection device, PacketReceivedEventArgs e);

    /// <summary>
    /// Recieve device debug messages here
    /// </summary>
    /// <param name="device">The device communication layer</param>
    /// <param name="e">Event handler</param>
    public delegate void DebugMessageReceivedEventHandler(IDeviceConnection device, DebugMessageReceivedEventArgs e);

    /// <summary>
    /// HW-2 will route packets addressed to something else so receive those here
    /// </summary>
    /// <param name="parentDevice">The device communication layer</param>
    /// <param name="e">Event handler</param>
    public delegate void SlaveDiscoveredEventHandler(IDeviceConnection parentDevice, SlaveDiscoveredEventArgs e);

    /// <summary>
    /// Where the controller's time of day is received
    /// </summary>
    /// <param name="sender">The device communication layer</param>
    /// <param name="args">Event handler</param>
    public delegate void ControllerDateTimeEventHandler(object sender, ControllerDateTimeEventArgs args);

    /// <summary>
    /// A means to describe the lower level communication for the device
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// FTDI over USB Device
        /// </summary>
        Ftdi = 0,

        /// <summary>
        /// J1939 --- Not currently supported
        /// </summary>
        J1939,

        /// <summary>
        /// TCP, i.e IoT, i.e. ESP Device --- Not currently supported
        /// </summary>
        Tcp,

        /// <summary>
        /// PELSALIX-B1 --- Bluetooth --- Not currently supported
        /// </summary>
        Bluetooth
    }

    /// <summary>
    /// The most basic object that describes a way to send and receive a single packet
    /// The calling object should create an instance of the object and set the properties as appropriate - and only make those calls that are supported by the lower transport layer
    /// </summary>
    public interface IDeviceConnection : IDisposable
    {
        /// <summary>
        /// Occurs when a non debug packet has been received - the recipient of the packet must determine it's requirement to hanlde the packet
        /// </summary>
        event PacketReceivedEventHandler PacketReceived;

        /// <summary>
        /// Occurs when a debug packet has been received - the recipient must handle or discard the message
        /// </summary>
        event DebugMessageReceivedEventHandler DebugMessageReceived;

        /// <summary>
        /// Gets or sets Time of the last message received
        /// </summary>
        DateTime LastReceived { get; set; }

        /// <summary>
        /// Gets or sets controller information
        /// </summary>
        PelsalixController ControllerInformation { get; set; }

        /// <summary>
        /// Gets the address of the slave device, if slave connections.
        /// </summary>
        byte Address { get; }

        /// <summary>
        /// Closes connection with the device
        /// </summary>
        void Close();

        /// <summary>
        /// Sends raw data over the serial link, not for packets
        /// </summary>
        /// <param name="data">The data to send</param>
        /// <returns>True, false indicating send success or failure</returns>
        bool Send(byte[] data);

        /// <summary>
        /// Send a non raw packet over the serial link
        /// </summary>
        /// <param name="data">The packet to send</param>
        /// <returns>True, false indicating send success or failure</returns>
        bool Send(Packet data);

        /// <summary>
        /// Reads raw data over the serial link, not for packets
        /// </summary>
        /// <param name="data">The data to receive</param>
        /// <returns>True, false indicating receive success or failure</returns>
        bool Read(byte[] data);

        /// <summary>
        /// Opens an encapsulated serial port and does whatever a subsequent class may need to operate in out data path (filter registration)
        /// </summary>
        void StartReceiver();

        /// <summary>
        /// A background worker - runs and captures data into the receive buffer and handles packet level receives (performs routing, etc)
        /// </summary>
        /// <param name="args">A single unique identifier for the device to be opened - usually a serial number</param>
        /// <returns>A value indicating success or failure</returns>
        bool Open(params object[] args);

        /// <summary>
        /// Some command send the controller into a mode where the bootloader returns to ensure the Usb is reliable --- the JSPY will send a signal where the communication will be quiet for 120 seconds --- the processor will reset on the next 1mSec so there will not be a response
        /// </summary>
        void LockBus();

        /// <summary>
        /// Registers an inclusion filter for packet redirection
        /// </summary>
        /// <param name="filter">The inclusion filter to add to the list of inclusion routes</param>
        /// <param name="receiver">The target receiving device</param>
        void RegisterFilter(IPacketFilter filter, IDeviceConnection receiver);

        /// <summary>
        /// Unregisters an inclusion filter for packet redirection
        /// </summary>
        /// <param name="filter">The inclusion filter to remove from this master</param>
        void UnregisterFilter(IPacketFilter filter);

        /// <summary>
        /// Processes a received packet - handles special packets such as debug events. If it's a debug message, the debug message event is triggered will passing to the redirect receiver (JSPY)
        /// </summary>
        /// <param name="packet">The packet that was received</param>
        void ReceivePacket(ReceivedPacket packet);

        /// <summary>
        /// Gets a value indicating whether this connection supports creation of a com port
        /// </summary>
        bool SupportsTerminal { get; }

        /// <summary>
        /// Gets a value indicating the serial port that is open
        /// </summary>
        string SerialPort { get; }
}

    /// <summary>
    /// A filter that can be used to test if a packet is designated for another device (ex slave)
    /// </summary>
    public interface IPacketFilter
    {
        /// <summary>
        /// Returns true or false based on whether a pacvket should be redorected to this filter's receiver
        /// </summary>
        /// <param name="packet">The packet to test for</param>
        /// <returns>True, false, indicating that this packet should be redirected to the device that owns this filter</returns>
        bool Apply(Packet packet);
    }
    
    /// <summary>
    /// Implementation on the connection manager interface
    /// </summary>
    public interface IDeviceConnectionManager
    {
        /// <summary>
        /// Gets the connection factory's enumerator
        /// </summary>
        IDeviceEnumeratorService Enumerator { get; }

        /// <summary>
        /// Opens an existing connection based on the connection parameters provided (must have a device serial number in it to link it) - opens and system registers the new connection
        /// </summary>
        /// <param name="parameters">The connection parameters with a valid details object --- i.e. must set the right properies in the connection parameters class</param>
        /// <returns>An IDevicesConnection object or null if open fails</returns>
        IDeviceConnection Connect(ConnectionParameters parameters);

        /// <summary>
        /// Starts enumeration (if supported) and triggers an enumeration completion event on success - this can start and stop the bus, do not rely on send and receive once start is called (if supported)
        /// </summary>
        /// <param name="parameters">Connection manager initialization parameters</param>
        void Start(ConnectionManagerInitParameters parameters);

        /// <summary>
        /// Called when done enumeration. Should not be called while in any editor or operational editor.
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// Describes the enumeration process and packages up a list of supported devices for connection
    /// </summary>
    public interface IDeviceEnumeratorService
    {
        /// <summary>
        /// Writes to iDevice to request its hardware and software specifications.
        /// </summary>
        /// <returns>List of connected devices</returns>
        IList<IDeviceConnection> GetConnectedDevices();

        /// <summary>
        /// Triggers after a timeout between each device discovered - any further devices will timeout without being enumerated
        /// </summary>
        event EnumerationCompleted EnumerationCompleted;

        /// <summary>
        /// Gets the current list of devices 
        /// </summary>
        IList<IDeviceConnection> DiscoveredDevices { get; }

        /// <summary>
        /// Gets or sets a timeout value between successful conenctions
        /// </summary>
        int ConnectionTimeout { get; set; }

        /// <summary>
        /// Stars the enumerator -  this triggers the enumerator to start because asynchronous reception of something isn't reliable but checking an existing connection is --- abscent connect packets we can trigger a connective process and look for an update
        /// </summary>
        /// <returns>A completion handler that must be filled out for recieving a response</returns>
        bool StartEnumeration();

        /// <summary>
        /// Stars the enumerator and sets a timeout for the enumerator operation
        /// </summary>
        /// <param name="timeout">The timeout</param>
        /// <returns>A completion handler that must be filled out for recieving a response</returns>
        bool StartEnumeration(int timeout);

        /// <summary>
        /// Binds an existing connection to a bus - removes the connection if it is already on the bus and adds the one that is bound
        /// </summary>
        /// <param name="connection">The connection to bind</param>
        /// <remarks>The idea here is to allow someone to use an existing connection instead of enumerating to a new one</remarks>
        void BindToConnection(IDeviceConnection connection);        
    }

    /// <summary>
    /// Describes the means to capture device connection information during the enumeration process
    /// </summary>
    /// <param name="enumerator">The enumeration class</param>
    /// <param name="discoveredDevices">The devices that were discovered during enumeration</param>
    public delegate void EnumerationCompleted(IDeviceEnumeratorService enumerator, IList<IDeviceConnection> discoveredDevices);
}
