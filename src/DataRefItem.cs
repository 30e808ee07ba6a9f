/*
 * Pairs an SDK data reference and its description with the latest value, a code, and a record of
 * where and when the value last changed.
 */
using System;
using ProSimSDK;

namespace MCPConnector
{
    public class DataRefItem
    {
        public ProSimSDK.DataRef DataRef { get; set; }
        public ProSimSDK.DataRefDescription DataRefDescription { get; set; }
        public int Index;

        /// <summary>
        /// These getters read through DataRef and DataRefDescription, so both must be set first or
        /// reading throws NullReferenceException.
        /// </summary>
        public string Name   { get { return DataRef.name; } }
        public string Description { get { return DataRefDescription.Description; } }

        public string DataType { get { return DataRefDescription.DataType; } }
        public string DataUnit {get{return DataRefDescription.DataUnit;}}
        public bool CanRead { get { return DataRefDescription.CanRead; } }
        public bool CanWrite { get { return DataRefDescription.CanWrite; } }
        public string Value { get; set; }
        public string Code { get; set; }
        public bool IsFromConnector { get; set; }
        public DateTime LastUpdated { get; set; }





    }
}
