// Stand-in for the missing JTool2019 library: XSPF playlists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// XSPF version 1: a trackList with a track location for each path, written as file URIs.
    /// On read, file URIs become local paths, other absolute URIs stay as they are and relative
    /// references are unescaped into relative paths.
    /// </summary>
    public class XspfFormatter : IFormatter
    {
        private static readonly XNamespace Ns = "http://xspf.org/ns/0/";

        public Encoding Encoding { get; } = new UTF8Encoding(false);

        public IList<string> Read(string text)
        {
            var root = XDocument.Parse(text).Root;
            if (root.Name.LocalName != "playlist")
            {
                throw new InvalidDataException("Not an XSPF document.");
            }

            var paths = new List<string>();
            foreach (var track in root.Elements().Where(e => e.Name.LocalName == "trackList").Elements())
            {
                var location = track.Elements().FirstOrDefault(e => e.Name.LocalName == "location");
                if (location == null)
                {
                    continue;
                }

                var value = location.Value.Trim();
                if (Uri.TryCreate(value, UriKind.Absolute, out var uri))
                {
                    paths.Add(uri.IsFile ? uri.LocalPath : value);
                }
                else
                {
                    paths.Add(Uri.UnescapeDataString(value).Replace('/', Path.DirectorySeparatorChar));
                }
            }
            return paths;
        }

        public string Write(IEnumerable<string> paths)
        {
            var document = new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                new XElement(Ns + "playlist",
                    new XAttribute("version", "1"),
                    new XElement(Ns + "trackList",
                        paths.Select(p => new XElement(Ns + "track", new XElement(Ns + "location", new Uri(p).AbsoluteUri))))));
            return document.Declaration + "\r\n" + document.ToString() + "\r\n";
        }
    }
}
