using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using NSEC.Util;
using Xunit;

namespace Security.Tests
{
    public class NsecUtilTests
    {
        [Fact]
        public void AesRoundTrip()
        {
            string cipher = AESHelper.AESEncrypt("hello 终端", "0123456789abcdefXYZ");
            Assert.NotEqual("hello 终端", cipher);
            Assert.Equal("hello 终端", AESHelper.AESDecrypt(cipher, "0123456789abcdefXYZ"));
        }

        [Fact]
        public void GetSecretIdDecryptsTheKeyAndEncryptsTheSecret()
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                string js = "[{\"random_secret_key\":\"k3y-for-this-test\"}]";
                var decrypt = new AESHelper.Decrypt { toDecrypt = Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(js), false)) };

                string result = AESHelper.GetSecretID(decrypt, rsa.ToXmlString(true), "sid-1", "3600");

                var secrets = JsonConvert.DeserializeObject<List<AESHelper.Secret>>(AESHelper.AESDecrypt(result, "k3y-for-this-test"));
                Assert.Single(secrets);
                Assert.Equal("sid-1", secrets[0].secret_Id);
                Assert.Equal("3600", secrets[0].time_out);
            }
        }

        [Fact]
        public void ComputeAppIdHashesTheLowerCasedConcatenation()
        {
            // SHA-256 of "abc"
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", AppIdHelper.ComputeAppId("A", null, "b", "C"));
        }

        [Fact]
        public void Base64ExRoundTripsNonAsciiText()
        {
            string text = "文档追踪 <nsec_doc_trace/> ü";
            string encoded = Base64Ex.Base64EncodeExUTF8(text);
            Assert.NotEqual(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)), encoded);
            Assert.Equal(text, Base64Ex.Base64DecodeExUTF8(encoded));
            Assert.Equal(Encoding.UTF8.GetBytes(text), Base64Ex.Base64DecodeExBUTF8(Base64Ex.Base64EncodeExUTF8(Encoding.UTF8.GetBytes(text))));
        }

        [Fact]
        public void DesRoundTripsAndRefusesShortKeys()
        {
            string cipher = DesHelper.DesEncrypt("plain text", "12345678extra");
            Assert.Matches("^[0-9A-F]+$", cipher);
            Assert.Equal("plain text", DesHelper.DesDecrypt(cipher, "12345678"));
            byte[] data = { 1, 2, 3, 250 };
            Assert.Equal(data, DesHelper.DESDecrypt(DesHelper.DESEncrypt(data, "abcdefgh"), "abcdefgh"));

            Assert.Equal(string.Empty, DesHelper.DesEncrypt("plain text", "short"));
            Assert.Equal(string.Empty, DesHelper.DesDecrypt(cipher, "short"));
            Assert.Null(DesHelper.DESEncrypt(data, "short"));
            Assert.Null(DesHelper.DESDecrypt(data, "short"));
        }

        [Fact]
        public void CompressionZipsAndExtractsAndRefusesEscapingEntries()
        {
            string root = TestFiles.NewFolder();
            string source = Path.Combine(root, "src");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "A");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "B");

            string zip = Path.Combine(root, "folder.zip");
            Assert.True(CompressionHelper.CreateZip(source, zip));
            var extracted = new List<string>();
            Assert.True(CompressionHelper.ExtractZipFile(zip, Path.Combine(root, "out"), ref extracted));
            Assert.Equal(2, extracted.Count);
            Assert.Equal("B", File.ReadAllText(Path.Combine(root, "out", "sub", "b.txt")));

            string files = Path.Combine(root, "files.zip");
            Assert.True(CompressionHelper.CreateZipByFiles(new List<string> { Path.Combine(source, "sub", "b.txt") }, files));
            using (ZipArchive archive = ZipFile.OpenRead(files))
            {
                Assert.Equal("b.txt", Assert.Single(archive.Entries).FullName);
            }
            Assert.False(CompressionHelper.CreateZipByFiles(new List<string>(), files));
            Assert.False(CompressionHelper.CreateZip(Path.Combine(root, "missing"), files));

            string evil = Path.Combine(root, "evil.zip");
            using (ZipArchive archive = ZipFile.Open(evil, ZipArchiveMode.Create))
            {
                archive.CreateEntry("../escaped.txt");
            }
            extracted.Clear();
            Assert.False(CompressionHelper.ExtractZipFile(evil, Path.Combine(root, "out2"), ref extracted));
            Assert.False(File.Exists(Path.Combine(root, "escaped.txt")));
        }

        [Fact]
        public void DbHelperConvertsDbNullAndEncodesHtml()
        {
            Assert.Equal("", DBHelper.GetString(DBNull.Value));
            Assert.Equal("", DBHelper.GetTimeString(DBNull.Value));
            Assert.Equal(0, DBHelper.GetInt(DBNull.Value));
            Assert.Equal(0L, DBHelper.GetLong(DBNull.Value));
            Assert.Equal(DateTime.MinValue, DBHelper.GetDateTime(DBNull.Value));
            Assert.Equal("2024-01-02 03:04:05", DBHelper.GetTimeString(new DateTime(2024, 1, 2, 3, 4, 5)));
            Assert.Equal(new DateTime(2024, 1, 2), DBHelper.GetDateTime("2024-01-02"));
            Assert.Equal(42, DBHelper.GetInt("42"));
            Assert.Equal("&lt;a&nbsp;href=&quot;x&quot;&gt;&amp;&#39;<br/>", DBHelper.HtmlEncode("<a href=\"x\">&'\n"));
            Assert.Equal("C:&#92;temp", DBHelper.HtmlEncode("C:\\temp"));
        }

        [Fact]
        public void ImportCertificateAndAclAddsEachEntryOnce()
        {
            string root = TestFiles.NewFolder();
            string state = TestFiles.UseWindowsStandIns(root);
            string pfx = Path.Combine(root, "server.pfx");
            string passwd = Path.Combine(root, "passwd.txt");
            File.WriteAllText(passwd, "pw-123");
            Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {root}/k.pem -out {root}/c.pem -subj /CN=test -days 2");
            Run("openssl", $"pkcs12 -export -out {pfx} -inkey {root}/k.pem -in {root}/c.pem -passout pass:pw-123 -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");

            CertificateHelper.ImportCertificateAndAcl(pfx, passwd, 8443);
            string[] first = File.ReadAllLines(state);
            Assert.Contains(first, l => l.StartsWith("sslcert 0.0.0.0:8443 " + CertificateHelper.GetCertificateThumbprints(pfx, "pw-123")));
            Assert.Contains("urlacl https://*:8443/ everyone", first);
            Assert.True(CertificateHelper.SslCertAlreadyAdd(8443));
            Assert.True(CertificateHelper.UrlAclAlreadyAdd(8443));
            Assert.False(CertificateHelper.UrlAclAlreadyAdd(9443));

            CertificateHelper.ImportCertificateAndAcl(pfx, passwd, 8443);
            string[] second = File.ReadAllLines(state);
            Assert.Equal(first.Length + 1, second.Length);
            Assert.StartsWith("certificate ", second[second.Length - 1]);

            Assert.Equal("cert file not exist.", Assert.Throws<Exception>(() => CertificateHelper.ImportCertificateAndAcl(pfx + ".missing", passwd, 8443)).Message);
            Assert.Equal("cert passwd file not exist.", Assert.Throws<Exception>(() => CertificateHelper.ImportCertificateAndAcl(pfx, passwd + ".missing", 8443)).Message);
            Assert.DoesNotContain("pw-123", Assert.Throws<Exception>(() => CertificateHelper.ImportCertificate("pw-123", pfx + ".missing")).Message);
            Assert.Equal("cert port is invalid.", Assert.Throws<Exception>(() => CertificateHelper.ImportCertificateAndAcl(pfx, passwd, 70000)).Message);
            Assert.Equal(second.Length, File.ReadAllLines(state).Length);
        }

        private static void Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
