// Stand-in for the missing JTool2019 library: loading and saving an object to a file.
using System.Runtime.Serialization;
using System.Text;

namespace JTool.FileSystems.PropertyControllers
{
    /// <summary>
    /// Loads and saves an object of type T to a file.
    /// </summary>
    public interface IPropertyController<T>
    {
        /// <summary>
        /// Reads the object from the file. Throws when the file cannot be read or parsed.
        /// </summary>
        /// <param name="encoding">Text encoding when the file has no byte order mark; null means UTF-8.</param>
        /// <param name="context">Context handed to ISerializable members; null means a persistence context.</param>
        T LoadProperty(string file, Encoding encoding = null, StreamingContext? context = null);

        /// <summary>
        /// Writes the object to the file. Throws an IOException when the file exists and overwrite is false.
        /// </summary>
        /// <param name="encoding">Text encoding; null means UTF-8 without a byte order mark.</param>
        /// <param name="context">Context handed to ISerializable members; null means a persistence context.</param>
        void SaveProperty(T property, string file, bool overwrite, Encoding encoding = null, StreamingContext? context = null);
    }
}
