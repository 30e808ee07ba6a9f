/*
 * Pins the panel's text protocol as Commands handles it: process holds a command until its
 * semicolon arrives, even across calls, parse reads the comma fields by their count, and send
 * writes an item back as text.
 */
using System.Linq;
using Xunit;

namespace MCPConnector.Tests
{
    public class CommandsTests
    {
        [Fact]
        public void ProcessParseAndSendFollowThePanelProtocol()
        {
            var commands = new Commands();
            Assert.Empty(commands.process("8,30"));
            // The held 8,30 and 02,-1 join into 8,3002,-1, whose three fields are header, type and
            // value; 7,1 stays held for the next call.
            var joined = commands.process("02,-1;7,1").Single();
            Assert.Equal(new[] { "8", "3002", null, "-1" }, new[] { joined.Header, joined.Type, joined.Type2, joined.Value });
            var both = commands.process("002,0,2;3,HELLO;");
            Assert.Equal(new[] { "7", "1002", "0", "2" }, new[] { both[0].Header, both[0].Type, both[0].Type2, both[0].Value });
            Assert.Equal(new[] { "3", null, null, "HELLO" }, new[] { both[1].Header, both[1].Type, both[1].Type2, both[1].Value });

            // A command with no comma, or none between two semicolons, is a header alone and
            // leaves nothing behind for the next input.
            Assert.Equal(new[] { "PING", "", "3" }, commands.process("PING;;3,HI;").Select(item => item.Header));
            Assert.Null(commands.parse("PING").Value);
            Assert.Equal("OK", commands.process("3,OK;").Single().Value);

            var four = commands.parse("7,1002,0,2");
            Assert.Equal(new[] { "7", "1002", "0", "2" }, new[] { four.Header, four.Type, four.Type2, four.Value });

            // Header 7 gets 0,2 put before the value though Type2 is unset, while header 6 writes
            // header, type and value only.
            Assert.Equal("7,1002,0,2,181;", commands.send(new CommandItem { Header = "7", Type = "1002", Value = "181" }));
            Assert.Equal("6,5,1;", commands.send(new CommandItem { Header = "6", Type = "5", Value = "1" }));
        }
    }
}
