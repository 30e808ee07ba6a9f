/*
 * Drives the connector's main window against a running simulator. It checks that connecting fills
 * the data table and that both a click and a lost simulator show Disconnected. It also checks that
 * simulator changes reach the table's values, timestamps and indicator colours. xUnit builds one
 * SimulatorLink for the whole class and disposes it after the last test, so both tests share one
 * window and one simulator.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MCPConnector.Tests
{
    public class SimulatorLink : IDisposable
    {
        public readonly Simulator Simulator = new Simulator();
        public readonly AppWindow Window = new AppWindow();

        public void Dispose()
        {
            // The simulator goes first, so its link drops while the window can still show it.
            Simulator.Dispose();
            Wait.Until(() => Window.Label("proSimStatusLabel") == "Disconnected", "the link to drop");
            Window.Dispose();
        }
    }

    public class SimulatorTests : IClassFixture<SimulatorLink>
    {
        private readonly AppWindow window;
        private readonly Simulator simulator;

        public SimulatorTests(SimulatorLink link)
        {
            window = link.Window;
            simulator = link.Simulator;
        }

        /// <summary>
        /// Reads every cell value of one row of the data table through window.Ui, as an object
        /// array indexed by column.
        /// </summary>
        private object[] Row(int index) => window.Ui(() => window.Control<DataGridView>("proSimDataView").Rows[index].Cells.Cast<DataGridViewCell>().Select(cell => cell.Value).ToArray());

        [Fact]
        public void ConnectsFillsTheTableAndDisconnects()
        {
            // Set one second back, so a row stamped in the same moment the test begins still
            // passes the strict later-than check below.
            var started = DateTime.Now.AddSeconds(-1);
            window.ConnectSimulator();
            Assert.Equal("Disconnect", window.Ui(() => window.Control<Button>("proSimConnect").Text));
            // Maps the first '|'-separated field of each line to the second; a name repeated in
            // the file would make ToDictionary throw.
            var descriptions = File.ReadAllLines(Path.Combine(Simulator.Folder, "datarefs.txt")).Select(line => line.Split('|')).ToDictionary(fields => fields[0], fields => fields[1]);
            for (var index = 0; index < 47; index++)
            {
                var name = window.Form._dataRefList[index].Name;
                Wait.Until(() => Row(index)[0] as string == descriptions[name], "the description of " + name);
                // A name listed more than once is checked only at its first index, and later
                // copies get only the description check.
                if (window.Form._dataRefList.FindIndex(item => item.Name == name) != index)
                    continue;
                Assert.Equal(window.Form._dataRefList[index].DataRef.value.ToString(), Row(index)[1]);
                Assert.True((DateTime)Row(index)[2] > started);
            }

            window.Click("proSimConnect");
            Assert.Equal("Disconnected", window.Label("proSimStatusLabel"));
            Assert.Equal("Connect", window.Ui(() => window.Control<Button>("proSimConnect").Text));
            window.ConnectSimulator();

            // Stopping and then restarting leaves the simulator running again for the other test
            // in the class.
            simulator.Stop();
            Wait.Until(() => window.Label("proSimStatusLabel") == "Disconnected", "the label to show the simulator gone");
            simulator.Start();
        }

        [Fact]
        public void ShowsLiveValuesAndPaintsIndicators()
        {
            window.ConnectSimulator();
            var before = (DateTime)Row(2)[2];
            // Any value this gives lies from 100 to 159; with a previous stamp at second 7 the
            // heading is set to 107, and the row must then show "107".
            simulator.Set("system.analog.V_MCP_HEADING", before.Second + 100);
            Wait.Until(() => (string)Row(2)[1] == (before.Second + 100).ToString(), "the heading row");
            Assert.True((DateTime)Row(2)[2] > before);

            Func<Color> hdgSelColor = () => window.Ui(() => window.Control<DataGridView>("proSimDataView").Rows[15].Cells[1].Style.BackColor);
            simulator.Set("system.indicators.I_MCP_HDG_SEL", 1);
            Wait.Until(() => hdgSelColor() == Color.Green, "a lit indicator in green");
            simulator.Set("system.indicators.I_MCP_HDG_SEL", 0);
            Wait.Until(() => hdgSelColor() == Color.White, "an unlit indicator in white");
        }
    }
}
