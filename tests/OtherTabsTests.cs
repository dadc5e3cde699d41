/*
 * Tests of the Network, Peripherals, Telemetry and Visuals tabs on a real Gui. Besides cycling
 * every card, they check the script that Configure Ethernet's Apply runs, and the DNS benchmark:
 * its scan result, the DNSProvider state it saves, and the netsh commands its Apply runs.
 * NetworkCards opens the Network tab and returns its two cards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IxdaLio;
using Xunit;

public class OtherTabsTests
{
    [Fact]
    public void EveryNetworkPeripheralsTelemetryAndVisualsCardRunsItsScriptThenItsRevert()
    {
        using (Gui gui = Ui.Start())
        {
            // Menus and views pair by index, so both arrays must keep the same order.
            string[] menus = { "pnlMenuNetwork", "pnlMenuPeripherals", "pnlMenuTelemetry", "pnlMenuVisual" };
            string[] views = { "networkView", "peripheralsView", "telemetryView", "visualView" };
            for (int i = 0; i < menus.Length; i++)
            {
                Ui.Click(Ui.Field<Panel>(gui, menus[i]));
                Ui.TurnEveryCardOnThenOff(Ui.Field<Panel>(gui, views[i]));
            }
        }
    }

    [Fact]
    public void ConfigureEthernetApplyRunsItsScript()
    {
        using (Gui gui = Ui.Start())
        {
            StubLog.Clear();
            Ui.Click(NetworkCards(gui)[0].Controls.OfType<Panel>().Single());
            Assert.True(Ui.PumpUntil(() => StubLog.Scripts().Length == 1));
            Assert.Equal("ConfigureEthernet.bat", StubLog.Scripts()[0]);
            Assert.Contains(StubLog.Resource("ConfigureEthernet.bat"), StubLog.Text);
        }
    }

    [Fact]
    public void DnsScanPicksTheFasterProviderOrCloudflareWhenNeitherAnswersAndApplySetsIt()
    {
        using (Gui gui = Ui.Start())
        {
            Panel dns = NetworkCards(gui)[1];
            Panel[] buttons = dns.Controls.OfType<Panel>().OrderBy(b => b.Left).ToArray();
            Panel scan = buttons[0], apply = buttons[1];

            // An empty STUB_PING_MS is the case where neither provider answers. The scan is then
            // expected to report Cloudflare at 9999ms and save DNSProvider as true.
            Environment.SetEnvironmentVariable("STUB_PING_MS", "");
            // As in a debug run on Windows: a control touched off its own thread throws.
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                Ui.Click(scan);
                // dnsScanning is a local shared by the card's handlers, read through Ui.Captured;
                // the scan is over once it turns false.
                Assert.True(Ui.PumpUntil(() => !Ui.Captured<bool>(dns, "dnsScanning")));
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = false;
            }
            Assert.True(apply.Enabled);
            Assert.Equal("Cloudflare: 9999ms", Ui.Captured<string>(dns, "scanResultText"));
            Assert.True(Gui.LoadTweakState("DNSProvider"));

            // Google at 12ms beats Cloudflare at 31ms, so the result names Google and DNSProvider
            // is saved as false.
            Environment.SetEnvironmentVariable("STUB_PING_MS", "1.1.1.1=31,8.8.8.8=12");
            Ui.Click(scan);
            Assert.True(Ui.PumpUntil(() => Ui.Captured<string>(dns, "scanResultText") == "Google: 12ms" && !Ui.Captured<bool>(dns, "dnsScanning")));
            Assert.False(Gui.LoadTweakState("DNSProvider"));

            // DNSOptimize is cleared first, so the last wait proves that Apply itself saves it as
            // true.
            Gui.SaveTweakState("DNSOptimize", false);
            StubLog.Clear();
            Ui.Click(apply);
            Assert.True(Ui.PumpUntil(() => StubLog.Text.Contains("netsh")));
            Assert.Contains("netsh interface ip set dns name=Ethernet static 8.8.8.8 primary && netsh interface ip add dns name=Ethernet 8.8.4.4 index=2", StubLog.Text);
            Assert.True(Ui.PumpUntil(() => Gui.LoadTweakState("DNSOptimize")));
        }
    }

    // The Configure Ethernet card, and the DNS Benchmark card.
    static Panel[] NetworkCards(Gui gui)
    {
        Ui.Click(Ui.Field<Panel>(gui, "pnlMenuNetwork"));
        // The two network cards are the only 160-pixel-tall panels; ordering by Left gives
        // Configure Ethernet, then DNS Benchmark.
        return Ui.Content(Ui.Field<Panel>(gui, "networkView")).Controls.OfType<Panel>()
            .Where(p => p.Height == 160).OrderBy(p => p.Left).ToArray();
    }
}
