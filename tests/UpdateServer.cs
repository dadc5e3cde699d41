/*
 * Serves a fresh temp folder through python3's http.server at the host and port of the
 * UpdateServer setting, starting with version.txt holding the given version; the constructor waits
 * until that port accepts connections, Put adds files while it runs, and Dispose stops the server
 * and deletes the folder.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;

// The update server's stand-in as the README runs it: python3's http.server serving a folder on
// this machine, at the address that tests/App.config gives both programs as UpdateServer.
sealed class UpdateServer : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "selmera-update-server-" + Guid.NewGuid());
    readonly Process process;

    public UpdateServer(string version)
    {
        Directory.CreateDirectory(folder);
        Put("version.txt", Encoding.ASCII.GetBytes(version));
        Uri address = new Uri(ConfigurationManager.AppSettings["UpdateServer"]);
        process = Process.Start(new ProcessStartInfo("python3", "-m http.server " + address.Port + " --bind " + address.Host + " --directory \"" + folder + "\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true
        });
        // Retries a TCP connection for up to PumpUntil's default ten seconds while pumping the
        // message queue, then returns whether or not the port opened.
        Ui.PumpUntil(() =>
        {
            try
            {
                using (new TcpClient(address.Host, address.Port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        });
    }

    public void Put(string name, byte[] content)
    {
        File.WriteAllBytes(Path.Combine(folder, name), content);
    }

    public void Dispose()
    {
        process.Kill();
        // The killed process has ended before its served folder is deleted.
        process.WaitForExit();
        Directory.Delete(folder, true);
    }
}
