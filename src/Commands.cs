/*
 * Converts between raw text and commands that are separated by commas and end with semicolons.
 * process adds each incoming chunk to a buffer and passes every completed command to parse, and
 * send builds the outgoing text from a CommandItem.
 */
using System;
using System.Collections.Generic;

namespace MCPConnector
{
    public class Commands
    {
        private const char END_CHAR = ';';
        /// <summary>
        /// Holds the text after the last semicolon, so a command split across reads is finished by
        /// a later call.
        /// </summary>
        private string _cmd_string = "";

        public Commands()
        {

        }

        public List<CommandItem> process(string input)
        {
            var cmds = new List<CommandItem>();

            _cmd_string += input;
            var temp_cmd_str = "";

            // Example: a buffer of "1,5;2," gives one item for "1,5" and keeps "2," for the next
            // call.
            foreach (var c in _cmd_string)
            {
                if (c != END_CHAR)
                    temp_cmd_str += c.ToString();

                if (c == END_CHAR)
                {
                    // Every command completed by this input is returned, in the order received.
                    cmds.Add(parse(temp_cmd_str));
                    temp_cmd_str = "";
                }
            }

            _cmd_string = temp_cmd_str;

            return cmds;
        }

        public CommandItem parse(string cmd)
        {
            // With three fields, "A,B,C" gives Type B and Value C. With four, the third goes to
            // Type2 and the fourth to Value. Fields past the fourth are ignored.
            var l_items = cmd.Split(',');

            var result = new CommandItem();
            result.Header = l_items[0];

            // Two fields means header and value only; a lone field is a header with no value.
            if (l_items.Length > 2)
            {
                result.Type = l_items[1];
                result.Value = l_items[2];

                if (l_items.Length > 3)
                {
                    result.Type2 = l_items[2];
                    result.Value = l_items[3];
                }
            }
            else if (l_items.Length > 1)
            {
                result.Value = l_items[1];
            }

            return result;
        }

        public string send(CommandItem cmd)
        {
            var result = cmd.Header;
            result += ",";
            result += cmd.Type;
            result += ",";

            // Type2 is not written out. For header "7", the fixed fields 0 and 2 go between the
            // type and the value.
            if (cmd.Header == "7")
            {
                result += "0,2,";
            }

            result += cmd.Value;
            result += END_CHAR;
            return result;
        }
    }
}
