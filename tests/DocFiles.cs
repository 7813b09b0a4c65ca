using System;
using System.Collections.Generic;
using System.IO;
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

        private static string Stream(string entries, string content)
        {
            return "<<" + entries + "/Length " + content.Length + ">>\nstream\n" + content + "\nendstream";
        }
    }
}
