// Stand-in for the DevExpress document API: the custom XML parts of an OpenXml document or workbook,
// read from and written to the package through DocumentFormat.OpenXml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;

namespace DevExpress.Office
{
    public class StoredXmlPart : DevExpress.Spreadsheet.ICustomXmlPart, DevExpress.XtraRichEdit.API.Native.ICustomXmlPart
    {
        internal StoredXmlPart(string relationshipId, XmlDocument document)
        {
            RelationshipId = relationshipId;
            CustomXmlPartDocument = document;
        }

        /// <summary>
        /// The part's id in the package it was read from; null for a part added since.
        /// </summary>
        internal string RelationshipId { get; private set; }

        /// <summary>
        /// Changes made to this document are what saving writes back.
        /// </summary>
        public XmlDocument CustomXmlPartDocument { get; private set; }
    }

    public class CustomXmlPartCollection : IEnumerable<StoredXmlPart>
    {
        private readonly List<StoredXmlPart> _parts = new List<StoredXmlPart>();

        public void Add(XmlDocument document)
        {
            _parts.Add(new StoredXmlPart(null, (XmlDocument)document.Clone()));
        }

        /// <summary>
        /// Reads the parts of the package's main part (the main document part of a Word document,
        /// the workbook part of a workbook).
        /// </summary>
        internal void Load(byte[] content, Func<Stream, bool, OpenXmlPackage> open)
        {
            using (var stream = new MemoryStream(content))
            using (OpenXmlPackage package = open(stream, false))
            {
                Load(MainPart(package));
            }
        }

        /// <summary>
        /// Writes the package, with these parts saved into its main part, to file.
        /// </summary>
        internal void Save(byte[] content, string file, Func<Stream, bool, OpenXmlPackage> open)
        {
            using (var stream = new MemoryStream())
            {
                stream.Write(content, 0, content.Length);
                using (OpenXmlPackage package = open(stream, true))
                {
                    Save(MainPart(package));
                }
                File.WriteAllBytes(file, stream.ToArray());
            }
        }

        private static OpenXmlPartContainer MainPart(OpenXmlPackage package)
        {
            var word = package as WordprocessingDocument;
            return word != null ? (OpenXmlPartContainer)word.MainDocumentPart : ((SpreadsheetDocument)package).WorkbookPart;
        }

        private void Load(OpenXmlPartContainer container)
        {
            _parts.Clear();
            foreach (CustomXmlPart part in container.GetPartsOfType<CustomXmlPart>())
            {
                var document = new XmlDocument();
                using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
                {
                    document.Load(stream);
                }
                _parts.Add(new StoredXmlPart(container.GetIdOfPart(part), document));
            }
        }

        private void Save(OpenXmlPartContainer container)
        {
            foreach (StoredXmlPart stored in _parts)
            {
                CustomXmlPart part = stored.RelationshipId == null
                    ? container.AddNewPart<CustomXmlPart>("application/xml", null)
                    : (CustomXmlPart)container.GetPartById(stored.RelationshipId);
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(stored.CustomXmlPartDocument.OuterXml)))
                {
                    part.FeedData(stream);
                }
            }
        }

        public IEnumerator<StoredXmlPart> GetEnumerator()
        {
            return _parts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
