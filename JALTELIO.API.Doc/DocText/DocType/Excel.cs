/*
 * Extracts the visible text of a spreadsheet by loading it into a DevExpress Workbook in the given
 * format and walking each worksheet's used data range. Each non-empty cell's DisplayText is
 * appended on its own line, sheet by sheet. The workbook is disposed whether or not loading
 * succeeds.
 */
using System;
using System.Text;
using DevExpress.Spreadsheet;

namespace JALTELIO.API.Doc.DocText.DocType
{
    internal class Excel
    {
        /// <summary>
        ///     convert excel doc to text
        /// </summary>
        /// <param name="file">file abs path</param>
        /// <param name="format"></param>
        /// <returns></returns>
        internal static string Convert(string file, DevExpress.Spreadsheet.DocumentFormat format)
        {
            var sb = new StringBuilder();
            var wb = new Workbook();
            try
            {
                //load file
                wb.LoadDocument(file, format);

                foreach (Worksheet sheet in wb.Worksheets)
                {
                    foreach (Cell cell in sheet.GetDataRange().ExistingCells)
                    {
                        // Empty cells are skipped, so blank cells and sheet boundaries add no
                        // empty lines.
                        if (!string.IsNullOrEmpty(cell.DisplayText))
                        {
                            sb.Append(cell.DisplayText + Environment.NewLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only an error hit before any text was collected reaches the caller; a file that
                // fails to load is rethrown, while a fault on a later sheet keeps the text of
                // earlier sheets.
                if (sb.Length == 0)
                {
                    throw e;
                }

                //获取到部分数据 直接返回
            }
            finally
            {
                //close file
                wb.Dispose();
            }
            
            return sb.ToString();
        }
    }
}
