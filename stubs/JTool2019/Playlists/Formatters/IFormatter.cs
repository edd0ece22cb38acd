// Stand-in for the missing JTool2019 library: the contract between Playlist and the playlist file formats.
using System.Collections.Generic;
using System.Text;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Turns the text of a playlist file into its entries and back.
    /// </summary>
    public interface IFormatter
    {
        /// <summary>
        /// Encoding used to write the file, and to read it when it has no byte order mark.
        /// </summary>
        Encoding Encoding { get; }

        /// <summary>
        /// Returns the entries of a playlist file in order, as written in it (they may be relative).
        /// Throws when the text is not in this format.
        /// </summary>
        IList<string> Read(string text);

        /// <summary>
        /// Returns the text of a playlist file listing the given paths.
        /// </summary>
        string Write(IEnumerable<string> paths);
    }
}
