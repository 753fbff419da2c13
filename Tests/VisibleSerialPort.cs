using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Lets port detection (SerialPort.GetPortNames) report Port: a folder holding
    /// ttyUSB0/device/tty is bound over /sys/class/tty. The tests must run in a private mount
    /// namespace (unshare -m, as the README's test command does), so the mount stays theirs.
    /// </summary>
    public sealed class VisibleSerialPort : IDisposable
    {
        public const string Port = "/dev/ttyUSB0";
        private const string TtyClass = "/sys/class/tty";
        private readonly string _folder;

        public VisibleSerialPort()
        {
            if (new FileInfo("/proc/self/ns/mnt").LinkTarget == new FileInfo("/proc/1/ns/mnt").LinkTarget)
            {
                throw new InvalidOperationException("Run the tests in a private mount namespace: unshare -m dotnet test nST2.sln");
            }
            _folder = Path.Combine(Path.GetTempPath(), "nst2-tty-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_folder, "ttyUSB0", "device", "tty"));
            Run("mount", $"--bind {_folder} {TtyClass}");
        }

        private static void Run(string file, string arguments)
        {
            using var process = Process.Start(file, arguments);
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"{file} {arguments} failed");
            }
        }

        public void Dispose()
        {
            Run("umount", TtyClass);
            Directory.Delete(_folder, true);
        }
    }
}
