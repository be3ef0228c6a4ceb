// Stand-in for the System.Net.Json library (JSON object model; not served by any registry).
// Covers what the program calls: JsonObject (Name, GetValue, ToString as JSON text),
// JsonStringValue, JsonObjectCollection (named members, collection initializer, indexer by name),
// JsonArrayCollection (Count, items), and JsonTextParser.Parse to read JSON text into these
// objects. Numbers, booleans and null read from text become JsonNumericValue, JsonBooleanValue
// and JsonNullValue. Built on Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Net.Json
{
    /// <summary>
    /// A JSON value with an optional member name. ToString gives the value as JSON text, without
    /// the name.
    /// </summary>
    [Serializable]
    public abstract class JsonObject
    {
        protected JsonObject(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// The .NET value: string, decimal, bool, null, or List&lt;JsonObject&gt; for objects and
        /// arrays.
        /// </summary>
        public abstract object GetValue();

        internal abstract JToken ToToken();

        public override string ToString() => ToToken().ToString(Formatting.None);

        internal static JsonObject FromToken(string name, JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var collection = new JsonObjectCollection(name);
                    foreach (var property in ((JObject)token).Properties())
                    {
                        collection.Add(FromToken(property.Name, property.Value));
                    }
                    return collection;
                case JTokenType.Array:
                    var array = new JsonArrayCollection(name);
                    foreach (var item in (JArray)token)
                    {
                        array.Add(FromToken(null, item));
                    }
                    return array;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JsonNumericValue(name, token.Value<decimal>());
                case JTokenType.Boolean:
                    return new JsonBooleanValue(name, token.Value<bool>());
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return new JsonNullValue(name);
                default:
                    return new JsonStringValue(name, token.Value<string>());
            }
        }
    }

    [Serializable]
    public class JsonStringValue : JsonObject
    {
        public JsonStringValue(string name, string value) : base(name)
        {
            Value = value;
        }

        public string Value { get; set; }

        public override object GetValue() => Value;

        internal override JToken ToToken() => Value == null ? JValue.CreateNull() : new JValue(Value);
    }

    [Serializable]
    public class JsonNumericValue : JsonObject
    {
        public JsonNumericValue(string name, decimal value) : base(name)
        {
            Value = value;
        }

        public decimal Value { get; set; }

        public override object GetValue() => Value;

        // Written as the number reads (1 stays 1, not 1.0), so that it reads back into an int.
        internal override JToken ToToken() => new JRaw(Value.ToString(Globalization.CultureInfo.InvariantCulture));
    }

    [Serializable]
    public class JsonBooleanValue : JsonObject
    {
        public JsonBooleanValue(string name, bool value) : base(name)
        {
            Value = value;
        }

        public bool Value { get; set; }

        public override object GetValue() => Value;

        internal override JToken ToToken() => new JValue(Value);
    }

    [Serializable]
    public class JsonNullValue : JsonObject
    {
        public JsonNullValue(string name) : base(name)
        {
        }

        public override object GetValue() => null;

        internal override JToken ToToken() => JValue.CreateNull();
    }

    /// <summary>
    /// Base of objects and arrays: an ordered list of members.
    /// </summary>
    [Serializable]
    public abstract class JsonCollection : JsonObject, IEnumerable<JsonObject>
    {
        protected readonly List<JsonObject> Items = new List<JsonObject>();

        protected JsonCollection(string name) : base(name)
        {
        }

        public int Count => Items.Count;

        public JsonObject this[int index] => Items[index];

        public void Add(JsonObject item) => Items.Add(item);

        public bool Remove(JsonObject item) => Items.Remove(item);

        public void Clear() => Items.Clear();

        /// <summary>
        /// The members themselves, as a list the caller may read.
        /// </summary>
        public override object GetValue() => Items;

        public IEnumerator<JsonObject> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>
    /// A JSON object: members with names.
    /// </summary>
    [Serializable]
    public class JsonObjectCollection : JsonCollection
    {
        public JsonObjectCollection() : base(null)
        {
        }

        public JsonObjectCollection(string name) : base(name)
        {
        }

        public JsonObjectCollection(IEnumerable<JsonObject> items) : base(null)
        {
            Items.AddRange(items);
        }

        /// <summary>
        /// The member of that name, or null.
        /// </summary>
        public JsonObject this[string name] => Items.FirstOrDefault(i => i.Name == name);

        internal override JToken ToToken()
        {
            var result = new JObject();
            foreach (var item in Items)
            {
                result[item.Name ?? string.Empty] = item.ToToken();
            }
            return result;
        }
    }

    /// <summary>
    /// A JSON array: members without names.
    /// </summary>
    [Serializable]
    public class JsonArrayCollection : JsonCollection
    {
        public JsonArrayCollection() : base(null)
        {
        }

        public JsonArrayCollection(string name) : base(name)
        {
        }

        internal override JToken ToToken() => new JArray(Items.Select(i => i.ToToken()));
    }

    public class JsonTextParser
    {
        /// <summary>
        /// Reads JSON text; throws Newtonsoft.Json.JsonReaderException when it is not JSON.
        /// </summary>
        public JsonObject Parse(string text)
        {
            // Dates stay text, as the library gives them; numbers are read as decimal.
            using var reader = new JsonTextReader(new System.IO.StringReader(text))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Decimal,
            };
            return JsonObject.FromToken(null, JToken.ReadFrom(reader));
        }
    }
}
