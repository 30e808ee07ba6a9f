/*
 * Plain text fields of one command: a header, two type fields and a value.
 */
namespace MCPConnector
{
    public class CommandItem
    {
        public string Header { get; set; }
        public string Type { get; set; }
        public string Type2 { get; set; }
        public string Value { get; set; }
    }
}
