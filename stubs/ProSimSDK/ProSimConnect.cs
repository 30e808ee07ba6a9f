// Stand-in for the flight simulator's .NET SDK: only the members MCPConnector calls. It talks to the
// simulator stand-in (stubs/ProSimStandIn) over TCP with lines of '|'-separated fields:
//   to the simulator:   LIST, SUB|name, SET|name|value
//   from the simulator: DESC|name|description|type|unit|canRead|canWrite ... END, VAL|name|type|value
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ProSimSDK
{
    public class ProSimConnect : IDisposable
    {
        /// <summary>
        /// The simulator stand-in listens on this port.
        /// </summary>
        public const int Port = 8082;

        public event Action onConnect;
        public event Action onDisconnect;

        private readonly object sync = new object();
        private readonly object listing = new object();
        private TcpClient client;
        private StreamWriter writer;
        private readonly Dictionary<string, List<DataRef>> subscriptions = new Dictionary<string, List<DataRef>>();
        private List<DataRefDescription> descriptions = new List<DataRefDescription>();
        private readonly ManualResetEvent descriptionsDone = new ManualResetEvent(false);

        public bool isConnected
        {
            get { return client != null; }
        }

        /// <summary>
        /// Returns once the link is up; throws when nothing answers on the host.
        /// </summary>
        public void Connect(string host, bool synchronous)
        {
            var link = new TcpClient(host, Port);
            var stream = link.GetStream();
            lock (sync)
            {
                client = link;
                writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            }
            new Thread(() => Read(link, new StreamReader(stream))) { IsBackground = true }.Start();
            onConnect?.Invoke();
        }

        public List<DataRefDescription> getDataRefDescriptions()
        {
            lock (listing)
            {
                descriptions = new List<DataRefDescription>();
                descriptionsDone.Reset();
                if (!Send("LIST"))
                    throw new InvalidOperationException("Not connected to the simulator");
                descriptionsDone.WaitOne();
                return descriptions;
            }
        }

        public void Dispose()
        {
            Drop(client);
        }

        internal void Subscribe(DataRef dataRef)
        {
            lock (subscriptions)
            {
                if (!subscriptions.ContainsKey(dataRef.name))
                    subscriptions[dataRef.name] = new List<DataRef>();
                subscriptions[dataRef.name].Add(dataRef);
            }
            Send("SUB|" + dataRef.name);
        }

        internal bool Send(string line)
        {
            lock (sync)
            {
                if (client == null)
                    return false;
                try
                {
                    writer.WriteLine(line);
                }
                catch (IOException)
                {
                    // The reading thread sees the broken link and drops it.
                }
                return true;
            }
        }

        private void Read(TcpClient link, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split('|');
                    if (fields[0] == "DESC")
                    {
                        descriptions.Add(new DataRefDescription
                        {
                            Name = fields[1],
                            Description = fields[2],
                            DataType = fields[3],
                            DataUnit = fields[4],
                            CanRead = bool.Parse(fields[5]),
                            CanWrite = bool.Parse(fields[6])
                        });
                    }
                    else if (fields[0] == "END")
                    {
                        descriptionsDone.Set();
                    }
                    else if (fields[0] == "VAL")
                    {
                        DataRef[] dataRefs;
                        lock (subscriptions)
                        {
                            if (!subscriptions.ContainsKey(fields[1]))
                                continue;
                            dataRefs = subscriptions[fields[1]].ToArray();
                        }
                        foreach (var dataRef in dataRefs)
                            dataRef.Update(fields[2], fields[3]);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            Drop(link);
        }

        /// <summary>
        /// Closes the link once, whoever notices first, and raises onDisconnect.
        /// </summary>
        private void Drop(TcpClient link)
        {
            lock (sync)
            {
                if (link == null || link != client)
                    return;
                client = null;
            }
            link.Close();
            lock (subscriptions)
                subscriptions.Clear();
            descriptionsDone.Set();
            onDisconnect?.Invoke();
        }
    }
}
