using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxdaLio;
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
}
