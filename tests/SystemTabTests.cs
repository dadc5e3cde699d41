/*
 * Tests of the System tab. Every tweak card runs its script then its revert, and a second Gui
 * started while they are on shows each card as On. The power plan toggle runs its import script,
 * then Revert.bat, and shows an Error notification when the script cannot be extracted.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxdaLio;
using Xunit;

public class SystemTabTests
{
    [Fact]
    public void EverySystemCardRunsItsScriptThenItsRevertAndKeepsItsStateAcrossStarts()
    {
        using (Gui gui = Ui.Start())
        {
            Ui.TurnEveryCardOnThenOff(Ui.Field<Panel>(gui, "systemView"), () =>
            {
                using (Gui again = Ui.Start())
                {
                    // A fresh Gui reads each card's state back, so every card must show On after
                    // the first pass.
                    Assert.All(Ui.TweakCards(Ui.Field<Panel>(again, "systemView")), card => Assert.Equal("On", Ui.Status(card)));
                }
            });
        }
    }

    [Fact]
    public void PowerPlanToggleRunsItsScriptAndWaitsBeforeTheNotificationOrShowsAnError()
    {
        using (Gui gui = Ui.Start())
        {
            // The power plan card is the only 75-pixel-tall panel in the System content.
            Panel card = Ui.Content(Ui.Field<Panel>(gui, "systemView")).Controls.OfType<Panel>().Single(p => p.Height == 75);
            Panel toggle = Ui.Toggle(card);

            StubLog.Clear();
            Ui.Click(toggle);
            Assert.True(Ui.PumpUntil(() => Ui.Notifications("Power Plan").Length == 1));
            Assert.Equal(new[] { "ImportSelmeraPowerPlan.bat" }, StubLog.Scripts());
            Assert.Contains(StubLog.Resource("ImportSelmeraPowerPlan.bat"), StubLog.Text);

            StubLog.Clear();
            Ui.Click(toggle);
            Assert.True(Ui.PumpUntil(() => Ui.Notifications("Power Plan").Length == 2));
            Assert.Equal(new[] { "Revert.bat" }, StubLog.Scripts());

            // A folder where the script is to be written makes its extraction fail.
            string blocked = Path.Combine(Path.GetTempPath(), "SelraraUtil_ImportSelmeraPowerPlan.bat");
            File.Delete(blocked);
            Directory.CreateDirectory(blocked);
            try
            {
                StubLog.Clear();
                Ui.Click(toggle);
                Assert.True(Ui.PumpUntil(() => Ui.Notifications("Error").Length == 1));
                Assert.Empty(StubLog.Scripts());
            }
            finally
            {
                // The folder is removed even when an assert fails, so later runs can extract the
                // script again.
                Directory.Delete(blocked);
            }
        }
    }
}
