using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig.Writer;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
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
        /// A PDF with one page per entry, each page of the given size in points carrying its text.
        /// </summary>
        internal static string Pdf(string path, double width, double height, params string[] pages)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string text in pages)
            {
                PdfPageBuilder page = builder.AddPage(width, height);
                page.AddText(text, 14, new UglyToad.PdfPig.Core.PdfPoint(72, height - 100), font);
            }
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        internal static string Pdf(string path, params string[] pages)
        {
            return Pdf(path, 595, 842, pages);
        }
    }
}
