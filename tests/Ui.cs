using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using IxdaLio;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the real windows as a user does: shows them, clicks their controls, and pumps the
// message queue so that their timers and background work come back to the UI thread.
static class Ui
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, Private).GetValue(owner);
    }

    // A local that a view's handlers share, read from the closure behind the control's Paint
    // handler (the event's key is Mono's).
    public static T Captured<T>(Control control, string name)
    {
        EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", Private).GetValue(control);
        object key = typeof(Control).GetField("PaintEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        object closure = events[key].GetInvocationList()[0].Target;
        return (T)closure.GetType().GetField(name).GetValue(closure);
    }

    public static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", Private).Invoke(control, new object[] { EventArgs.Empty });
    }

    public static void Wheel(Control control, int delta)
    {
        typeof(Control).GetMethod("OnMouseWheel", Private).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, delta) });
    }

    public static void Mouse(Control control, string handler, MouseButtons button, int y)
    {
        typeof(Control).GetMethod(handler, Private).Invoke(control, new object[] { new MouseEventArgs(button, 1, 5, y, 0) });
    }

    public static void Pump(int milliseconds)
    {
        PumpUntil(() => false, milliseconds);
    }

    public static bool PumpUntil(Func<bool> done, int milliseconds = 10000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            if (done()) return true;
            Thread.Sleep(5);
        }
        return false;
    }

    public static Gui Start()
    {
        Gui gui = new Gui();
        gui.Show();
        Pump(300);
        return gui;
    }

    // Each view scrolls one inner panel; the scroll track beside it is docked.
    public static Panel Content(Control view)
    {
        return view.Controls.OfType<Panel>().Single(p => p.Dock == DockStyle.None);
    }

    public static Panel[] TweakCards(Control view)
    {
        return Content(view).Controls.OfType<Panel>().Where(p => p.Height == 130).ToArray();
    }

    public static Panel Toggle(Control card)
    {
        return card.Controls.OfType<Panel>().Single(p => p.Size == new Size(44, 24));
    }

    public static string Status(Control card)
    {
        return card.Controls.OfType<Label>().Single().Text;
    }

    public static Notification[] Notifications(string title)
    {
        // The "Error" notification opens from the switch's worker thread, so the list of open
        // forms can change while it is read; PumpUntil then reads it again.
        try { return Application.OpenForms.OfType<Notification>().Where(n => Field<string>(n, "title") == title).ToArray(); }
        catch (InvalidOperationException) { return new Notification[0]; }
    }

    // Turns every tweak card of the view on, then off, as a user clicks them: each card must save
    // its state under its title, run its own enable script, then its Revert script, through cmd.
    public static void TurnEveryCardOnThenOff(Panel view, Action afterOn = null)
    {
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\SelraraUtility\Tweaks", false);
        Panel[] cards = TweakCards(view);
        string[] enable = null;
        foreach (bool on in new[] { true, false })
        {
            StubLog.Clear();
            foreach (Panel card in cards)
            {
                // One click at a time: Mono's registry loses values written by two threads at
                // once, as each card's switch saves from its own thread.
                Click(Toggle(card));
                Pump(100);
            }
            string status = on ? "On" : "Off";
            Assert.True(PumpUntil(() => cards.All(c => Status(c) == status) && StubLog.Scripts().Length == cards.Length));
            string[] scripts = StubLog.Scripts();
            Assert.Equal(cards.Length, scripts.Distinct().Count());
            foreach (string script in scripts) Assert.Contains(StubLog.Resource(script), StubLog.Text);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\SelraraUtility\Tweaks"))
            {
                Assert.Equal(Enumerable.Repeat(on ? 1 : 0, cards.Length), key.GetValueNames().Select(n => (int)key.GetValue(n)));
            }
            if (on)
            {
                Assert.DoesNotContain(scripts, s => s.StartsWith("Revert"));
                enable = scripts;
                if (afterOn != null) afterOn();
            }
            else
            {
                Assert.Equal(enable.Select(s => "revert" + s.ToLower()).OrderBy(s => s), scripts.Select(s => s.ToLower()).OrderBy(s => s));
            }
        }
    }
}

// The stand-ins' log: stubs/cmd.exe and the bundled tools' stand-ins append to $STUB_LOG.
static class StubLog
{
    public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "selmera-tests-" + Process.GetCurrentProcess().Id + ".log");

    static StubLog()
    {
        Environment.SetEnvironmentVariable("STUB_LOG", Path);
    }

    public static void Clear()
    {
        File.WriteAllText(Path, "");
    }

    public static string Text
    {
        get { return File.ReadAllText(Path); }
    }

    // The batch files that cmd was given, by the name Gui.ExtractResource gave them.
    public static string[] Scripts()
    {
        return Regex.Matches(Text, @"SelraraUtil_(\S+\.bat)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    public static string Resource(string name)
    {
        return System.Text.Encoding.UTF8.GetString(Bytes(name)).Replace("\r", "");
    }

    public static byte[] Bytes(string resource)
    {
        using (MemoryStream bytes = new MemoryStream())
        {
            typeof(Gui).Assembly.GetManifestResourceStream(resource).CopyTo(bytes);
            return bytes.ToArray();
        }
    }
}
