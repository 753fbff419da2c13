using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

// Every Modbus master in a process shares one lock, so serial tests running side by side would
// wait on each other's timeouts: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A serial line for one test: a socat pseudo-terminal pair whose end Port the program opens,
    /// with the pump stand-in answering on the other end unless the line is made without a pump.
    /// </summary>
    public sealed class PumpLine : IDisposable
    {
        private readonly Process _socat;
        private readonly Process _pump;

        public string Port { get; }

        /// <summary>
        /// The stand-in's output lines so far: one for each request it answered.
        /// </summary>
        public ConcurrentQueue<string> PumpOutput { get; } = new ConcurrentQueue<string>();

        /// <param name="port">The path of the program's end; a new temporary one when not given</param>
        /// <param name="dataFile">The pump's data file; the stand-in's own when not given</param>
        public PumpLine(bool withPump = true, string port = null, string dataFile = null)
        {
            var folder = Path.Combine(Path.GetTempPath(), "nst2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Port = port ?? Path.Combine(folder, "A");
            var pumpEnd = Path.Combine(folder, "B");
            _socat = Start("socat", $"pty,raw,echo=0,link={Port} pty,raw,echo=0,link={pumpEnd}");
            WaitFor(() => File.Exists(Port) && File.Exists(pumpEnd));
            if (withPump)
            {
                var serving = new ManualResetEventSlim();
                _pump = Start("dotnet", $"{Path.Combine(RepositoryRoot, "stubs", "PumpSimulator", "bin", BuildConfiguration, "net10.0", "PumpSimulator.dll")} {pumpEnd} {dataFile}");
                _pump.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data != null)
                    {
                        PumpOutput.Enqueue(e.Data);
                    }
                    if (e.Data == null || e.Data.Contains("serving"))
                    {
                        serving.Set();
                    }
                };
                _pump.BeginOutputReadLine();
                WaitFor(() => serving.IsSet);
            }
        }

        /// <summary>
        /// The pump stops answering: its stand-in is ended and the line stays open.
        /// </summary>
        public void StopPump()
        {
            _pump.Kill(true);
            _pump.WaitForExit();
        }

        /// <summary>
        /// The pump falls silent while paused and answers again, in the same state, once resumed.
        /// </summary>
        public void PausePump(bool paused) => Process.Start("kill", $"-{(paused ? "STOP" : "CONT")} {_pump.Id}").WaitForExit();

        public static string RepositoryRoot
        {
            get
            {
                var folder = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(folder, "nST2.sln")))
                {
                    folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
                }
                return folder;
            }
        }

#if DEBUG
        public const string BuildConfiguration = "Debug";
#else
        public const string BuildConfiguration = "Release";
#endif

        private static Process Start(string file, string arguments)
        {
            var info = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, UseShellExecute = false };
            return Process.Start(info);
        }

        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                {
                    throw new TimeoutException("The serial line did not come up.");
                }
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            foreach (var process in new[] { _pump, _socat })
            {
                if (process != null && !process.HasExited)
                {
                    process.Kill(true);
                    process.WaitForExit();
                }
            }
        }
    }
}
