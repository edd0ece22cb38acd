// Stand-in for the missing JTool2019 library: loading and saving an object to a JSON file.
using JTool.FileSystems.Formatters;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace JTool.FileSystems.PropertyControllers
{
    /// <summary>
    /// Loads and saves an object of type T to a file through a <see cref="JsonFormatter"/>.
    /// </summary>
    public class PropertyController<T> : IPropertyController<T>
    {
        private readonly JsonFormatter _formatter;

        public PropertyController(JsonFormatter formatter)
        {
            _formatter = formatter;
        }

        public T LoadProperty(string file, Encoding encoding = null, StreamingContext? context = null)
        {
            var text = File.ReadAllText(file, encoding ?? new UTF8Encoding(false));
            return (T)_formatter.Deserialize(text, context ?? new StreamingContext(StreamingContextStates.Persistence));
        }

        public void SaveProperty(T property, string file, bool overwrite, Encoding encoding = null, StreamingContext? context = null)
        {
            // The text is made first, so a failure while serializing leaves the file untouched.
            var text = _formatter.Serialize(property, context ?? new StreamingContext(StreamingContextStates.Persistence));
            using (var stream = new FileStream(file, overwrite ? FileMode.Create : FileMode.CreateNew))
            using (var writer = new StreamWriter(stream, encoding ?? new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }
    }
}
