// Stand-in for the DevExpress document API (DevExpress.Pdf.Xmp): an XMP packet as plain System.Xml over
// its RDF, with only the members JALTELIO.API.Doc calls.
using System.Collections.Generic;
using System.Xml;

namespace DevExpress.Pdf.Xmp
{
    public class XmpValue
    {
        internal XmpValue(string value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class XmpDocument
    {
        private const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private const string EmptyPacket = "<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>" +
            "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"" + RdfNamespace + "\"/></x:xmpmeta><?xpacket end=\"w\"?>";

        private readonly XmlDocument _xml = new XmlDocument { PreserveWhitespace = true };
        private readonly Dictionary<string, string> _namespaces = new Dictionary<string, string>();

        public XmpDocument() : this(EmptyPacket)
        {
        }

        private XmpDocument(string packet)
        {
            _xml.LoadXml(packet.TrimStart('\uFEFF'));
        }

        public static XmpDocument FromString(string packet)
        {
            return new XmpDocument(packet);
        }

        public void RegisterNamespace(string uri, string prefix)
        {
            _namespaces[prefix] = uri;
        }

        /// <summary>
        /// The value of a simple property written "prefix:name", as an attribute or a child element
        /// of an rdf:Description; null when the packet has none.
        /// </summary>
        public XmpValue GetSimpleValue(string name)
        {
            string[] parts = name.Split(':');
            foreach (XmlElement description in _xml.GetElementsByTagName("Description", RdfNamespace))
            {
                // A registered prefix names its namespace; any other is matched as written in the packet.
                string uri;
                XmlNode node = _namespaces.TryGetValue(parts[0], out uri)
                    ? (XmlNode)description.GetAttributeNode(parts[1], uri) ?? description[parts[1], uri]
                    : (XmlNode)description.GetAttributeNode(name) ?? description[name];
                if (node != null)
                {
                    return new XmpValue(node.InnerText);
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the property in every rdf:Description and writes it into the first one.
        /// </summary>
        internal void SetSimpleValue(string uri, string name, string value)
        {
            string prefix = "ns";
            foreach (KeyValuePair<string, string> registered in _namespaces)
            {
                if (registered.Value == uri)
                {
                    prefix = registered.Key;
                }
            }

            XmlElement rdf = (XmlElement)_xml.GetElementsByTagName("RDF", RdfNamespace)[0];
            XmlElement target = null;
            foreach (XmlElement description in _xml.GetElementsByTagName("Description", RdfNamespace))
            {
                description.RemoveAttribute(name, uri);
                XmlElement old;
                while ((old = description[name, uri]) != null)
                {
                    description.RemoveChild(old);
                }
                target = target ?? description;
            }
            if (target == null)
            {
                target = (XmlElement)rdf.AppendChild(_xml.CreateElement("rdf", "Description", RdfNamespace));
                target.SetAttribute("about", RdfNamespace, string.Empty);
            }
            target.AppendChild(_xml.CreateElement(prefix, name, uri)).InnerText = value;
        }

        public override string ToString()
        {
            return _xml.OuterXml;
        }
    }

    public class CustomProperties
    {
        private readonly XmpDocument _document;
        private readonly string _uri;

        public CustomProperties(XmpDocument document, string uri)
        {
            _document = document;
            _uri = uri;
        }

        public string this[string name]
        {
            set { _document.SetSimpleValue(_uri, name, value); }
        }
    }
}
