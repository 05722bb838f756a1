// Stand-in for the GameSparks realtime client's RTData and RTPacket: a packet's values by index, and a received packet.
// On the wire (stubs/Services) the values are a JSON object by index: an int a JSON integer, a float a JSON decimal.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameSparks.RT
{
    public class RTData : IDisposable
    {
        private readonly Dictionary<uint, object> _values = new Dictionary<uint, object>();

        private RTData()
        {
        }

        public static RTData Get() => new RTData();

        public RTData SetInt(uint index, int value) => SetValue(index, value);

        public RTData SetFloat(uint index, float value) => SetValue(index, value);

        public RTData SetString(uint index, string value) => SetValue(index, value);

        public int? GetInt(uint index) => _values.TryGetValue(index, out object value) && value is int number ? number : null;

        public float? GetFloat(uint index) => _values.TryGetValue(index, out object value) && value is float number ? number : null;

        public string GetString(uint index) => _values.TryGetValue(index, out object value) ? value as string : null;

        /// <summary>Done with the data (the real client returns it to a pool): its values are cleared.</summary>
        public void Dispose() => _values.Clear();

        internal JObject ToJson()
        {
            var json = new JObject();
            foreach (KeyValuePair<uint, object> pair in _values)
            {
                json[pair.Key.ToString()] = pair.Value is float number ? new JValue((double)number) : JToken.FromObject(pair.Value);
            }
            return json;
        }

        internal static RTData FromJson(JObject json)
        {
            var data = new RTData();
            foreach (KeyValuePair<string, JToken> pair in json ?? new JObject())
            {
                uint index = uint.Parse(pair.Key);
                switch (pair.Value.Type)
                {
                    case JTokenType.Integer:
                        data.SetInt(index, (int)pair.Value);
                        break;
                    case JTokenType.Float:
                        data.SetFloat(index, (float)pair.Value);
                        break;
                    case JTokenType.String:
                        data.SetString(index, (string)pair.Value);
                        break;
                }
            }
            return data;
        }

        private RTData SetValue(uint index, object value)
        {
            _values[index] = value;
            return this;
        }
    }

    public class RTPacket
    {
        internal RTPacket(int opCode, int sender, RTData data)
        {
            OpCode = opCode;
            Sender = sender;
            Data = data;
        }

        public int OpCode { get; }

        public int Sender { get; }

        public RTData Data { get; }
    }
}
