using System;
using System.Collections.Generic;
using System.IO;
using NSEC.Util;

namespace NsecUtilExample
{
    static class Program
    {
        static void Main(string[] args)
        {
            string aes = AESHelper.AESEncrypt("hello", "0123456789abcdef");
            Console.WriteLine("AES:    " + aes + " -> " + AESHelper.AESDecrypt(aes, "0123456789abcdef"));

            string des = DesHelper.DesEncrypt("hello", "12345678");
            Console.WriteLine("DES:    " + des + " -> " + DesHelper.DesDecrypt(des, "12345678"));

            Console.WriteLine("App id: " + AppIdHelper.ComputeAppId("notepad.exe", "Vendor", "Editor", "Notepad"));

            string folder = Path.Combine(Path.GetTempPath(), "nsec-util-example");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "zipped text");
            string zip = folder + ".zip";
            Console.WriteLine("Zip:    " + CompressionHelper.CreateZip(folder, zip) + " " + zip);
            var files = new List<string>();
            CompressionHelper.ExtractZipFile(zip, folder + "-out", ref files);
            foreach (string file in files)
            {
                Console.WriteLine("Unzip:  " + file + ": " + File.ReadAllText(file));
            }
        }
    }
}
