// Stand-in for the DevExpress document API (DevExpress.Spreadsheet): only the members JALTELIO.API.Doc
// calls. Workbooks are read through ExcelDataReader, their custom XML parts through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DevExpress.Office;
using DocumentFormat.OpenXml.Packaging;
using ExcelDataReader;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat
    {
        Xlsx,
        Xls,
        Csv,
        Xlsm,
        Xlt,
        Xltx,
        Xltm,
        Xlsb
    }

    public interface ICustomXmlPart
    {
        XmlDocument CustomXmlPartDocument { get; }
    }

    public class WorkbookImportOptions
    {
        /// <summary>
        /// The stand-in always throws on a workbook it cannot read.
        /// </summary>
        public bool ThrowExceptionOnInvalidDocument { get; set; }
    }

    public class WorkbookOptions
    {
        public WorkbookImportOptions Import { get; } = new WorkbookImportOptions();
    }

    public class Cell
    {
        internal Cell(string displayText)
        {
            DisplayText = displayText;
        }

        /// <summary>
        /// The cell's value as text.
        /// </summary>
        public string DisplayText { get; private set; }
    }

    public class CellRange
    {
        internal CellRange(List<Cell> cells)
        {
            ExistingCells = cells;
        }

        /// <summary>
        /// The non-empty cells, in row order.
        /// </summary>
        public IEnumerable<Cell> ExistingCells { get; private set; }
    }

    public class Worksheet
    {
        internal readonly List<Cell> Cells = new List<Cell>();

        public CellRange GetDataRange()
        {
            return new CellRange(Cells);
        }
    }

    public class Workbook : IDisposable
    {
        private readonly List<Worksheet> _worksheets = new List<Worksheet>();
        private byte[] _content;
        private DocumentFormat _format;

        public WorkbookOptions Options { get; } = new WorkbookOptions();

        /// <summary>
        /// The workbook part's custom XML parts (OpenXml workbooks only).
        /// </summary>
        public CustomXmlPartCollection CustomXmlParts { get; private set; } = new CustomXmlPartCollection();

        public IList<Worksheet> Worksheets
        {
            get { return _worksheets; }
        }

        public void LoadDocument(string file, DocumentFormat format)
        {
            Load(File.ReadAllBytes(file), format);
        }

        /// <summary>
        /// The format comes from the content: a ZIP package is Xlsx, an OLE file Xls, anything else Csv.
        /// </summary>
        public void LoadDocument(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                LoadDocument(stream);
            }
        }

        public void LoadDocument(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] content = buffer.ToArray();
            bool zip = content.Length >= 4 && content[0] == 0x50 && content[1] == 0x4B;
            bool ole = content.Length >= 8 && content[0] == 0xD0 && content[1] == 0xCF && content[2] == 0x11 && content[3] == 0xE0;
            Load(content, zip ? DocumentFormat.Xlsx : ole ? DocumentFormat.Xls : DocumentFormat.Csv);
        }

        /// <summary>
        /// Writes the workbook with its custom XML parts; only OpenXml workbooks can be written.
        /// </summary>
        public void SaveDocument(string file)
        {
            if (!IsOpenXml(_format))
            {
                throw new NotSupportedException("Workbooks in the " + _format + " format cannot be saved.");
            }
            CustomXmlParts.Save(_content, file, SpreadsheetDocument.Open);
        }

        private void Load(byte[] content, DocumentFormat format)
        {
            ReadWorksheets(content, format);
            var parts = new CustomXmlPartCollection();
            if (IsOpenXml(format))
            {
                parts.Load(content, SpreadsheetDocument.Open);
            }
            _content = content;
            _format = format;
            CustomXmlParts = parts;
        }

        private static bool IsOpenXml(DocumentFormat format)
        {
            return format == DocumentFormat.Xlsx || format == DocumentFormat.Xlsm ||
                   format == DocumentFormat.Xltx || format == DocumentFormat.Xltm;
        }

        private void ReadWorksheets(byte[] content, DocumentFormat format)
        {
            _worksheets.Clear();
            using (var stream = new MemoryStream(content))
            using (IExcelDataReader reader = format == DocumentFormat.Csv
                       ? ExcelReaderFactory.CreateCsvReader(stream)
                       : ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var sheet = new Worksheet();
                    while (reader.Read())
                    {
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            string text = Convert.ToString(reader.GetValue(column), CultureInfo.CurrentCulture);
                            if (!string.IsNullOrEmpty(text))
                            {
                                sheet.Cells.Add(new Cell(text));
                            }
                        }
                    }
                    _worksheets.Add(sheet);
                } while (reader.NextResult());
            }
        }

        public void Dispose()
        {
            _worksheets.Clear();
        }
    }
}
