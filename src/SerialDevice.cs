/*
 * Describes one serial port in the port list: its COM name, the caption shown to the user, the
 * open SerialPort once one is assigned, and byte counters. ToString returns the caption, so list
 * controls show it.
 */
using System.IO.Ports;

namespace MCPConnector
{
    public class SerialDevice
    {
        public SerialDevice()
        {
        }
        public SerialDevice(string portName, string displayName)
        {
            PortName = portName;
            DisplayName = displayName;
        }
        public SerialDevice(string portName, string displayname, SerialPort port)
        {
            PortName = portName;
            DisplayName = displayname;
            Port = port;
        }

        public string DisplayName { get; set; }
        public string PortName { get; set; }
        public SerialPort Port { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string DeviceID { get; set; }
        public bool Status { get; set; }
        public bool Selected { get; set; }
        public bool Active { get; set; }
        public int MaxBaudRate { get; set; }
        public int TransmitBytes { get; set; }
        public int ReceivedBytes { get; set; }
        /// <summary>
        /// False both before a port is assigned and after the assigned port has been closed.
        /// </summary>
        public bool Connected => Port != null && Port.IsOpen;


        public override string ToString()
        {
            return DisplayName;
        }
    }
}
