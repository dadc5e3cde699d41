using System;
using System.Net;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace IxdaLio
{
    internal static class UpdateSystem
    {
        // Checks for updates, returns new version string or null if no updates available
        internal static string CheckForUpdates()
        {
            try
            {
                // Sets TLS 1.2 for the whole process, not just this request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (WebClient client = new WebClient())
                {
                    string remoteVersion = client.DownloadString(ConfigurationManager.AppSettings["UpdateServer"] + "version.txt").Trim();
                    string currentVersion = Version.AppVersion;
                    
                    // Any difference counts as an update, including an older remote version.
                    if (!string.IsNullOrEmpty(remoteVersion) && remoteVersion != currentVersion)
                        return remoteVersion;
                }
            }
            catch (Exception) { }
            return null;
        }

        // Downloads the setup file and launches it silently
        internal static void PerformUpdate(Form form)
        {
            try
            {
                string url = ConfigurationManager.AppSettings["UpdateServer"] + "SelmeraSetup.exe";
                // A GUID in the name keeps separate downloads from colliding.
                string tempFile = Path.Combine(Path.GetTempPath(), "SelmeraSetup_" + Guid.NewGuid().ToString() + ".exe");

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(new Uri(url), tempFile);
                }

                // Generate a temporary batch file to run the setup after the application has exited
                // This avoids file-locking issues while the current executable is running
                string batPath = Path.Combine(Path.GetTempPath(), "SelmeraUpdate.bat");
                // Waits 3 s for the app to exit, runs the setup silently, then deletes the setup
                // and the batch file itself (%~f0).
                string batContent = "@echo off\r\n"
                                + "timeout /t 3 /nobreak >nul\r\n"
                                + "set SELMERA_UPDATE=1\r\n"
                                + "\"" + tempFile + "\" /VERYSILENT /NORESTART /SUPPRESSMSGBOXES\r\n"
                                + "del /f /q \"" + tempFile + "\" >nul 2>&1\r\n"
                                + "del /f /q \"%~f0\" >nul 2>&1";
                
                File.WriteAllText(batPath, batContent);

                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = batPath,
                    UseShellExecute = true,
                    Verb = "runas", // Trigger UAC
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                
                Process.Start(psi);
                
                // Close the application to allow the batch script to install
                form.Invoke((Action)(() => Application.Exit()));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Update failed: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
