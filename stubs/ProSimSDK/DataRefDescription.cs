// Stand-in for the flight simulator's .NET SDK: what the simulator says of one data ref.
namespace ProSimSDK
{
    public class DataRefDescription
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public string DataUnit { get; set; }
        public bool CanRead { get; set; }
        public bool CanWrite { get; set; }
    }
}
