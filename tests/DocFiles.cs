using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Security.Tests
{
    /// <summary>
    /// Makes the documents the tests read: OpenXml files and PDFs with text.
    /// </summary>
    internal static class DocFiles
    {
        internal static string Docx(string path, params string[] paragraphs)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var body = new W.Body();
                foreach (string text in paragraphs)
                {
                    body.AppendChild(new W.Paragraph(new W.Run(new W.Text(text))));
                }
                doc.AddMainDocumentPart().Document = new W.Document(body);
            }
            return path;
        }

        /// <summary>
        /// One sheet whose rows hold the given values (strings inline, numbers as numbers).
        /// </summary>
        internal static string Xlsx(string path, params object[][] rows)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbook = doc.AddWorkbookPart();
                WorksheetPart sheetPart = workbook.AddNewPart<WorksheetPart>();
                var data = new S.SheetData();
                foreach (object[] values in rows)
                {
                    var row = new S.Row();
                    foreach (object value in values)
                    {
                        row.AppendChild(value is string
                            ? new S.Cell { DataType = S.CellValues.InlineString, InlineString = new S.InlineString(new S.Text((string)value)) }
                            : new S.Cell { CellValue = new S.CellValue(System.Convert.ToDouble(value)) });
                    }
                    data.AppendChild(row);
                }
                sheetPart.Worksheet = new S.Worksheet(data);
                workbook.Workbook = new S.Workbook(new S.Sheets(new S.Sheet { Name = "Sheet1", SheetId = 1, Id = workbook.GetIdOfPart(sheetPart) }));
            }
            return path;
        }

        /// <summary>
        /// One slide per entry, each with one text box of the given paragraphs.
        /// </summary>
        internal static string Pptx(string path, params string[][] slides)
        {
            using (PresentationDocument doc = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
            {
                PresentationPart presentation = doc.AddPresentationPart();
                var ids = new P.SlideIdList();
                uint id = 256;
                foreach (string[] paragraphs in slides)
                {
                    SlidePart slidePart = presentation.AddNewPart<SlidePart>();
                    var textBody = new P.TextBody(new A.BodyProperties());
                    foreach (string text in paragraphs)
                    {
                        textBody.AppendChild(new A.Paragraph(new A.Run(new A.Text(text))));
                    }
                    slidePart.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(textBody))));
                    ids.AppendChild(new P.SlideId { Id = id++, RelationshipId = presentation.GetIdOfPart(slidePart) });
                }
                presentation.Presentation = new P.Presentation(ids);
            }
            return path;
        }

        /// <summary>
        /// A PDF with one page per entry, each page of the given size in points carrying its text in
        /// Helvetica, and with the given XMP packet as its catalog's /Metadata where one is given.
        /// </summary>
        internal static string Pdf(string path, double width, double height, string xmp, params string[] pages)
        {
            var objects = new List<string>();
            int count = pages.Length;
            string kids = string.Join(" ", Enumerable.Range(0, count).Select(i => (4 + 2 * i) + " 0 R"));
            objects.Add("<</Type/Catalog/Pages 2 0 R" + (xmp == null ? "" : "/Metadata " + (4 + 2 * count) + " 0 R") + ">>");
            objects.Add("<</Type/Pages/Kids[" + kids + "]/Count " + count + ">>");
            objects.Add("<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>");
            foreach (string text in pages)
            {
                objects.Add(FormattableString.Invariant($"<</Type/Page/Parent 2 0 R/MediaBox[0 0 {width} {height}]/Resources<</Font<</F1 3 0 R>>>>/Contents {objects.Count + 2} 0 R>>"));
                objects.Add(Stream("", FormattableString.Invariant($"BT /F1 14 Tf 72 {height - 100} Td ({text}) Tj ET")));
            }
            if (xmp != null)
            {
                objects.Add(Stream("/Type/Metadata/Subtype/XML", xmp));
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append(offset.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<</Size ").Append(objects.Count + 1).Append("/Root 1 0 R>>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            return path;
        }

        internal static string Pdf(string path, params string[] pages)
        {
            return Pdf(path, 595, 842, null, pages);
        }

        /// <summary>
        /// An .rtf, .odt or .epub (by the path's extension) of a first and a second paragraph: the RTF
        /// escapes non-ASCII characters as \'hh, the .odt makes the first a heading, the .epub puts both
        /// in one chapter.
        /// </summary>
        internal static string WordText(string path, string first, string second)
        {
            switch (Path.GetExtension(path))
            {
                case ".rtf":
                    string escaped = string.Concat(second.Select(c => c > 127 ? "\\'" + ((int)c).ToString("x2") : c.ToString()));
                    File.WriteAllText(path, @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}{\info{\creatim\yr2026\mo12\dy14\hr9\min30}}\f0 " +
                        first + @"\par " + escaped + @"\par}", Encoding.ASCII);
                    return path;
                case ".odt":
                    return Zip(path, "mimetype", "application/vnd.oasis.opendocument.text", "content.xml",
                        "<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\">" +
                        "<office:body><office:text><text:h text:outline-level=\"1\">" + first + "</text:h><text:p>" + second + "</text:p></office:text></office:body></office:document-content>");
                default:
                    return Zip(path, "mimetype", "application/epub+zip",
                        "META-INF/container.xml", "<container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles>" +
                        "<rootfile full-path=\"content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>",
                        "content.opf", "<package xmlns=\"http://www.idpf.org/2007/opf\" version=\"3.0\" unique-identifier=\"id\">" +
                        "<metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><dc:identifier id=\"id\">memo</dc:identifier><dc:title>Memo</dc:title></metadata>" +
                        "<manifest><item id=\"nav\" href=\"nav.xhtml\" media-type=\"application/xhtml+xml\" properties=\"nav\"/>" +
                        "<item id=\"c1\" href=\"c1.xhtml\" media-type=\"application/xhtml+xml\"/></manifest><spine><itemref idref=\"c1\"/></spine></package>",
                        "nav.xhtml", Xhtml("<nav xmlns:epub=\"http://www.idpf.org/2007/ops\" epub:type=\"toc\"><ol><li><a href=\"c1.xhtml\">Memo</a></li></ol></nav>"),
                        "c1.xhtml", Xhtml("<p>" + first + "</p><p>" + second + "</p>"));
            }
        }

        private static string Xhtml(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>Memo</title></head><body>" + body + "</body></html>";
        }

        /// <summary>
        /// A zip of the given entries, each a name followed by its UTF-8 text, in that order.
        /// </summary>
        private static string Zip(string path, params string[] namesAndTexts)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(namesAndTexts[i]).Open()))
                    {
                        writer.Write(namesAndTexts[i + 1]);
                    }
                }
            }
            return path;
        }

        private static string Stream(string entries, string content)
        {
            return "<<" + entries + "/Length " + content.Length + ">>\nstream\n" + content + "\nendstream";
        }
    }
}
