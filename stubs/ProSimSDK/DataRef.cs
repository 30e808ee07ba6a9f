// Stand-in for the flight simulator's .NET SDK: one data ref, kept up to date by the simulator once
// registered.
using System;
using System.Globalization;

namespace ProSimSDK
{
    public class DataRef
    {
        private readonly ProSimConnect connection;
        private object current;

        public event Action<DataRef> onDataChange;

        /// <summary>
        /// The stand-in simulator sends every change at once, so updateInterval (ms) and the flag
        /// are kept for the caller and not used.
        /// </summary>
        public DataRef(string name, int updateInterval, ProSimConnect connection, bool flag)
        {
            this.name = name;
            this.connection = connection;
        }

        public string name { get; }

        /// <summary>
        /// The last value, typed by the data ref's type; setting it sends it to the simulator
        /// without waiting for an answer.
        /// </summary>
        public object value
        {
            get { return current; }
            set
            {
                current = value;
                connection.Send("SET|" + name + "|" + Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Subscribes with the simulator, which answers with the current value and every change.
        /// </summary>
        public void Register()
        {
            connection.Subscribe(this);
        }

        internal void Update(string dataType, string text)
        {
            switch (dataType)
            {
                case "int":
                    current = int.Parse(text, CultureInfo.InvariantCulture);
                    break;
                case "double":
                    current = double.Parse(text, CultureInfo.InvariantCulture);
                    break;
                case "bool":
                    current = bool.Parse(text);
                    break;
                default:
                    current = text;
                    break;
            }
            onDataChange?.Invoke(this);
        }
    }
}
