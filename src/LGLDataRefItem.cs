/*
 * Exposes a data reference's inherited code and connector-origin flag under LGL-specific property
 * names.
 */
namespace MCPConnector
{
    class LGLDataRefItem : DataRefItem
    {
        public string LGLCode
        {
            get { return Code; }
            set { Code = value; }
        }

        public bool IsFromLGL
        {
            get { return IsFromConnector; }
            set { IsFromConnector = value; }
        }
    }
}
