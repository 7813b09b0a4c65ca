/*
 * Builds ZIP archives from a file list or a directory tree and extracts archives into a folder,
 * reporting success as a bool. The create methods delete any existing destination first, then
 * write entry names in UTF-8. Extraction resolves each entry against the target root, refuses
 * entries that would land outside it, and collects written file paths in the caller's list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace NSEC.Util
{
    public class CompressionHelper
    {
        /// <summary>
        /// Entries are flattened to bare file names, so two sources with the same name in different
        /// folders both go in under that name; paths that do not exist are skipped silently.
        /// </summary>
        public static bool CreateZipByFiles(List<string> sources, string destinationZipFilePath)
        {
            if (sources == null || sources.Count == 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(destinationZipFilePath))
            {
                return false;
            }

            // Deletion happens outside the try, so a locked destination throws instead of
            // returning false.
            if (File.Exists(destinationZipFilePath))
            {
                File.Delete(destinationZipFilePath);
            }

            try
            {
                using (var zipToOpen = new FileStream(destinationZipFilePath, FileMode.Create))
                {
                    using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create, false, Encoding.UTF8))
                    {
                        foreach (string filePath in sources)
                        {
                            if (File.Exists(filePath))
                            {
                                string relativePath = Path.GetFileName(filePath);
                                archive.CreateEntryFromFile(filePath, relativePath);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure while writing returns false; the partly written destination file is
                // left on disk.
                return false;
            }

            return true;
        }

        public static bool CreateZip(string sourceFilePath, string destinationZipFilePath)
        {
            if (string.IsNullOrEmpty(sourceFilePath))
            {
                return false;
            }

            if (!Directory.Exists(sourceFilePath))
            {
                return false;
            }

            // Without a destination the archive goes beside the directory, e.g. C:\data gives
            // C:\data.zip.
            if (string.IsNullOrEmpty(destinationZipFilePath))
            {
                destinationZipFilePath = $"{sourceFilePath}.zip";
            }

            if (File.Exists(destinationZipFilePath))
            {
                File.Delete(destinationZipFilePath);
            }

            try
            {
                using (var zipToOpen = new FileStream(destinationZipFilePath, FileMode.Create))
                {
                    using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create, false, Encoding.UTF8))
                    {
                        DirectoryInfo directory = new DirectoryInfo(sourceFilePath);
                        // Trailing separators are trimmed so that Length + 1 below skips exactly
                        // one separator. For example, basePath C:\data and file C:\data\sub\a.txt
                        // give entry sub\a.txt. Only files are added, so empty subfolders are not
                        // recorded.
                        string basePath = directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                        // Add all files, including those in subdirectories
                        foreach (FileInfo file in directory.GetFiles("*", SearchOption.AllDirectories))
                        {
                            // Calculate the relative path within the ZIP
                            string relativePath = file.FullName.Substring(basePath.Length + 1);
                            archive.CreateEntryFromFile(file.FullName, relativePath);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// extractedFiles must be non-null; files are appended as written and stay listed even when
        /// a later entry makes the method return false.
        /// </summary>
        public static bool ExtractZipFile(string zipFilePath, string extractPath, ref List<string> extractedFiles)
        {
            if (string.IsNullOrEmpty(zipFilePath) ||
                string.IsNullOrEmpty(extractPath))
            {
                return false;
            }

            if (!File.Exists(zipFilePath))
            {
                return false;
            }

            try
            {
                string fullExtractPath = Path.GetFullPath(extractPath);
                // The trailing separator makes the prefix check exact: without it, root C:\out
                // would also accept C:\out2\x.
                if (!fullExtractPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullExtractPath += Path.DirectorySeparatorChar;
                }

                using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // GetFullPath resolves ".." segments in entry names, so the StartsWith
                        // check compares the real target.
                        string destinationPath = Path.GetFullPath(Path.Combine(fullExtractPath, entry.FullName));

                        if (!destinationPath.StartsWith(fullExtractPath, StringComparison.OrdinalIgnoreCase))
                        {
                            // An escaping entry aborts extraction and the catch returns false;
                            // entries extracted before it stay on disk.
                            throw new IOException();
                        }

                        // An empty Name means the entry path ends with a separator, i.e. a
                        // directory entry.
                        if (entry.Name == "")
                        {
                            // It's a directory
                            Directory.CreateDirectory(destinationPath);
                        }
                        else
                        {
                            // It's a file
                            Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                            // Existing files at the destination are overwritten.
                            entry.ExtractToFile(destinationPath, true);
                            extractedFiles.Add(destinationPath);
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
