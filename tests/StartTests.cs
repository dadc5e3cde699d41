/*
 * Tests of how the main window starts and switches tabs. They cover the System tab shown first,
 * the NVIDIA view built at start, each tab showing only its own view and building it once, and the
 * change log's cards. They also check the --minimized and -changelog arguments, through a child
 * process from RunUtility, because Gui reads its own process's command line.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxdaLio;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsSystemTabAndBuildsNvidiaViewWithChangeLogAtSidebarBottom()
    {
        using (Gui gui = new Gui())
        {
            Panel sidebar = Ui.Field<Panel>(gui, "pnlSidebar");
            int sidebarBottom = 0;
            // Captures the sidebar's height when Load fires; the Changelog entry is expected to
            // end 16 pixels above it.
            gui.Load += (s, e) => sidebarBottom = sidebar.ClientSize.Height;
            gui.Show();
            Ui.Pump(300);
            Panel system = Ui.Field<Panel>(gui, "systemView");
            Assert.True(system.Visible);
            Assert.Single(Ui.Content(system).Controls.OfType<Panel>(), p => p.Size == new Size(478, 75));
            Assert.Equal(16, Ui.TweakCards(system).Length);
            // The NVIDIA view is counted without clicking its tab, so it must already be built at
            // start.
            Assert.Equal(18, Ui.TweakCards(Ui.Field<Panel>(gui, "nvidiaView")).Length);
            Assert.Equal(sidebarBottom - 16, Ui.Field<Panel>(gui, "pnlMenuChangelog").Bottom);
        }
    }

    [Fact]
    public void EachTabShowsOnlyItsViewSlidesTheIndicatorAndBuildsTheViewOnce()
    {
        string[] menus = { "pnlMenuSystem", "pnlMenuNvidia", "pnlMenuNetwork", "pnlMenuPeripherals", "pnlMenuTelemetry", "pnlMenuVisual", "pnlMenuChangelog" };
        string[] views = { "systemView", "nvidiaView", "networkView", "peripheralsView", "telemetryView", "visualView", "changelogView" };
        using (Gui gui = Ui.Start())
        {
            Panel[] built = new Panel[views.Length];
            // The second round clicks every tab again and requires the very same content panel, so
            // a view may only be built on its first showing.
            for (int round = 0; round < 2; round++)
            {
                for (int i = 0; i < menus.Length; i++)
                {
                    Panel menu = Ui.Field<Panel>(gui, menus[i]);
                    Ui.Click(menu);
                    Panel[] shown = views.Select(v => Ui.Field<Panel>(gui, v)).Where(v => v.Visible).ToArray();
                    Assert.Equal(new[] { Ui.Field<Panel>(gui, views[i]) }, shown);
                    // The indicator slides, so activeMenuY is polled until it reaches the clicked
                    // entry's Top.
                    Assert.True(Ui.PumpUntil(() => Ui.Field<double>(gui, "activeMenuY") == menu.Top, 3000));
                    if (round == 0) built[i] = Ui.Content(shown[0]);
                    else Assert.Same(built[i], Ui.Content(shown[0]));
                }
            }
        }
    }

    [Fact]
    public void ChangeLogListsElevenReleasesNewestFirst()
    {
        using (Gui gui = Ui.Start())
        {
            Ui.Click(Ui.Field<Panel>(gui, "pnlMenuChangelog"));
            Panel[] cards = Ui.Content(Ui.Field<Panel>(gui, "changelogView")).Controls.OfType<Panel>().OrderBy(c => c.Top).ToArray();
            int[] bullets = { 4, 2, 1, 8, 6, 2, 1, 11, 3, 6, 4 };
            // Each card's height is 60, plus 24 per bullet, plus 20; for example, 4 bullets give
            // 60 + 96 + 20 = 176. The counts are listed newest release first, matching the cards
            // ordered by Top.
            Assert.Equal(bullets.Select(n => 60 + 24 * n + 20), cards.Select(c => c.Height));
        }
    }

    [Fact]
    public void MinimizedArgumentStartsHiddenWithTheTrayIcon()
    {
        string output = RunUtility("--minimized");
        Assert.Contains("hidden=True tray=True", output);
        // Application.Run shows the form; the window must still end up hidden in the tray.
        Assert.Contains("shown=False", output);
    }

    [Fact]
    public void ChangelogArgumentOpensTheChangeLogOnceShown()
    {
        Assert.Contains("changelog=True", RunUtility("-changelog"));
    }

    static string RunUtility(string argument)
    {
        string launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.exe");
        ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + launcher + "\" " + argument)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        };
        using (Process p = Process.Start(psi))
        {
            // A launcher that hangs is killed after 30 seconds, so the test still reads whatever
            // it printed.
            if (!p.WaitForExit(30000)) p.Kill();
            return p.StandardOutput.ReadToEnd();
        }
    }
}
