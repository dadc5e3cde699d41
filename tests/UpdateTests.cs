/*
 * Tests of updating. They run the Updater window with no server, with a server whose download
 * fails, and with one serving an older version. They also call UpdateSystem.CheckForUpdates on its
 * own, and check the main window finding a newer setup at start.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlvoDor;
using IxdaLio;
using Xunit;

public class UpdateTests
{
    [Fact]
    public void UpdaterOffersRetryWhenTheCheckOrDownloadFailsAndRetryChecksAgainUntilUpToDate()
    {
        using (Updater updater = new Updater())
        {
            updater.Show();
            Label status = Ui.Field<Label>(updater, "lblStatus");
            Panel retry = Ui.Field<Panel>(updater, "btnRetry");
            // With no UpdateServer running the check fails, so the window offers Retry.
            Assert.True(Ui.PumpUntil(() => status.Text == "Failed to check for updates" && retry.Visible));

            using (UpdateServer server = new UpdateServer("2.0.0"))
            {
                Ui.Click(retry);
                // The server now answers, yet the download still fails, so Retry is offered again.
                Assert.True(Ui.PumpUntil(() => status.Text == "Download failed" && retry.Visible));

                // Serving 1.0.9 makes the next check report the utility up to date, after which
                // the window disposes itself.
                server.Put("version.txt", Encoding.ASCII.GetBytes("1.0.9"));
                Ui.Click(retry);
                Assert.True(Ui.PumpUntil(() => status.Text == "You are up to date!"));
                Assert.True(Ui.PumpUntil(() => updater.IsDisposed, 5000));
            }
        }
    }

    [Fact]
    public void UpdaterDownloadsANewVersionStartsItAndExits()
    {
        // The utility to download: any program that notes in the stand-ins' log that it started.
        byte[] utility = StubLog.Bytes("NVCleanstall.exe");
        using (UpdateServer server = new UpdateServer("1.1.0"))
        using (Updater updater = new Updater())
        {
            // The NVCleanstall build serves as the download because, when run, it writes
            // "NVCleanstall started" to StubLog, which the test waits for.
            server.Put("Selmera Utility.exe", utility);
            StubLog.Clear();
            updater.Show();
            Label status = Ui.Field<Label>(updater, "lblStatus");
            Assert.True(Ui.PumpUntil(() => status.Text == "New version available: 1.1.0"));
            Assert.True(Ui.PumpUntil(() => updater.IsDisposed));
            Assert.True(Ui.PumpUntil(() => StubLog.Text.Contains("NVCleanstall started")));
            // The newest SelmeraUpdate_*.exe in the temp folder is taken, since earlier runs may
            // have left others.
            string downloaded = Directory.GetFiles(Path.GetTempPath(), "SelmeraUpdate_*.exe").OrderBy(File.GetLastWriteTimeUtc).Last();
            Assert.Equal(utility, File.ReadAllBytes(downloaded));
        }
    }

    [Fact]
    public void CheckForUpdatesReturnsAnotherVersionAndNullForItsOwnOrWhenTheServerIsDown()
    {
        Assert.Null(UpdateSystem.CheckForUpdates());
        using (UpdateServer server = new UpdateServer("1.2.0"))
        {
            Assert.Equal("1.2.0", UpdateSystem.CheckForUpdates());
            // A version with a trailing newline still counts as the utility's own here, so the
            // check gives null.
            server.Put("version.txt", Encoding.ASCII.GetBytes("1.1.0\n"));
            Assert.Null(UpdateSystem.CheckForUpdates());
        }
    }

    [Fact]
    public void UtilityFindingAnUpdateDownloadsTheSetupAndWritesItsBatchThenReportsThatItCannotStartIt()
    {
        byte[] setup = Encoding.ASCII.GetBytes("setup");
        using (UpdateServer server = new UpdateServer("1.2.0"))
        using (Timer closer = new Timer { Interval = 50 })
        {
            server.Put("SelmeraSetup.exe", setup);
            string message = null;
            // The timer polls every 50ms for the Error message box the failed update opens, keeps
            // its text and closes it, so the test never waits on it.
            closer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Error");
                if (box == null) return;
                message = Ui.Field<string>(box, "msgbox_text");
                box.Close();
            };
            closer.Start();
            using (Gui gui = Ui.Start())
            {
                Assert.True(Ui.PumpUntil(() => message != null));
            }

            // Starting a .bat file is Windows-only: under Mono it ends in this message.
            Assert.StartsWith("Update failed: ", message);
            string batch = File.ReadAllText(Path.Combine(Path.GetTempPath(), "SelmeraUpdate.bat"));
            // The batch must run the downloaded setup silently; the captured path is then read to
            // check it holds the bytes the server gave.
            Match run = Regex.Match(batch, "\"(.+SelmeraSetup_.+\\.exe)\" /VERYSILENT /NORESTART /SUPPRESSMSGBOXES");
            Assert.True(run.Success);
            Assert.Equal(setup, File.ReadAllBytes(run.Groups[1].Value));
        }
    }
}
