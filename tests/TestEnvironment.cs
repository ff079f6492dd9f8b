using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELDELOR.Tests
{
    /// <summary>
    /// Where the repository, its stand-ins, the built programs and Mono's event log files are.
    /// </summary>
    public static class TestEnvironment
    {
        public static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public static string RepositoryRoot
        {
            get
            {
                var dir = new DirectoryInfo(BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        /// <summary>
        /// Mono's EventLog writes files under MONO_EVENTLOG_TYPE=local:&lt;dir&gt;; without it entries vanish.
        /// </summary>
        public static string EventLogDirectory
        {
            get
            {
                var type = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
                if (type == null || !type.StartsWith("local:"))
                {
                    type = "local:" + Path.Combine(Path.GetTempPath(), "seldelor-eventlog");
                    Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", type);
                }
                return type.Substring("local:".Length);
            }
        }

        /// <summary>
        /// Text of every entry written to the named log so far.
        /// </summary>
        public static string ReadEventLog(string logName)
        {
            var dir = Path.Combine(EventLogDirectory, logName);
            if (!Directory.Exists(dir)) return string.Empty;
            var text = string.Empty;
            // Mono writes entry n to <n>.log.
            foreach (var file in Directory.GetFiles(dir, "*.log").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f))))
                text += File.ReadAllText(file);
            return text;
        }

        /// <summary>
        /// Removes the tests' database (App.config: /tmp/seldelor-tests/ABBY.db); the next context creates it anew.
        /// </summary>
        public static void ResetDatabase()
        {
            Directory.CreateDirectory("/tmp/seldelor-tests");
            File.Delete("/tmp/seldelor-tests/ABBY.db");
        }

        /// <summary>
        /// Runs a built program of the solution under mono as its README start does, the stand-ins first on PATH.
        /// </summary>
        public static string RunProgram(string exeName, string arguments = "")
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(BaseDirectory, exeName) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["PATH"] = Path.Combine(RepositoryRoot, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + EventLogDirectory;
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
