// Stand-in for the flight simulator: it serves the data refs in datarefs.txt (one a line:
// name|description|type|unit|canRead|canWrite|value) to the SDK stand-in on localhost. A value that
// a client writes is stored, printed and sent to every subscriber of that name; a line typed here
// as "<name> <value>" sets a value the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ProSimStandIn
{
    static class Program
    {
        private static readonly object sync = new object();
        private static readonly List<string[]> dataRefs = new List<string[]>();
        private static readonly Dictionary<string, string[]> byName = new Dictionary<string, string[]>();
        private static readonly Dictionary<string, List<StreamWriter>> subscribers = new Dictionary<string, List<StreamWriter>>();

        static void Main()
        {
            foreach (var line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datarefs.txt")))
            {
                var fields = line.Split('|');
                dataRefs.Add(fields);
                byName[fields[0]] = fields;
                subscribers[fields[0]] = new List<StreamWriter>();
            }
            var listener = new TcpListener(IPAddress.Loopback, ProSimSDK.ProSimConnect.Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            Console.WriteLine("Simulator stand-in on localhost:" + ProSimSDK.ProSimConnect.Port + " with " + dataRefs.Count + " data refs; type <name> <value> to set one.");

            string input;
            while ((input = Console.ReadLine()) != null)
            {
                var parts = input.Trim().Split(new[] { ' ' }, 2);
                if (parts.Length == 2)
                    Set(parts[0], parts[1].Trim());
            }
        }

        private static void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(stream);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split(new[] { '|' }, 3);
                    lock (sync)
                    {
                        if (fields[0] == "LIST")
                        {
                            foreach (var dataRef in dataRefs)
                                Send(writer, "DESC|" + string.Join("|", dataRef, 0, 6));
                            Send(writer, "END");
                        }
                        else if (fields[0] == "SUB" && byName.ContainsKey(fields[1]))
                        {
                            if (!subscribers[fields[1]].Contains(writer))
                                subscribers[fields[1]].Add(writer);
                            Send(writer, Value(byName[fields[1]]));
                        }
                        else if (fields[0] == "SET")
                        {
                            Set(fields[1], fields[2]);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (sync)
            {
                foreach (var list in subscribers.Values)
                    list.Remove(writer);
            }
            client.Close();
        }

        private static void Set(string name, string value)
        {
            lock (sync)
            {
                if (!byName.ContainsKey(name))
                {
                    Console.WriteLine("Unknown data ref " + name);
                    return;
                }
                byName[name][6] = value;
                Console.WriteLine(name + " = " + value);
                foreach (var writer in subscribers[name])
                    Send(writer, Value(byName[name]));
            }
        }

        private static string Value(string[] dataRef)
        {
            return "VAL|" + dataRef[0] + "|" + dataRef[2] + "|" + dataRef[6];
        }

        private static void Send(StreamWriter writer, string line)
        {
            try
            {
                writer.WriteLine(line);
            }
            catch (IOException)
            {
                // The client's own thread sees the closed link and unsubscribes it.
            }
        }
    }
}
