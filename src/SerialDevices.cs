/*
 * Queries WMI for Plug and Play entities of one device class and turns each one whose caption
 * contains a COM port name into a SerialDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace MCPConnector
{
    public partial class SerialDevices
    {
        /// <summary>
        /// Every read runs a fresh WMI query and also overwrites the _serialDevices cache.
        /// </summary>
        public SerialDevice[] Devices => GetSerialDevices();

        private SerialDevice[] _serialDevices = new SerialDevice[0];

        private SerialDevice[] GetSerialDevices()
        {
            var devices = new List<SerialDevice>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\"");
            ManagementObjectCollection collection = searcher.Get();

            foreach (ManagementObject obj in collection)
            {
                var displayName = obj["Caption"].ToString() ?? string.Empty;
                // For a caption such as USB Serial Device (COM3), startIndex points at the opening
                // parenthesis and endIndex at the last closing one, so the substring between them
                // is COM3.
                var startIndex = displayName.LastIndexOf("(COM");
                var endIndex = displayName.LastIndexOf(")");
                // A caption lacking "(COM", such as an LPT port's, gives an empty name and is skipped.
                var portName = startIndex < 0 ? string.Empty : displayName.Substring(startIndex + 1, endIndex - startIndex - 1);
                if (portName != string.Empty)
                {
                    devices.Add(new SerialDevice(portName, displayName));
                }
            }
            return _serialDevices = devices.ToArray();
        }
    }
}
