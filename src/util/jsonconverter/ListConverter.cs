/*
 * Reads a List of TBase from JSON by deserializing the array as a list of TDerived and upcasting
 * each item; a JSON null yields an empty list, and writing uses the serializer's normal handling.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace SyncPlanLite.util.jsonconverter;

public class ListConverter<TBase, TDerived> : JsonConverter<List<TBase>> where TBase : class where TDerived : TBase
{
    public override void WriteJson(JsonWriter writer, List<TBase> value, JsonSerializer serializer)
    {
        serializer.Serialize(writer, value);
    }

    public override List<TBase> ReadJson(JsonReader reader, System.Type objectType, List<TBase> existingValue,
        bool hasExistingValue, JsonSerializer serializer)
    {
        return serializer.Deserialize<List<TDerived>>(reader)?.Cast<TBase>().ToList() ?? new List<TBase>();
    }
}
