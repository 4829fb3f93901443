// Small working replacement for the Jboy JSON library: a codec added for a type is handed to
// Newtonsoft.Json as a converter, so reading and writing that type goes through the codec.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jboy
{
    public delegate object JsonDeserializer(JsonReader reader);

    public delegate void JsonSerializer(object obj, JsonWriter writer);

    public static class Json
    {
        private static readonly Dictionary<Type, JsonConverter> Codecs = new Dictionary<Type, JsonConverter>();

        /// <summary>Replaces the codec for T in Newtonsoft.Json's default settings.</summary>
        public static void AddCodec<T>(JsonDeserializer deserializer, JsonSerializer serializer)
        {
            Codecs[typeof(T)] = new Codec(typeof(T), deserializer, serializer);
            var converters = new List<JsonConverter>(Codecs.Values);
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings { Converters = converters };
        }

        private class Codec : JsonConverter
        {
            private readonly Type _type;
            private readonly JsonDeserializer _deserializer;
            private readonly JsonSerializer _serializer;

            public Codec(Type type, JsonDeserializer deserializer, JsonSerializer serializer)
            {
                _type = type;
                _deserializer = deserializer;
                _serializer = serializer;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == _type;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                return _deserializer(reader);
            }

            public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                _serializer(value, writer);
            }
        }
    }
}
