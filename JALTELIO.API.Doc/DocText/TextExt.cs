/*
 * Turns a document file into plain text by working out which format it really is and passing it to
 * the matching DocType converter. GetPureText builds an ordered list of candidate extensions: the
 * caller's hint, then what the file's leading bytes and, for ZIP files, its package parts suggest,
 * then the file's own extension. It tries each candidate in turn, and the first that converts
 * wins. For a candidate that differs from the file's extension, a temporary copy carrying that
 * extension is made and then deleted. ConvertByExtension routes each extension to the PDF,
 * spreadsheet, word-processing or presentation converter.
 */
using DevExpress.Spreadsheet;
using DevExpress.XtraRichEdit;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using JALTELIO.API.Doc.DocText.DocType;
namespace JALTELIO.API.Doc.DocText
{
    public class TextExt
    {
        // totally supported format
        private static readonly Dictionary<string, object> ExcelFormat = new Dictionary<string, object>
        {
            {".xlsx", DevExpress.Spreadsheet.DocumentFormat.Xlsx},
            {".xls", DevExpress.Spreadsheet.DocumentFormat.Xls},
            {".csv", DevExpress.Spreadsheet.DocumentFormat.Csv},
            {".xlsm", DevExpress.Spreadsheet.DocumentFormat.Xlsm},
            {".xlt", DevExpress.Spreadsheet.DocumentFormat.Xlt},
            {".xltx", DevExpress.Spreadsheet.DocumentFormat.Xltx},
            {".xltm", DevExpress.Spreadsheet.DocumentFormat.Xltm},
            {".xlsb", DevExpress.Spreadsheet.DocumentFormat.Xlsb},
            {".et", ""},
            {".ett", ""}
        };

        private static readonly Dictionary<string, object> WordFormat = new Dictionary<string, object>
        {
            { ".doc", DevExpress.XtraRichEdit.DocumentFormat.Doc},
            { ".docx", DevExpress.XtraRichEdit.DocumentFormat.OpenXml},
            { ".rtf", DevExpress.XtraRichEdit.DocumentFormat.Rtf },
            { ".odt", DevExpress.XtraRichEdit.DocumentFormat.OpenDocument },
            { ".epub", DevExpress.XtraRichEdit.DocumentFormat.ePub},
            { ".docm", DevExpress.XtraRichEdit.DocumentFormat.Docm},
            { ".dotm", DevExpress.XtraRichEdit.DocumentFormat.Dotm},
            { ".dotx", DevExpress.XtraRichEdit.DocumentFormat.Dotx},
            { ".dot", DevExpress.XtraRichEdit.DocumentFormat.Dot},
            { ".wps", ""},
            { ".wpt", ""}
        };

        private static readonly Dictionary<string, object> PptFormat = new Dictionary<string, object>
        {
            { ".pptx",   ""},
            { ".pptm",   ""},
            { ".potx",   ""},
            { ".potm",   ""},
            { ".ppsm",   ""},
            { ".ppsx",   ""},
            { ".ppam",   ""},
        };

        private static readonly Dictionary<string, object> PptFormat2 = new Dictionary<string, object>
        {
            { ".odp",   ""},
            { ".ppt",   ""},
            { ".ppa",   ""},
            { ".pot",   ""},
            { ".pps",   ""},
        };

        /// <summary>
        /// E.g. "data.tmp" with a ZIP header holding /xl/workbook.xml and no hint gives candidates
        /// .xlsx and then .tmp; .xlsx is tried on a temporary .xlsx copy, and .tmp only if that
        /// fails.
        /// </summary>
        public static string GetPureText(string file, string extension = null)
        {
            Exception lastException = null;

            // Candidates are resolved before the loop, so a missing or unreadable file throws
            // straight from content detection instead of being collected.
            foreach (string candidateExtension in ResolveExtensionCandidates(file, extension))
            {
                try
                {
                    // The using block deletes any temporary copy as soon as conversion returns or
                    // throws.
                    using (TypedFilePath typedFile = TypedFilePath.Create(file, candidateExtension))
                    {
                        return ConvertByExtension(typedFile.Path, candidateExtension);
                    }
                }
                catch (Exception ex)
                {
                    // A failed candidate is remembered and the next one tried; when all fail, the
                    // exception from the last candidate tried is rethrown.
                    lastException = ex;
                }
            }

            // An empty candidate list, e.g. no hint, no recognised header and no file extension,
            // ends in the generic unsupported-type error.
            throw lastException ?? new Exception("unsupported file type");
        }

        private static string ConvertByExtension(string file, string extension)
        {
            // Candidates are already lower-case with a leading dot, so these exact comparisons and
            // dictionary lookups match whatever casing the caller used.
            if (extension.Equals(".pdf"))
            {
                return Pdf.Convert(file);
            }

            if (ExcelFormat.ContainsKey(extension))
            {
                object format = ExcelFormat[extension];
                // An entry whose value is not a load format skips this branch and can reach the
                // unsupported-type error below.
                if (format is DevExpress.Spreadsheet.DocumentFormat)
                {
                    return Excel.Convert(file, (DevExpress.Spreadsheet.DocumentFormat)format);
                }
            }

            if (WordFormat.ContainsKey(extension))
            {
                object format = WordFormat[extension];
                if (format is DevExpress.XtraRichEdit.DocumentFormat)
                {
                    return Word.Convert(file, (DevExpress.XtraRichEdit.DocumentFormat)format);
                }
            }

            if (PptFormat.ContainsKey(extension))
            {
                return Ppt.Convert(file);
            }

            throw new Exception("unsupported file type:" + extension);
        }

        /// <summary>
        /// Order matters because GetPureText stops at the first success. AddCandidate drops blanks
        /// and repeats, so the hint "PDF" on a real "x.pdf" yields only .pdf.
        /// </summary>
        private static IEnumerable<string> ResolveExtensionCandidates(string file, string requestedExtension)
        {
            List<string> candidates = new List<string>();
            AddCandidate(candidates, NormalizeExtension(requestedExtension));

            foreach (string extension in DetectExtensionsFromContent(file))
            {
                AddCandidate(candidates, extension);
            }

            AddCandidate(candidates, NormalizeExtension(Path.GetExtension(file)));
            return candidates;
        }

        private static void AddCandidate(List<string> candidates, string extension)
        {
            extension = NormalizeExtension(extension);
            if (string.IsNullOrEmpty(extension))
            {
                return;
            }

            if (!candidates.Contains(extension))
            {
                candidates.Add(extension);
            }
        }

        private static IEnumerable<string> DetectExtensionsFromContent(string file)
        {
            List<string> extensions = new List<string>();
            byte[] header = new byte[8];
            int read;

            // Only the first 8 bytes are read, and FileShare.ReadWrite allows reading a file that
            // another process still has open for writing.
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                read = stream.Read(header, 0, header.Length);
            }

            // A PDF or RTF signature is decisive and returns a single candidate without further
            // checks.
            if (read >= 4 && header[0] == 0x25 && header[1] == 0x50 && header[2] == 0x44 && header[3] == 0x46)
            {
                extensions.Add(".pdf");
                return extensions;
            }

            if (read >= 5 && header[0] == 0x7B && header[1] == 0x5C && header[2] == 0x72 && header[3] == 0x74 && header[4] == 0x66)
            {
                extensions.Add(".rtf");
                return extensions;
            }

            // A ZIP-based file is identified by the package part it contains, and a ZIP that is
            // not a recognised package contributes nothing.
            if (IsZipHeader(header, read))
            {
                AddCandidate(extensions, DetectOpenXmlExtension(file));
            }
            else if (IsOleCompoundHeader(header, read))
            {
                // The compound-file header alone cannot tell documents from workbooks, so
                // word-processing is tried before spreadsheet.
                extensions.Add(".doc");
                extensions.Add(".xls");
            }

            return extensions;
        }

        private static bool IsZipHeader(byte[] header, int read)
        {
            return read >= 4 &&
                   header[0] == 0x50 && header[1] == 0x4B &&
                   (header[2] == 0x03 || header[2] == 0x05 || header[2] == 0x07) &&
                   (header[3] == 0x04 || header[3] == 0x06 || header[3] == 0x08);
        }

        private static bool IsOleCompoundHeader(byte[] header, int read)
        {
            return read >= 8 &&
                   header[0] == 0xD0 && header[1] == 0xCF && header[2] == 0x11 && header[3] == 0xE0 &&
                   header[4] == 0xA1 && header[5] == 0xB1 && header[6] == 0x1A && header[7] == 0xE1;
        }

        /// <summary>
        /// Looks for the main part of a word-processing, spreadsheet or presentation package by its
        /// part URI; the first matching part in enumeration order decides.
        /// </summary>
        private static string DetectOpenXmlExtension(string file)
        {
            try
            {
                using (Package package = Package.Open(file, FileMode.Open, FileAccess.Read))
                {
                    foreach (PackagePart part in package.GetParts())
                    {
                        string uri = part.Uri.OriginalString.ToLowerInvariant();
                        if (uri == "/word/document.xml")
                        {
                            return ".docx";
                        }
                        if (uri == "/xl/workbook.xml")
                        {
                            return ".xlsx";
                        }
                        if (uri == "/ppt/presentation.xml")
                        {
                            return ".pptx";
                        }
                    }
                }
            }
            catch
            {
            }

            // Any error opening the package, or a package with none of these parts, yields an
            // empty string, which AddCandidate ignores.
            return string.Empty;
        }

        private static string NormalizeExtension(string extension)
        {
            // E.g. ' "PDF" ' becomes ".pdf" and "docx" becomes ".docx"; null or blank becomes
            // empty, which callers treat as no candidate.
            extension = (extension ?? string.Empty).Trim().Trim('"').ToLowerInvariant();
            if (extension.Length > 0 && extension[0] != '.')
            {
                extension = "." + extension;
            }
            return extension;
        }
        
        /// <summary>
        /// Gives a converter a path that ends in the chosen extension; when a copy was needed,
        /// Dispose removes it.
        /// </summary>
        private sealed class TypedFilePath : IDisposable
        {
            private readonly string _temporaryFile;

            private TypedFilePath(string path, string temporaryFile)
            {
                Path = path;
                _temporaryFile = temporaryFile;
            }

            public string Path { get; private set; }

            public static TypedFilePath Create(string file, string extension)
            {
                // A file that already ends in the candidate extension, compared after normalising,
                // is used in place, and nothing is deleted later.
                if (NormalizeExtension(System.IO.Path.GetExtension(file)) == extension)
                {
                    return new TypedFilePath(file, null);
                }

                // A GUID-based name in the temp folder gives each call its own copy.
                string tempFile = System.IO.Path.Combine(
                    System.IO.Path.GetTempPath(),
                    "zalravia_text_" + Guid.NewGuid().ToString("N") + extension);
                File.Copy(file, tempFile, true);
                return new TypedFilePath(tempFile, tempFile);
            }

            public void Dispose()
            {
                if (string.IsNullOrEmpty(_temporaryFile))
                {
                    return;
                }

                // A failed delete is ignored, so cleanup never replaces the conversion result or
                // its exception.
                try
                {
                    File.Delete(_temporaryFile);
                }
                catch
                {
                }
            }
        }
    }
}
