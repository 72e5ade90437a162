using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace K12SmartLessonForPad.Tests.Monitor
{
    public class MonitorTests
    {
        // A stand-in for the WPS helper: appends its pid to a mark file, then waits to be killed.
        const string FakeWps = @"class P { static void Main() {
            System.IO.File.AppendAllText(@""MARK"",
                System.Diagnostics.Process.GetCurrentProcess().Id + ""\n"");
            System.Threading.Thread.Sleep(120000); } }";

        [Fact]
        public void StartsTheWpsHelperOnceWhileItRuns()
        {
            var dir = Path.Combine(Path.GetTempPath(), "k12monitor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var monitorExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "K12SmartLessonForPad.Monitor.exe");
            File.Copy(monitorExe, Path.Combine(dir, Path.GetFileName(monitorExe)));
            var wps = Path.Combine(dir, "K12SmartLessonWPS.exe");
            var mark = Path.Combine(dir, "mark.txt");
            var mono = Type.GetType("Mono.Runtime") != null;
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { "System.dll" })
                { GenerateExecutable = true, OutputAssembly = mono ? Path.Combine(dir, "fake.exe") : wps }, FakeWps.Replace("MARK", mark));
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<CompilerError>()));
            if (mono)
            {
                // Mono names a managed process "mono-sgen"; a native bundle keeps the program's own name.
                var bundle = Process.Start(new ProcessStartInfo("mkbundle", "--simple --machine-config /etc/mono/4.5/machine.config " +
                    $"--config /etc/mono/config -o \"{wps}\" \"{Path.Combine(dir, "fake.exe")}\"") { UseShellExecute = false, RedirectStandardOutput = true });
                bundle.StandardOutput.ReadToEnd();
                bundle.WaitForExit();
                Assert.Equal(0, bundle.ExitCode);
            }

            var monitor = StartManaged(Path.Combine(dir, Path.GetFileName(monitorExe)));
            try
            {
                var deadline = DateTime.Now.AddSeconds(20);
                while (!File.Exists(mark) && DateTime.Now < deadline)
                    Thread.Sleep(200);
                Assert.True(File.Exists(mark), "the monitor did not start K12SmartLessonWPS.exe");

                // While the helper runs, later rounds (every 2 s) start nothing more.
                Thread.Sleep(5000);
                Assert.Single(File.ReadAllLines(mark).Where(l => l.Length > 0));
            }
            finally
            {
                monitor.Kill();
                monitor.WaitForExit(5000);
                if (File.Exists(mark))
                    foreach (var pid in File.ReadAllLines(mark).Where(l => l.Length > 0))
                        try { Process.GetProcessById(int.Parse(pid)).Kill(); } catch (ArgumentException) { }
                Directory.Delete(dir, true);
            }
        }

        static Process StartManaged(string exe)
        {
            var mono = Type.GetType("Mono.Runtime") != null;
            return Process.Start(new ProcessStartInfo
            {
                FileName = mono ? "mono" : exe,
                Arguments = mono ? "\"" + exe + "\"" : "",
                UseShellExecute = false,
                WorkingDirectory = Path.GetTempPath(),
            });
        }
    }
}
