using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// An installed copy of SylaTraKor.exe in a home folder of its own, started with mono as its user starts
    /// it, against the update server stand-in (stubs/server.py) on 127.0.0.1.
    /// </summary>
    internal sealed class Installation : IDisposable
    {
        /// <summary>
        /// From bin/Debug/net48/ under tests, four levels up is the repository top. That is where
        /// Browser/ and stubs/ sit.
        /// </summary>
        public static readonly string Top = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        private readonly StringBuilder requests = new StringBuilder();
        private readonly Process server;

        public Installation()
        {
            // Every path below is built by plain concatenation, so the trailing slash is required.
            Temp = Path.Combine(Path.GetTempPath(), "sylatra-" + Guid.NewGuid().ToString("N")) + "/";
            Home = Temp + "home/";
            // This is XDG_DATA_HOME (set in Start) plus Ksystem.New, so the launcher treats this
            // copy as already installed.
            Dir = Home + ".local/share/Ksystem.New/";
            Port = PageServer.FreePort();
            Directory.CreateDirectory(Dir);
            File.Copy(Path.Combine(Top, "Browser/bin/Debug/net48/SylaTraKor.exe"), Dir + "SylaTraKor.exe");
            File.WriteAllText(Dir + "SylaTra.ini", Address + ";");
            server = Start("python3", "\"" + Top + "/stubs/server.py\" --port " + Port + " --root \"" + Temp + "www\"", true);
            // The server writes one log line per request to stderr, and Downloads parses them. The
            // lock is needed because the lines arrive on another thread.
            server.ErrorDataReceived += (sender, e) => { lock (requests) requests.AppendLine(e.Data); };
            server.BeginErrorReadLine();
            // The server has started only once its port accepts a connection.
            WaitFor(() => { try { new TcpClient("127.0.0.1", Port).Close(); return true; } catch (SocketException) { return false; } }, "the server");
        }

        public string Temp { get; private set; }
        public string Home { get; private set; }
        public string Dir { get; private set; }
        public int Port { get; private set; }

        public string Address
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public string Served(string name)
        {
            return Temp + "www/Common/FileDownload/" + name;
        }

        /// <summary>The files the server was asked for so far.</summary>
        public string[] Downloads()
        {
            lock (requests) return Regex.Matches(requests.ToString(), @"GET /Common/FileDownload/Controls/(\S+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        private Process Start(string program, string arguments, bool redirect)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardError = redirect;
            start.EnvironmentVariables["HOME"] = Home;
            start.EnvironmentVariables["XDG_DATA_HOME"] = Home + ".local/share";
            // Lets Mono resolve the launcher's backslashed and case-mismatched Windows paths.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_PATH"] = Top + "/stubs/lib";
            // stubs/win comes first in PATH, so regsvr32 and regedit run as the stubs that write
            // stub.log.
            start.EnvironmentVariables["PATH"] = Top + "/stubs/win:" + Environment.GetEnvironmentVariable("PATH");
            start.EnvironmentVariables["SYLATRA_STUB_LOG"] = Temp + "stub.log";
            return Process.Start(start);
        }

        /// <summary>Starts the installed launcher and waits until it and the copies it starts are done.</summary>
        public void Run(params string[] args)
        {
            using (Process launcher = Start("mono", "\"" + Dir + "SylaTraKor.exe\" " + string.Join(" ", args), false))
                Assert.True(launcher.WaitForExit(60000), "the launcher did not end");
            // The prefix has no .exe, so SylaTraKorTmp.exe and other copies the launcher starts
            // are waited for too.
            WaitFor(() => Commands(Dir + "SylaTraKor").Length == 0, "the launcher's copies to end");
        }

        /// <summary>Waits for the browser that the launcher started, and closes it; gives its arguments.</summary>
        public string[] Browser()
        {
            WaitFor(() => Commands(Dir + "CybeVel.exe").Length > 0, "CybeVel.exe to start");
            Tuple<int, string[]> browser = Commands(Dir + "CybeVel.exe")[0];
            Kill(browser.Item1);
            // Mono's own arguments come before the program path and are dropped.
            return browser.Item2.SkipWhile(arg => !arg.EndsWith("CybeVel.exe")).Skip(1).ToArray();
        }

        /// <summary>The processes whose program path starts with the given text, with their command lines.</summary>
        private static Tuple<int, string[]>[] Commands(string program)
        {
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(name => name.All(char.IsDigit)).Select(pid =>
            {
                // cmdline is NUL-separated with a trailing NUL. A process that ends between
                // listing and reading throws, and is skipped.
                try { return Tuple.Create(int.Parse(pid), File.ReadAllText("/proc/" + pid + "/cmdline").TrimEnd('\0').Split('\0')); }
                catch (Exception) { return null; }
            }).Where(process => process != null && process.Item2.Any(arg => arg.Replace('\\', '/').StartsWith(program))).ToArray();
        }

        private static void Kill(int pid)
        {
            try { Process.GetProcessById(pid).Kill(); }
            catch (Exception) { } // it ended by itself
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            // This also stops the python server, whose --root argument starts with Temp. Without
            // that, the WaitForExit below would not return.
            foreach (Tuple<int, string[]> process in Commands(Temp))
                Kill(process.Item1);
            server.WaitForExit();
            Directory.Delete(Temp, true);
        }
    }
}
