using System;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace MCPConnector.Tests
{
    /// <summary>
    /// The base argument starts the simulator first; the field initializers then open the panel's
    /// pseudo-terminal and only then start the window.
    /// </summary>
    public class PanelLink : IDisposable
    {
        public readonly Simulator Simulator;
        public readonly Panel Panel = new Panel("/dev/ttyUSB57");
        public readonly AppWindow Window = new AppWindow();
        public SerialDevice Device;

        public PanelLink() : this(new Simulator())
        {
        }

        protected PanelLink(Simulator simulator)
        {
            Simulator = simulator;
        }

        public SerialPort Connect()
        {
            if (Window.Label("mcpStatusLabel") != "Connected")
            {
                // The new pseudo-terminal may not be in the window's port list yet, so the list is
                // polled until it is.
                Wait.Until(() => Window.Ports.Cast<SerialDevice>().Any(device => device.PortName == Panel.PortName), "the panel's port");
                Window.Ui(() =>
                {
                    var list = Window.Control<ComboBox>("mcpPortList");
                    list.SelectedItem = Device = list.Items.Cast<SerialDevice>().First(device => device.PortName == Panel.PortName);
                    Window.Control<Button>("mcpConnect").PerformClick();
                });
            }
            Assert.Equal("Connected", Window.Label("mcpStatusLabel"));
            return Device.Port;
        }

        /// <summary>
        /// Teardown also checks the app's reactions: once the panel's link is removed its port must
        /// leave the list, and once the simulator dies the status must read Disconnected.
        /// </summary>
        public void Dispose()
        {
            if (Window.Label("mcpStatusLabel") == "Connected")
                Window.Click("mcpConnect");
            Panel.Dispose();
            Wait.Until(() => Window.Ports.Cast<SerialDevice>().All(device => device.PortName != Panel.PortName), "the port to leave the list");
            Simulator.Dispose();
            Wait.Until(() => Window.Label("proSimStatusLabel") == "Disconnected", "the link to drop");
            Window.Dispose();
        }
    }

    public class PanelTests : IClassFixture<PanelLink>
    {
        /// <summary>
        /// Written to the panel by the app on its own; ReceivedWithoutPings strips every copy so
        /// exact comparisons don't depend on when pings fall.
        /// </summary>
        private const string Ping = "0,PING,1;";
        private readonly PanelLink link;
        private readonly AppWindow window;
        private readonly Panel panel;

        public PanelTests(PanelLink link)
        {
            this.link = link;
            window = link.Window;
            panel = link.Panel;
        }

        private string ReceivedWithoutPings => panel.Received.Replace(Ping, "");

        [Fact]
        public void ConnectGreetsThePanelWithCurrentValuesAndDisconnects()
        {
            window.ConnectSimulator();
            // Facts share the fixture, so a panel left connected by an earlier fact is
            // disconnected to have the greeting sent again.
            if (window.Label("mcpStatusLabel") == "Connected")
                window.Click("mcpConnect");
            panel.Clear();
            link.Connect();
            Assert.Equal("Disconnect", window.Ui(() => window.Control<Button>("mcpConnect").Text));
            // Expected greeting: indicators as 6,code,value; analogs as 7,code,0,2,value;, nothing
            // for other names or connector-side entries, e.g. heading code 1002 at 181 gives
            // 7,1002,0,2,181;.
            var values = string.Concat(window.Form._dataRefList.Where(item => !item.IsFromConnector).Select(item =>
                item.Name.Contains("indicators") ? "6," + item.Code + "," + item.DataRef.value + ";" :
                item.Name.Contains("analog") ? "7," + item.Code + ",0,2," + item.DataRef.value + ";" : ""));
            Assert.Contains("7,1002,0,2,", values);
            Assert.Contains("6,5,", values);
            Wait.Until(() => ReceivedWithoutPings == "2,START;" + values, "the greeting and every value");

            window.Click("mcpConnect");
            Assert.Equal("Disconnected", window.Label("mcpStatusLabel"));
            Assert.Equal("Connect", window.Ui(() => window.Control<Button>("mcpConnect").Text));
        }

        [Fact]
        public void SimulatorChangesReachThePanel()
        {
            window.ConnectSimulator();
            link.Connect();
            panel.Clear();
            link.Simulator.Set("system.indicators.I_MCP_HDG_SEL", 1);
            panel.WaitFor("6,5,1;");
            link.Simulator.Set("system.analog.V_MCP_HEADING", 181);
            panel.WaitFor("7,1002,0,2,181;");
        }

        [Fact]
        public void PanelMessagesReachTheSimulator()
        {
            window.ConnectSimulator();
            var port = link.Connect();
            var simulator = link.Simulator;
            var heading = window.Form._dataRefList.First(item => item.Code == "3002").DataRef;
            simulator.Set("system.analog.V_MCP_HEADING", 359);
            // The knob must step from 359, so this waits until the app's data ref holds it; Equals
            // also needs the value boxed as an int.
            Wait.Until(() => Equals(heading.value, 359), "the heading at 359");
            panel.Send(port, "8,3002,1;8,3002,-1;");
            simulator.Expect("system.analog.V_MCP_HEADING = 0");
            // Turning +1 from 359 wraps to 0 and -1 from 0 goes back to 359; Expect matches only
            // after the previous match, so the order is checked too.
            simulator.Expect("system.analog.V_MCP_HEADING = 359");

            var altitude = window.Form._dataRefList.First(item => item.Code == "3003").DataRef;
            simulator.Set("system.analog.V_MCP_ALT", 10000);
            Wait.Until(() => Equals(altitude.value, 10000), "the altitude at 10000");
            // The command is split over two reads, so the app must keep the first part until the
            // rest arrives; one step on 3003 takes 10000 to 10100.
            panel.Send(port, "8,3003,");
            panel.Send(port, "1;");
            simulator.Expect("system.analog.V_MCP_ALT = 10100");

            panel.Send(port, "8,2008,1;");
            simulator.Expect("system.switches.S_MCP_HDG_SEL = 1");

            var before = DateTime.Now;
            panel.Send(port, "3,ATTACHING CALLBACKS!;");
            // No wait here: Panel.Send raises DataReceived on this thread, so mcp_init_resp must
            // be stamped before Send returns.
            Assert.True(Form1.mcp_init_resp >= before);
        }

        [Fact]
        public void PingsThePanelEverySecond()
        {
            link.Connect();
            panel.Clear();
            Wait.Until(() => Regex.Matches(panel.Received, Ping).Count >= 2, "two pings", 3);
        }

        [Fact]
        public void MiscButtonsSendTheirCommands()
        {
            link.Connect();
            panel.Clear();
            window.Ui(() =>
            {
                foreach (var button in new[] { "misc_cmd_1", "misc_cmd_2", "misc_cmd_3", "misc_cmd_4" })
                    window.Control<Button>(button).PerformClick();
            });
            // The whole text is compared, so it fixes each button's output and the click order.
            Wait.Until(() => ReceivedWithoutPings == "-111-1-11111-9999", "the four commands");
        }

        [Fact]
        public void SlidersSendBrightness()
        {
            link.Connect();
            panel.Clear();
            // Setting Value does not raise Scroll, so OnScroll is called by reflection as a user's
            // drag would.
            var onScroll = typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance);
            window.Ui(() =>
            {
                var display = window.Control<TrackBar>("displayBrightness");
                display.Value = display.Maximum;
                onScroll.Invoke(display, new object[] { EventArgs.Empty });
                var backlight = window.Control<TrackBar>("backlightBrightness");
                backlight.Value = backlight.Maximum;
                onScroll.Invoke(backlight, new object[] { EventArgs.Empty });
            });
            // At their maximums the display sends 15 under header 11 and the backlight 255 under
            // header 12.
            Wait.Until(() => ReceivedWithoutPings == "11,15;12,255;", "both brightness commands");
        }
    }

    /// <summary>
    /// A simulator that lacks FD1 and gives its speed as a double.
    /// </summary>
    public class SparsePanelLink : PanelLink
    {
        public const string Missing = "system.switches.S_MCP_FD1";

        /// <summary>
        /// The trailing | drops only FD1's own line, not longer names with that prefix; the
        /// selected speed's type changes from int to double.
        /// </summary>
        public SparsePanelLink() : base(new Simulator(line => line.StartsWith(Missing + "|") ? null : line.Replace("SPEED|MCP selected speed|int", "SPEED|MCP selected speed|double")))
        {
        }
    }

    public class SparseSimulatorTests : IClassFixture<SparsePanelLink>
    {
        private readonly SparsePanelLink link;

        public SparseSimulatorTests(SparsePanelLink link)
        {
            this.link = link;
        }

        [Fact]
        public void SkipsNamesTheSimulatorLacksAndTurnsKnobsOnDoubles()
        {
            var window = link.Window;
            window.ConnectSimulator(SparsePanelLink.Missing);
            var port = link.Connect();
            // FD2 is listed after FD1, whose entry has no data ref.
            link.Simulator.Set("system.switches.S_MCP_FD2", 1);
            // Once the last entry reads 1, the simulator's change has reached the app, so its data
            // refs are live before the panel writes.
            Wait.Until(() => window.Form._dataRefList.Last().Value == "1", "FD2's new value");
            var fd1 = window.Form._dataRefList.First(item => item.DataRefDescription.Name == SparsePanelLink.Missing);
            // FD1's command, which has no data ref, comes first in the same read; 251 shows the
            // app skipped it, still ran the speed command and stepped a double-typed value.
            link.Panel.Send(port, "8," + fd1.Code + ",1;8,3001,1;");
            link.Simulator.Expect("system.analog.V_MCP_SPEED = 251");
        }
    }
}
