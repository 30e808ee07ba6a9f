/*
 * Exposes a data reference's inherited code and connector-origin flag under MCP-specific property
 * names.
 */
namespace MCPConnector
{
    class MCPDataRefItem : DataRefItem
    {
        public string MCPCode
        {
            get { return Code; }
            set { Code = value; }

        }

        public bool IsFromMCP
        {
            get { return IsFromConnector; }
            set { IsFromConnector = value; }
        }
    }
}
