// Stand-in for the missing JTool2019 library: ASX playlists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// ASX 3.0: an asx root with an entry holding a ref href for each path.
    /// Element and attribute names are matched without regard to case on read; the first ref of each entry is taken.
    /// </summary>
    public class AsxFormatter : IFormatter
    {
        public Encoding Encoding { get; } = new UTF8Encoding(false);

        public IList<string> Read(string text)
        {
            var root = XDocument.Parse(text).Root;
            if (!IsNamed(root, "asx"))
            {
                throw new InvalidDataException("Not an ASX document.");
            }

            var paths = new List<string>();
            foreach (var entry in root.Elements().Where(e => IsNamed(e, "entry")))
            {
                var href = entry.Elements()
                    .Where(e => IsNamed(e, "ref"))
                    .SelectMany(e => e.Attributes())
                    .FirstOrDefault(a => a.Name.LocalName.Equals("href", StringComparison.OrdinalIgnoreCase));
                if (href != null)
                {
                    paths.Add(href.Value.Trim());
                }
            }
            return paths;
        }

        public string Write(IEnumerable<string> paths)
        {
            var root = new XElement("asx",
                new XAttribute("version", "3.0"),
                paths.Select(p => new XElement("entry", new XElement("ref", new XAttribute("href", p)))));
            return root.ToString() + "\r\n";
        }

        private static bool IsNamed(XElement element, string name)
        {
            return element.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
