// Stand-in for the GameSparks Unity SDK (GameSparks.Core, GameSparks.Api.Messages): GS, GSData,
// GSRequestData, GSEnumerable, the typed response base and GSMessage. GSData wraps a
// Dictionary<string, object> whose values are string, long, double, bool, null, nested
// dictionaries and lists, as the JSON the server sends.
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using GameSparks.StandIn;

namespace GameSparks.Core
{
    public static class GS
    {
        /// <summary>Logs the current player out.</summary>
        public static void Reset() => GameSparksServer.LogOut();
    }

    public class GSData
    {
        internal static readonly JsonSerializerOptions JsonOptions =
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal readonly Dictionary<string, object> data;

        public GSData() : this(new Dictionary<string, object>()) { }
        public GSData(IDictionary<string, object> data) { this.data = new Dictionary<string, object>(data); }

        public string JSON => JsonSerializer.Serialize(data, JsonOptions);

        public bool ContainsKey(string key) => data.ContainsKey(key);

        public string GetString(string key) => data.TryGetValue(key, out object v) ? v as string : null;

        public long? GetLong(string key)
        {
            data.TryGetValue(key, out object v);
            if (v is long l) return l;
            if (v is double d) return (long)d;
            return null;
        }

        public GSData GetGSData(string key) =>
            data.TryGetValue(key, out object v) && v is Dictionary<string, object> d ? new GSData(d) : null;

        public List<GSData> GetGSDataList(string key)
        {
            if (!data.TryGetValue(key, out object v) || !(v is List<object> list)) return null;
            var result = new List<GSData>();
            foreach (object item in list)
                if (item is Dictionary<string, object> d) result.Add(new GSData(d));
            return result;
        }

        public override string ToString() => JSON;
    }

    public class GSRequestData : GSData
    {
        public void Add(string key, object value) => data[key] = value is GSData g ? g.data : value;
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        readonly List<T> items;
        internal GSEnumerable(IEnumerable<T> items) { this.items = new List<T>(items); }
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Base of every response: the response object as the server sent it.</summary>
    public abstract class GSTypedResponse
    {
        internal void Init(GSData response) { BaseData = response; }

        public GSData BaseData { get; private set; }
        public GSData Errors => BaseData.GetGSData("error");
        public bool HasErrors => BaseData.ContainsKey("error");
        public GSData ScriptData => BaseData.GetGSData("scriptData");
    }
}

namespace GameSparks.Api.Messages
{
    public class GSMessage
    {
        internal GSMessage(string jsonString) { JSONString = jsonString; }
        public string JSONString { get; }
    }
}
