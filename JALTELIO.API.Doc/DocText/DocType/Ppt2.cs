/*
 * Returns an empty string for every file, whatever its content.
 */
namespace JALTELIO.API.Doc.DocText.DocType
{
    internal class Ppt2
    {
        internal static string Convert(string file)
        {
            return string.Empty;
        }
    }
}
