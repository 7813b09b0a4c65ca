// Stand-in for the DevExpress document API (DevExpress.Spreadsheet): only the members JALTELIO.API.Doc
// calls. Workbooks are read through ExcelDataReader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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

        public IList<Worksheet> Worksheets
        {
            get { return _worksheets; }
        }

        public void LoadDocument(string file, DocumentFormat format)
        {
            ReadWorksheets(File.ReadAllBytes(file), format);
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
