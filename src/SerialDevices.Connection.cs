/*
 * Tracks the machine's serial ports and manages one active connection to one of them. The device
 * list comes from a WMI query, or from the plain port names if that query fails. It is rebuilt and
 * pushed into the assigned drop-down on every WMI device-change event, with the work posted to the
 * UI thread. Connect opens a port and makes it the active connection that Disconnect, Write,
 * IsConnected and the OnData event all use.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;
using System.Threading;
using System.Windows.Forms;

namespace MCPConnector
{
    public partial class SerialDevices
    {
        /// <summary>
        /// These fields are static, so every instance shares one list, one drop-down and one active
        /// connection; each constructor call replaces the list and clears the connection.
        /// </summary>
        private static List<SerialDevice> _devices;
        private static ComboBox _uiElement;
        private static SerialDevice _activeConnection;
        /// <summary>
        /// The UI thread's context, where device changes are handled once its message loop runs.
        /// </summary>
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;

		public SerialDevices()
        {
            _devices = new List<SerialDevice>();
            _activeConnection = null;

            updateDeviceList();

            // Fires for every device arrival or removal on the machine, not only serial ones, and
            // each event leads to Watcher_EventArrived.
            ManagementEventWatcher eventWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent"));
            eventWatcher.EventArrived += new EventArrivedEventHandler(Watcher_EventArrived);
            eventWatcher.Start();
        }

        /// <summary>
        /// Runs on a WMI thread, and has the UI thread rebuild both the list and the drop-down on
        /// every device change.
        /// </summary>
        private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            _uiContext.Post(delegate
            {
                updateDeviceList();
                updateUIElement();
            }, null);
        }

        private void updateDeviceList()
        {
            _devices.Clear();

            try
            {
                // Lists the plug-and-play entities of one fixed device class. A failure here, or
                // in reading any property below, jumps to the catch block, which rebuilds the list
                // from scratch.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity  WHERE ClassGuid = '{4d36e978-e325-11ce-bfc1-08002be10318}'");
                foreach (ManagementObject port in searcher.Get())
                {
                    SerialDevice device = new SerialDevice();

                    device.Description = port["Description"].ToString();
                    device.PortName = port["DeviceID"].ToString();
                    device.Name = port["Name"].ToString();
                    device.DeviceID = port["PNPDeviceID"].ToString();
                    // DisplayName starts as the WMI device ID and is replaced below whenever a
                    // description exists.
                    device.DisplayName = device.PortName;

                    device.Status = port["Status"].ToString() == "OK";
                    device.Selected = false;
                    device.Active = false;
                    
                    if (device.Description != "")
                    {
                        // For example, a caption "USB Serial Device (COM3)" splits into "USB
                        // Serial Device " and "COM3)", which gives DisplayName "(COM3) - USB
                        // Serial Device " and PortName "COM3".
                        string[] nameSplit = port["Caption"].ToString().Split('(');
                        device.DisplayName = "(" + nameSplit[1] + " - " + nameSplit[0];
                        device.PortName = nameSplit[1].Replace(")", "");
                    }

                    _devices.Add(device);
                }
            }
            catch (Exception)
            {
                // Drops entries added before the failure, so the list holds only the fallback
                // ports; these carry no WMI details and are marked as working.
                _devices.Clear();
                foreach (string s in SerialPort.GetPortNames())
                {
                    SerialDevice device = new SerialDevice
                    { 
                        Description = "", 
                        PortName = s, 
                        MaxBaudRate = 0,
                        Name = "",
                        DeviceID = "",
                        Status = true,
                        Active = false,
                        Selected = false,
                        DisplayName = s
                    };

                    _devices.Add(device);
                }
            }

		}

        private void updateUIElement()
        {
            _uiElement.Items.Clear();

            foreach (SerialDevice s in _devices)
            {
                _uiElement.Items.Add(s);
            }

            // Selects the first device so the drop-down shows a choice whenever any device exists.
            if (_uiElement.Items.Count >= 1)
            {
                _uiElement.SelectedIndex = 0;
            }

        }

		public List<SerialDevice> List
        {
            get
            {
                return _devices;  
            }
        }

		public ComboBox UIElement
		{
			set
			{
				// Setting the drop-down fills it at once from the current list; later device
				// changes refill the same control.
				_uiElement = value;
				updateUIElement();
			}
		}

		/// <summary>
		/// Raised on the serial port's event thread, not the UI thread.
		/// </summary>
		public event EventHandler OnData;

		public void Connect(SerialDevice device)
		{
			// The settings are fixed at 115200 baud, 8 data bits, no parity and one stop bit. The
			// handler is attached before opening, and both buffers are emptied right after.
			device.Port = new SerialPort(device.PortName, 115200, Parity.None, 8, StopBits.One);
			device.Port.DataReceived += Port_DataReceived;
			device.Port.Open();
			device.Port.DiscardInBuffer();
			device.Port.DiscardOutBuffer();

			// Only one connection is tracked, and a later Connect replaces this reference.
			_activeConnection = device;
		}

		public void Disconnect()
        {

			// Needs a prior Connect; after this, IsConnected reports false and Write does nothing.
			_activeConnection.Port.Close();
            _activeConnection = null;
            
        }

		private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			if (OnData != null)
			{
				// Passes the active SerialDevice, not the port, as the sender.
				OnData(_activeConnection, e);             
			}
		}

        public bool IsConnected
        {
            get
            {
                // False before any Connect, and also when the active device's port has been
                // closed.
                return (_activeConnection != null && _activeConnection.Port.IsOpen);
            }
        }

        public void Write(string input)
        {
            if (IsConnected)
            {
                // Counts characters as the string holds them, and only for writes made while
                // connected; input dropped while disconnected is not counted.
                _activeConnection.TransmitBytes += input.Length;
                _activeConnection.Port.Write(input);
            }
        }

	}
}
