// Stand-in for the missing JTool2019 library: Windows Media Player playlists (.wpl).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// WPL: a wpl processing instruction and a smil document whose body/seq holds a media src for each path.
    /// </summary>
    public class WplFormatter : IFormatter
    {
        public Encoding Encoding { get; } = new UTF8Encoding(false);

        public IList<string> Read(string text)
        {
            var root = XDocument.Parse(text).Root;
            if (root.Name.LocalName != "smil")
            {
                throw new InvalidDataException("Not a WPL document.");
            }

            return root.Descendants()
                .Where(e => e.Name.LocalName == "media")
                .Select(e => (string)e.Attribute("src"))
                .Where(src => src != null)
                .ToList();
        }

        public string Write(IEnumerable<string> paths)
        {
            var document = new XDocument(
                new XProcessingInstruction("wpl", "version=\"1.0\""),
                new XElement("smil",
                    new XElement("head"),
                    new XElement("body",
                        new XElement("seq", paths.Select(p => new XElement("media", new XAttribute("src", p)))))));
            return document.ToString() + "\r\n";
        }
    }
}
