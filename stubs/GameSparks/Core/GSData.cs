// Stand-in for the GameSparks client's GSData, GSRequestData and GSEnumerable: a JSON object (Newtonsoft's JObject)
// read and written by key, as the backend's requests, responses and messages are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public class GSData
    {
        private readonly JObject _data;

        internal GSData(JObject data)
        {
            _data = data;
        }

        public string JSON => _data.ToString(Formatting.None);

        internal JObject Object => _data;

        public string GetString(string name)
        {
            JToken token = _data[name];
            return token?.Type == JTokenType.String ? (string)token : null;
        }

        public int? GetInt(string name)
        {
            JToken token = _data[name];
            return token?.Type == JTokenType.Integer || token?.Type == JTokenType.Float ? (int)token : null;
        }

        public bool? GetBoolean(string name)
        {
            JToken token = _data[name];
            return token?.Type == JTokenType.Boolean ? (bool)token : null;
        }

        internal GSData GetGSData(string name) => _data[name] is JObject data ? new GSData(data) : null;

        internal List<GSData> GetGSDataList(string name) =>
            _data[name] is JArray list ? list.OfType<JObject>().Select(data => new GSData(data)).ToList() : null;

        internal List<string> GetStringList(string name) =>
            _data[name] is JArray list ? list.Select(item => (string)item).ToList() : null;

        internal void Set(string name, JToken value) => _data[name] = value;
    }

    public class GSRequestData : GSData
    {
        public GSRequestData() : base(new JObject())
        {
        }

        public GSRequestData AddString(string name, string value)
        {
            Set(name, value);
            return this;
        }

        public GSRequestData AddBoolean(string name, bool value)
        {
            Set(name, value);
            return this;
        }

        public GSRequestData AddNumber(string name, int value)
        {
            Set(name, value);
            return this;
        }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        private readonly List<T> _items;

        internal GSEnumerable(IEnumerable<GSData> items, Func<GSData, T> convert)
        {
            _items = (items ?? Enumerable.Empty<GSData>()).Select(convert).ToList();
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
