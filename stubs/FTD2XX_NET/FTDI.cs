// Stand-in for FTD2XX_NET, the wrapper of the FTDI D2XX USB driver, which can't be had here.
// There is no USB adapter on this machine: the serial byte stream is carried over a TCP
// connection to the controller stand-in on this machine (FTDI_STANDIN_ADDRESS, "host:port",
// 127.0.0.1:2000 by default). One device is listed while the stand-in answers, none otherwise.
using System;
using System.Net;
using System.Net.Sockets;

namespace FTD2XX_NET
{
    public class FTDI : IDisposable
    {
        public enum FT_STATUS
        {
            FT_OK,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR,
        }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
        }

        private TcpClient _client;
        private string _serialNumber;

        public bool IsOpen
        {
            get { return _client != null; }
        }

        private static IPEndPoint Endpoint()
        {
            var setting = Environment.GetEnvironmentVariable("FTDI_STANDIN_ADDRESS") ?? "127.0.0.1:2000";
            var parts = setting.Split(':');
            return new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
        }

        /// <summary>
        /// The serial number the adapter behind an endpoint reports: taken from its port.
        /// </summary>
        private static string SerialNumberOf(IPEndPoint endpoint)
        {
            return "LB" + endpoint.Port.ToString("D6");
        }

        private static bool Answers(IPEndPoint endpoint)
        {
            try
            {
                using (var probe = new TcpClient())
                {
                    // A blocking connect: on this machine's loopback it answers or is refused at
                    // once, with no wait on a pool thread that a busy process may not have free.
                    probe.Connect(endpoint);
                    return probe.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public FT_STATUS GetNumberOfDevices(ref uint devicecount)
        {
            devicecount = Answers(Endpoint()) ? 1u : 0u;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            var endpoint = Endpoint();
            if (devicelist.Length == 0 || !Answers(endpoint))
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }

            devicelist[0] = new FT_DEVICE_INFO_NODE { SerialNumber = SerialNumberOf(endpoint) };
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            var endpoint = Endpoint();
            if (serialnumber != SerialNumberOf(endpoint))
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }

            try
            {
                _client = new TcpClient();
                _client.Connect(endpoint);
                _serialNumber = serialnumber;
                return FT_STATUS.FT_OK;
            }
            catch (SocketException)
            {
                _client = null;
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
        }

        public FT_STATUS GetSerialNumber(out string serialnumber)
        {
            serialnumber = IsOpen ? _serialNumber : string.Empty;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS SetBaudRate(uint baudrate)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS SetDataCharacteristics(byte databits, byte stopbits, byte parity)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Write(byte[] datatowrite, int numbytestowrite, ref uint numbyteswritten)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }

            try
            {
                _client.GetStream().Write(datatowrite, 0, numbytestowrite);
                numbyteswritten = (uint)numbytestowrite;
                return FT_STATUS.FT_OK;
            }
            catch (Exception)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
        }

        /// <summary>
        /// The bytes waiting to be read; an adapter whose far end has gone reports an I/O error.
        /// </summary>
        public FT_STATUS GetRxBytesAvailable(ref uint rxqueue)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }

            try
            {
                var socket = _client.Client;
                if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
                {
                    return FT_STATUS.FT_IO_ERROR;
                }

                rxqueue = (uint)socket.Available;
                return FT_STATUS.FT_OK;
            }
            catch (Exception)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
        }

        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }

            try
            {
                numBytesRead = 0;
                var stream = _client.GetStream();
                while (numBytesRead < numBytesToRead)
                {
                    var read = stream.Read(dataBuffer, (int)numBytesRead, (int)(numBytesToRead - numBytesRead));
                    if (read == 0)
                    {
                        return FT_STATUS.FT_IO_ERROR;
                    }

                    numBytesRead += (uint)read;
                }

                return FT_STATUS.FT_OK;
            }
            catch (Exception)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
        }

        /// <summary>
        /// The name of the virtual serial port, made from the adapter's serial number.
        /// </summary>
        public FT_STATUS GetCOMPort(out string comPortName)
        {
            comPortName = IsOpen ? "tty" + _serialNumber : string.Empty;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Close()
        {
            if (_client != null)
            {
                _client.Close();
                _client = null;
            }

            return FT_STATUS.FT_OK;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
