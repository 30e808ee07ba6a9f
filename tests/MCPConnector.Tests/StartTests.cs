/*
 * Checks the main window as it opens, before any connection. The data table lists all 47 entries
 * in list order, both status labels read Disconnected, and the port list matches the system's
 * serial ports. A port that appears is added, and it is dropped again once it is gone.
 */
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MCPConnector.Tests
{
    public class StartTests : IClassFixture<AppWindow>
    {
        private readonly AppWindow window;

        public StartTests(AppWindow window)
        {
            this.window = window;
        }

        [Fact]
        public void ShowsEveryDataRefInListOrderAndThePorts()
        {
            var descriptions = window.Ui(() => window.Control<DataGridView>("proSimDataView").Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[0].Value).ToArray());
            Assert.Equal(47, descriptions.Length);
            Assert.Equal(window.Form._dataRefList.Select(item => item.DataRefDescription.Name), descriptions);
            Assert.Equal("system.analog.V_MCP_COURSE1", descriptions[0]);
            Assert.Equal("system.switches.S_MCP_FD2", descriptions[46]);
            Assert.Equal("Disconnected", window.Label("proSimStatusLabel"));
            Assert.Equal("Disconnected", window.Label("mcpStatusLabel"));
            // Both sides are sorted, so only which ports are listed counts, not their order.
            var listed = window.Ports.Cast<SerialDevice>().Select(device => device.PortName).OrderBy(name => name);
            Assert.Equal(SerialPort.GetPortNames().OrderBy(name => name), listed);
        }

        [Fact]
        public void ListsAPortThatAppearsAndDropsItWhenGone()
        {
            // Disposing the panel at the end of the using statement removes the port again, which
            // the following wait then expects.
            using (var panel = new Panel("/dev/ttyUSB58"))
                Wait.Until(() => window.Ports.Cast<SerialDevice>().Any(device => device.PortName == panel.PortName), "the new port in the list");
            Wait.Until(() => window.Ports.Cast<SerialDevice>().All(device => device.PortName != "/dev/ttyUSB58"), "the port to leave the list");
        }
    }
}
