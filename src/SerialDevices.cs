using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace MCPConnector
{
    /// <summary>
    /// Wraps one serial connection to the panel at a time and lists the serial ports Windows knows
    /// about.
    /// </summary>
    public class SerialDevices
    {
        public event EventHandler OnData;
        /// <summary>
        /// Each read runs a fresh WMI query, so bind it once rather than reading it repeatedly.
        /// </summary>
        public SerialDevice[] Devices => GetSerialDevices();

        public Control UIElement { get; set; }

        /// <summary>
        /// Throws if no device is connected, because serialDevice is null until Connect succeeds.
        /// </summary>
        public void Write(string message)
        {
            serialDevice.Port.Write(message);
        }


        private SerialDevice serialDevice;

        public bool IsConnected
        {
            get { return serialDevice != null && serialDevice.Connected; }
        }

        public void Connect(SerialDevice device)
        {
            var serial = new SerialPort();
            serial.PortName = device.PortName;
            // Baud rate must match the panel firmware; nothing here negotiates it.
            serial.BaudRate = 19200;
            serial.ReadBufferSize= 128;
            serial.Open();
            serialDevice = new SerialDevice(device.PortName, device.DisplayName, serial);
            // The handler is attached after Open, so bytes arriving before this line are read by
            // the first later event.
            serialDevice.Port.DataReceived += new SerialDataReceivedEventHandler(Port_DataReceived);
        }

        /// <summary>
        /// Runs on a serial port thread, not the UI thread; subscribers must marshal any control
        /// access themselves.
        /// </summary>
        private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (OnData != null)
                OnData(serialDevice, EventArgs.Empty);
        }

        public void Disconnect()
        {
            // Throws if called while not connected.
            serialDevice.Port.Close();
            serialDevice = null;
        }

        private SerialDevice[] _serialDevices = new SerialDevice[0];

        private SerialDevice[] GetSerialDevices()
        {
            var devices = new List<SerialDevice>();
            // This class GUID selects the Ports (COM and LPT) device class.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\"");
            ManagementObjectCollection collection = searcher.Get();

            foreach (ManagementObject obj in collection)
            {
                // Captions end in "(COMn)"; the port name is taken from between the last "(COM"
                // and the last ")".
                var displayName = obj["Caption"].ToString() ?? string.Empty;
                var startIndex = displayName.LastIndexOf("(COM");
                var endIndex = displayName.LastIndexOf(")");
                // A caption lacking "(COM" gives startIndex -1 and takes the text before the last
                // ")", or throws when there is no ")".
                var portName = displayName.Substring(startIndex + 1, endIndex - startIndex - 1);
                if (portName != string.Empty)
                {
                    devices.Add(new SerialDevice(portName, displayName));
                }
            }
            return _serialDevices = devices.ToArray();
        }
    }
}
