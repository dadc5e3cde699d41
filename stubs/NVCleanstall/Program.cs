// Stand-in for NVCleanstall.exe, the third-party NVIDIA driver installer that the utility bundles
// and starts from the NVIDIA tab (see README). It installs nothing: it notes in the stand-ins' log
// ($STUB_LOG, by default selmera-stubs.log in the temp folder) that it started.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        string log = Environment.GetEnvironmentVariable("STUB_LOG") ?? Path.Combine(Path.GetTempPath(), "selmera-stubs.log");
        File.AppendAllText(log, "NVCleanstall started " + string.Join(" ", args) + Environment.NewLine);
    }
}
