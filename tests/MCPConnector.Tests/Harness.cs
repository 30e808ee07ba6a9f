using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MCPConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MCPConnector.Tests
{
    static class Wait
    {
        public static void Until(Func<bool> condition, string what, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// The program's window, started by its own entry point on an STA thread.
    /// </summary>
    public class AppWindow : IDisposable
    {
        public Form1 Form;

        // Mono posts every BackgroundWorker's completion to the first thread that ran a window, so
        // each window runs, one after another, on this one thread.
        private static readonly BlockingCollection<Action> starts = new BlockingCollection<Action>();

        static AppWindow()
        {
            var thread = new Thread(() => { foreach (var start in starts.GetConsumingEnumerable()) start(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public AppWindow()
        {
            starts.Add(() => typeof(Form1).Assembly.EntryPoint.Invoke(null, null));
            Wait.Until(() => (Form = Application.OpenForms.OfType<Form1>().FirstOrDefault(f => f.Visible && !f.IsDisposed)) != null, "the window", 90);
            // As on Windows under a debugger: a control touched from another thread throws.
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
        }

        public T Ui<T>(Func<T> read) => (T)Form.Invoke(read);
        public void Ui(Action action) => Form.Invoke(action);
        public T Control<T>(string name) where T : Control => (T)Form.Controls.Find(name, true)[0];
        public string Label(string name) => Ui(() => Control<StatusStrip>("statusStrip1").Items[name].Text);
        public void Click(string button) => Ui(() => Control<Button>(button).PerformClick());
        public object[] Ports => Ui(() => Control<ComboBox>("mcpPortList").Items.Cast<object>().ToArray());

        public void ConnectSimulator(string missing = null)
        {
            if (Label("proSimStatusLabel") == "Connected")
                return;
            var old = Form._dataRefList.Select(item => item.DataRef).ToArray();
            Click("proSimConnect");
            Assert.Equal("Connected", Label("proSimStatusLabel"));
            Wait.Until(() => Form._dataRefList.All(item => item.DataRefDescription.Name == missing || item.DataRef != null && !old.Contains(item.DataRef) && item.DataRef.value != null), "every data ref's value");
        }

        public void Dispose()
        {
            Ui(() => Form.Close());
        }
    }

    /// <summary>
    /// The simulator stand-in, run as its own process; its console is typed into and read.
    /// </summary>
    public class Simulator : IDisposable
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string folder = Folder;
        private Process process;
        private readonly List<string> printed = new List<string>();
        private int seen;

        /// <summary>
        /// With an edit, runs from a copy whose datarefs.txt has each line edited, or dropped where
        /// the edit gives null.
        /// </summary>
        public Simulator(Func<string, string> edit = null)
        {
            if (edit != null)
            {
                folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "edited-simulator")).FullName;
                foreach (var file in new[] { "ProSimStandIn.exe", "ProSimSDK.dll" })
                    File.Copy(Path.Combine(Folder, file), Path.Combine(folder, file), true);
                File.WriteAllLines(Path.Combine(folder, "datarefs.txt"), File.ReadAllLines(Path.Combine(Folder, "datarefs.txt")).Select(edit).Where(line => line != null));
            }
            Start();
        }

        public void Start()
        {
            process = Process.Start(new ProcessStartInfo("mono", Path.Combine(folder, "ProSimStandIn.exe"))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            process.OutputDataReceived += (sender, e) => { lock (printed) if (e.Data != null) printed.Add(e.Data); };
            process.BeginOutputReadLine();
            Expect(line => line.StartsWith("Simulator stand-in on"));
        }

        public void Set(string name, int value)
        {
            process.StandardInput.WriteLine(name + " " + value);
            Expect(name + " = " + value);
        }

        /// <summary>
        /// Waits for a line printed after the last one expected.
        /// </summary>
        public void Expect(string line) => Expect(printedLine => printedLine == line, line);

        private void Expect(Predicate<string> match, string what = "the simulator to start")
        {
            Wait.Until(() =>
            {
                lock (printed)
                {
                    var index = printed.FindIndex(seen, match);
                    seen = index < 0 ? seen : index + 1;
                    return index >= 0;
                }
            }, what);
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        public void Dispose()
        {
            if (!process.HasExited)
                Stop();
        }
    }

    /// <summary>
    /// The panel stand-in: socat links a pseudo-terminal as a serial port and gives its other side
    /// to this test as standard input and output.
    /// </summary>
    public class Panel : IDisposable
    {
        public readonly string PortName;
        private readonly Process socat;
        private readonly StringBuilder received = new StringBuilder();

        public Panel(string portName)
        {
            PortName = portName;
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + portName + " STDIO")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            new Thread(() =>
            {
                int c;
                while ((c = socat.StandardOutput.Read()) >= 0)
                    lock (received) received.Append((char)c);
            }) { IsBackground = true }.Start();
            Wait.Until(() => File.Exists(portName), portName);
        }

        public string Received
        {
            get { lock (received) return received.ToString(); }
        }

        public void Clear()
        {
            lock (received) received.Clear();
        }

        public void WaitFor(string text) => Wait.Until(() => Received.Contains(text), "the panel to receive " + text);

        /// <summary>
        /// Writes from the panel's side, then raises the port's DataReceived, which Mono never
        /// raises on Linux, standing in for the runtime.
        /// </summary>
        public void Send(SerialPort port, string text)
        {
            socat.StandardInput.Write(text);
            socat.StandardInput.Flush();
            Wait.Until(() => port.BytesToRead >= text.Length, "the port to read " + text);
            var args = typeof(SerialDataReceivedEventArgs).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialData) }, null)
                .Invoke(new object[] { SerialData.Chars });
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null)
                .Invoke(port, new[] { args });
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            File.Delete(PortName);
        }
    }
}
