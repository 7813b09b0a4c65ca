/*
 * Converts database column values to plain .NET values, mapping DBNull to an empty string, zero or
 * DateTime.MinValue, and escapes text for HTML display.
 */
using System;

namespace NSEC.Util
{
    public class DBHelper
    {
        //转换为string类型
        public static string GetString(object row)
        {
            // Only DBNull maps to an empty string; a null reference reaches ToString and throws.
            if (row != System.DBNull.Value)
                return row.ToString();
            else
                return "";
        }

        public static string GetTimeString(object row)
        {
            if (row == System.DBNull.Value)
            {
                return "";
            }
            else
            {
                string retStr = "";
                try
                {
                    // The direct cast accepts only boxed DateTime values; any other type throws
                    // and is caught, yielding an empty string.
                    retStr = Convert.ToDateTime((DateTime)row).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch
                {
                    retStr = "";
                }
                return retStr;
            }
        }

        public static int GetInt(object row)
        {
            // Convert parses strings and numeric types; non-numeric text or a value outside Int32
            // range throws.
            if (row != System.DBNull.Value)
                return Convert.ToInt32(row);
            else
                return 0;
        }

        public static long GetLong(object row)
        {
            if (row != System.DBNull.Value)
                return Convert.ToInt64(row);
            else
                return 0;
        }


        public static DateTime GetDateTime(object row)
        {
            // DateTime.MinValue is returned for DBNull, null, and text that TryParse cannot read
            // under the current culture.
            if (row == System.DBNull.Value || row == null)
                return DateTime.MinValue;

            if (row is DateTime)
            {
                return (DateTime)row;
            }

            DateTime result;
            if (DateTime.TryParse(row.ToString(), out result))
            {
                return result;
            }

            return DateTime.MinValue;
        }

        public static string SqliteEscape(string keyWord)
        {
            return keyWord;
        }

        public static string HtmlEncode(string theString)
        {
            // The ampersand is replaced first so entities added by later steps are not escaped
            // again.
            theString = theString.Replace("&", "&amp;");
            theString = theString.Replace(">", "&gt;");
            theString = theString.Replace("<", "&lt;");
            theString = theString.Replace(" ", "&nbsp;");
            theString = theString.Replace("\"", "&quot;");
            theString = theString.Replace("\\", "&#92;");
            theString = theString.Replace("'", "&#39;");
            theString = theString.Replace("\n", "<br/>");
            theString = theString.Replace("'", "&#39;");
            // Turns a CRLF, already rewritten to \r<br/> above, into <br> followed by CRLF, e.g.
            // a\r\nb becomes a<br>\r\nb.
            theString = theString.Replace("\r<br/>", "<br>\r\n");
            return theString;
        }
    }
}
