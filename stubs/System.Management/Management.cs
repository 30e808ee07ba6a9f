// Stand-in for Windows' WMI (System.Management): only the members SerialDevices calls. Every query
// answers with this machine's serial ports as SerialPort.GetPortNames sees them, and every watcher
// reports a change of that list, checked ten times a second.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            // A missing property throws KeyNotFoundException here, unlike System.Management, which
            // throws ManagementException.
            get { return properties[propertyName]; }
            internal set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        /// <summary>
        /// The scope and query are ignored, so Get lists serial ports whatever is asked, unlike
        /// System.Management, which runs the given query.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            var collection = new ManagementObjectCollection();
            foreach (var portName in SerialPort.GetPortNames())
            {
                var port = new ManagementObject();
                port["Caption"] = "Serial port (" + portName + ")";
                port["Name"] = port["Caption"];
                port["Description"] = "Serial port";
                port["DeviceID"] = portName;
                port["PNPDeviceID"] = portName;
                port["Status"] = "OK";
                collection.Add(port);
            }
            return collection;
        }
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
        {
        }
    }

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
        // One poller serves every started watcher, raising their events one after another.
        private static readonly List<ManagementEventWatcher> started = new List<ManagementEventWatcher>();
        private static Thread poller;

        public event EventArrivedEventHandler EventArrived;

        public ManagementEventWatcher(WqlEventQuery query)
        {
        }

        /// <summary>
        /// The query is ignored here: any change in the sorted port list raises EventArrived, and
        /// the args carry no NewEvent, unlike System.Management's watchers.
        /// </summary>
        public void Start()
        {
            lock (started)
            {
                started.Add(this);
                if (poller == null)
                {
                    poller = new Thread(Poll) { IsBackground = true };
                    poller.Start();
                }
            }
        }

        private static string PortList()
        {
            var names = SerialPort.GetPortNames();
            Array.Sort(names);
            return string.Join("\n", names);
        }

        private static void Poll()
        {
            var last = PortList();
            while (true)
            {
                Thread.Sleep(100);
                var now = PortList();
                if (now == last)
                    continue;
                last = now;
                ManagementEventWatcher[] watchers;
                lock (started)
                    watchers = started.ToArray();
                foreach (var watcher in watchers)
                    watcher.EventArrived?.Invoke(watcher, new EventArrivedEventArgs());
            }
        }
    }
}
