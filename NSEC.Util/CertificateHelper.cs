/*
 * Reads signed-file and PFX certificates and sets up Windows HTTP.sys for HTTPS on a port by
 * running certutil and netsh. ImportCertificateAndAcl drives the flow: it checks inputs, reads the
 * password file, computes the thumbprint and imports the PFX. It then adds the SSL binding and URL
 * reservation only when the matching show command does not already list the port. Every external
 * command goes through ExecuteCommand, which captures output and turns a nonzero exit code into an
 * exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;


namespace NSEC.Util
{
    public class CertificateInfo
    {
        public string PublisherInformation;
        public string ValidFrom;
        public string ValidTo;
        public string IssuedBy;
    }

    public class CertificateHelper
    {
        /// <summary>
        /// Returns true only when a signing certificate can be read from the file and wrapped as
        /// X509Certificate2; an unsigned, missing or unreadable file yields false.
        /// </summary>
        public static bool GetCertificateInfo(string file, ref CertificateInfo info)
        {
            bool result = false;

            try
            {
                X509Certificate x509 = X509Certificate.CreateFromSignedFile(file);
                X509Certificate2 x509Ex = new X509Certificate2(x509);

                result = true;
            }
            catch
            {
                result = false;
            }


            return result;
        }
        
        public static string GetCertPasswd(string passwd_file)
        {
            // 读取文本文件中的密码
            string password = File.ReadAllText(passwd_file);
            // The whole file is returned as is, so a trailing newline in it becomes part of the
            // password.
            return password;
        }

        /// <summary>
        /// Order matters: the thumbprint is read from the PFX before import, so a wrong password
        /// fails before certutil runs, and the thumbprint feeds the netsh binding. Each step throws
        /// on failure and leaves earlier steps applied.
        /// </summary>
        public static void ImportCertificateAndAcl(string pfxFilePath, string passwd_file, int port)
        {
            if(!File.Exists(pfxFilePath))
            {
                throw new Exception("cert file not exist.");
            }

            if (!File.Exists(passwd_file))
            {
                throw new Exception("cert passwd file not exist.");
            }

            // Port must lie in 1 to 65535.
            if (port <= 0 || port > 65535)
            {
                throw new Exception("cert port is invalid.");
            }

            // 读取文本文件中的密码
            string password = GetCertPasswd(passwd_file); 
            // 获取证书指纹
            string certhash = GetCertificateThumbprints(pfxFilePath, password);
            // 导入证书
            ImportCertificate(password, pfxFilePath);

            
            // The binding and reservation are added only when absent. A repeated call therefore
            // imports the certificate again but leaves existing netsh entries untouched, including
            // one bound to another certificate.
            if (!SslCertAlreadyAdd(port))
            {
                // 生成GUID
                Guid guid = Guid.NewGuid();

                // 将GUID转换为字符串
                string appid = guid.ToString();
                // 端口号和证书指纹
                AddSslCert(port, certhash, appid);
            }
            
            if (!UrlAclAlreadyAdd(port))
            {
                // 端口号
                AddUrlAcl(port);
            }
        }

        public static void ImportCertificate(string password, string pfxFilePath)
        {
            string command = "certutil";
            // Password and path are quoted so spaces or quotes inside them stay one argument; -f
            // forces overwrite of an existing import.
            string arguments = $"-f -p {QuoteArgument(password)} -importpfx {QuoteArgument(pfxFilePath)}";
            ExecuteCommand(command, arguments);
        }

        /// <summary>
        /// Quotes a value by the usual Windows command-line parsing rules. Backslashes are literal
        /// unless they precede a quote: before a quote they are doubled plus one to escape it, and
        /// trailing ones are doubled before the closing quote. Example: a\"b becomes "a\\\"b" and
        /// C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }

                backslashes = 0;
                sb.Append(c);
            }

            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
     
        public static void AddSslCert(int port, string certhash, string appid)
        {
            string command = "netsh";
            // The triple braces emit literal braces around the GUID, giving appid="{guid}".
            string arguments = $"http add sslcert ipport=\"0.0.0.0:{port}\" certhash=\"{certhash}\" appid=\"{{{appid}}}\"";
            ExecuteCommand(command, arguments);
        }
        
        public static void AddUrlAcl(int port)
        {
            string command = "netsh";
            string arguments = $"http add urlacl url=https://*:{port}/ user=everyone listen=yes";
            ExecuteCommand(command, arguments);
        }
        public static bool SslCertAlreadyAdd(int port)
        {
            string command = "netsh";
            string arguments = "http show sslcert";
            var output = ExecuteCommand(command, arguments);
            // Detection is a text search of netsh output for the IPv4 or IPv6 wildcard binding on
            // this port.
            string[] lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                if (line.Contains($"0.0.0.0:{port}") || line.Contains($"[::]:{port}"))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool UrlAclAlreadyAdd(int port)
        {
            string command = "netsh";
            string arguments = "http show urlacl";
            var output = ExecuteCommand(command, arguments);
            string[] lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                if (line.Contains($"https://*:{port}/"))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Both streams are redirected and read to the end, stdout first, before WaitForExit.
        /// </summary>
        public static string ExecuteCommand(string fileName, string arguments)
        {
            string output;
            try
            {
                using (var process = new Process())
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        WindowStyle = ProcessWindowStyle.Hidden,
                        FileName = fileName,
                        Arguments = arguments,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };
                    process.StartInfo = startInfo;

                    process.Start();

                    output = process.StandardOutput.ReadToEnd();
                    string error = process.StandardError.ReadToEnd();

                    process.WaitForExit();

                    // A nonzero exit code throws with the stderr text. The catch below rewraps
                    // every failure, including a missing executable, into a new Exception carrying
                    // the tool name and the original message.
                    if (process.ExitCode != 0)
                    {
                        throw new Exception("process run error." + error);
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception("ExecuteCommand " + fileName + " Exception:" + e.Message);
            }

            return output;
        }
        
        public static string GetCertificateThumbprints(string pfxFilePath, string password)
        {
            // 获取证书指纹
            X509Certificate2 cert = new X509Certificate2(pfxFilePath, password);
            // Thumbprint is the certificate's SHA-1 hash in hex; a wrong password or unreadable
            // file throws here.
            return cert.Thumbprint;
        }
    }
}
