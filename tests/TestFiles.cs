using System;
using System.IO;
using Microsoft.Win32;

namespace Security.Tests
{
    /// <summary>
    /// Folders for the files the tests make, and the repository's stand-ins.
    /// </summary>
    internal static class TestFiles
    {
        internal static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The endpoint uid the agent's registry key holds, which NativeMethod.GetUid reads.
        /// </summary>
        internal static string SetAgentUid()
        {
            const string uid = "test-endpoint-uid";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\EvleBex\\NSecAgent"))
            {
                key.SetValue("Uid", uid);
            }
            return uid;
        }

        internal static string RepositoryRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Security.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary>
        /// Puts stubs/bin (certutil, netsh) first on PATH, with a state file of its own.
        /// </summary>
        internal static string UseWindowsStandIns(string folder)
        {
            string bin = Path.Combine(RepositoryRoot(), "stubs", "bin");
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(bin + Path.PathSeparator))
            {
                Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            }
            string state = Path.Combine(folder, "winstub.state");
            Environment.SetEnvironmentVariable("NSEC_WINSTUB_STATE", state);
            return state;
        }
    }
}
