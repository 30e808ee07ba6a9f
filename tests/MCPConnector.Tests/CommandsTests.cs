using Xunit;

namespace MCPConnector.Tests
{
    public class CommandsTests
    {
        [Fact]
        public void ProcessParseAndSendFollowThePanelProtocol()
        {
            var commands = new Commands();
            Assert.Null(commands.process("8,30"));
            var joined = commands.process("02,-1;7,1");
            Assert.Equal(new[] { "8", "3002", null, "-1" }, new[] { joined.Header, joined.Type, joined.Type2, joined.Value });
            var last = commands.process("002,0,2;3,HELLO;");
            Assert.Equal(new[] { "3", null, null, "HELLO" }, new[] { last.Header, last.Type, last.Type2, last.Value });

            var four = commands.parse("7,1002,0,2");
            Assert.Equal(new[] { "7", "1002", "0", "2" }, new[] { four.Header, four.Type, four.Type2, four.Value });

            Assert.Equal("7,1002,0,2,181;", commands.send(new CommandItem { Header = "7", Type = "1002", Value = "181" }));
            Assert.Equal("6,5,1;", commands.send(new CommandItem { Header = "6", Type = "5", Value = "1" }));
        }
    }
}
