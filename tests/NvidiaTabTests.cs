/*
 * Tests of the NVIDIA tab on a real Gui from Ui.Start, disposed at the end of each test. They
 * check that every tweak card runs its script then its revert, that Import writes the profile and
 * runs the inspector on it with -replace, and that Open launches NVCleanstall.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxdaLio;
using Xunit;

public class NvidiaTabTests
{
    [Fact]
    public void EveryNvidiaCardRunsItsScriptThenItsRevert()
    {
        using (Gui gui = Ui.Start())
        {
            Ui.Click(Ui.Field<Panel>(gui, "pnlMenuNvidia"));
            Ui.TurnEveryCardOnThenOff(Ui.Field<Panel>(gui, "nvidiaView"));
        }
    }

    [Fact]
    public void ImportRunsTheInspectorOnTheProfileThenNotifiesAndAFileThatCannotBeWrittenResetsTheButton()
    {
        using (Gui gui = Ui.Start())
        {
            Panel import = QuickButtons(gui)[1];
            string cache = Path.Combine(Path.GetTempPath(), "SelmeraNvInspector");
            string profile = Path.Combine(cache, "profile.nip");
            File.Delete(profile);
            // A folder at the profile's path makes the first Import fail to write it. The empty
            // log then shows the inspector never ran, and the folder is removed so the second
            // click can write the file.
            Directory.CreateDirectory(profile);
            StubLog.Clear();
            Ui.Click(import);
            Directory.Delete(profile);
            Assert.Empty(StubLog.Text);

            Ui.Click(import);
            Assert.True(Ui.PumpUntil(() => Ui.Notifications("Profile Imported").Length == 1, 20000));
            Assert.True(File.Exists(Path.Combine(cache, "nvidiaProfileInspector.exe")));
            Assert.Equal(StubLog.Resource("global_profile_610.62_20260704_101206.nip"), File.ReadAllText(profile).Replace("\r", ""));
            Assert.Contains("import \"" + profile + "\" replacing existing settings", StubLog.Text);
            Assert.Contains("profile Base Profile", StubLog.Text);
            Assert.Contains("setting 274197361 (Power management mode) = 1", StubLog.Text);
        }
    }

    [Fact]
    public void OpenStartsNVCleanstall()
    {
        using (Gui gui = Ui.Start())
        {
            StubLog.Clear();
            Ui.Click(QuickButtons(gui)[0]);
            Assert.True(Ui.PumpUntil(() => StubLog.Text.Contains("NVCleanstall started")));
        }
    }

    // The Open button on the driver card, and the Import button on the profile card.
    static Panel[] QuickButtons(Gui gui)
    {
        // Only the quick-action cards are 75 pixels tall. Ordering by Left puts the driver card
        // first, and Single requires each card to hold exactly one panel, its button.
        return Ui.Content(Ui.Field<Panel>(gui, "nvidiaView")).Controls.OfType<Panel>()
            .Where(p => p.Height == 75).OrderBy(p => p.Left)
            .Select(card => card.Controls.OfType<Panel>().Single()).ToArray();
    }
}
