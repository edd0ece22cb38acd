// Stand-in for the missing JTool2019 library: JSON text for objects that serialize themselves through ISerializable.
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace JTool.FileSystems.Formatters
{
    /// <summary>
    /// Writes and reads objects of one type as indented JSON through Newtonsoft.Json. Objects that implement
    /// ISerializable go through their GetObjectData and (SerializationInfo, StreamingContext) constructor.
    /// </summary>
    public class JsonFormatter
    {
        private static readonly IContractResolver Resolver = new SerializableContractResolver();

        /// <summary>
        /// The type written and read.
        /// </summary>
        private readonly Type _type;

        public JsonFormatter(Type type)
        {
            _type = type;
        }

        public string Serialize(object value, StreamingContext context)
        {
            var writer = new StringWriter();
            CreateSerializer(context).Serialize(writer, value, _type);
            return writer.ToString();
        }

        public object Deserialize(string text, StreamingContext context)
        {
            using (var reader = new JsonTextReader(new StringReader(text)))
            {
                return CreateSerializer(context).Deserialize(reader, _type);
            }
        }

        private static JsonSerializer CreateSerializer(StreamingContext context)
        {
            return JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = Resolver,
                Context = context,
                Formatting = Formatting.Indented,
                // Strings that look like dates must stay strings.
                DateParseHandling = DateParseHandling.None
            });
        }

        /// <summary>
        /// Newtonsoft.Json uses the ISerializable contract only for [Serializable] types. This resolver uses it for
        /// every ISerializable type that would otherwise be written as a plain object.
        /// </summary>
        private class SerializableContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                var contract = base.CreateContract(objectType);
                if (contract is JsonObjectContract && typeof(ISerializable).IsAssignableFrom(objectType))
                {
                    return CreateISerializableContract(objectType);
                }
                return contract;
            }
        }
    }
}
