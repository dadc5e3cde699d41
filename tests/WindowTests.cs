/*
 * Tests of the main window's frame and of notifications. The close button ends the window and
 * hides its tray icon, while minimizing or a plain Close hides it to the tray until the tray
 * menu's first item brings it back. A tall view scrolls by wheel and thumb, a view that fits hides
 * its track, and a notification slides in at the bottom right, then closes itself.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxdaLio;
using Xunit;

public class WindowTests
{
    [Fact]
    public void TitleBarPressThenCloseButtonClosesForGood()
    {
        Gui gui = Ui.Start();
        NotifyIcon tray = Ui.Field<NotifyIcon>(gui, "trayIcon");
        // A title bar press comes first, so the close button must still end the window after one.
        Ui.Mouse(Ui.Field<Panel>(gui, "pnlTitleBar"), "OnMouseDown", MouseButtons.Left, 10);
        Ui.Click(Ui.Field<Panel>(gui, "btnClose"));
        Assert.True(Ui.PumpUntil(() => gui.IsDisposed, 3000));
        Assert.False(tray.Visible);
    }

    [Fact]
    public void MinimizeAndUserCloseHideToTheTrayAndOpenBringsTheWindowBack()
    {
        using (Gui gui = Ui.Start())
        {
            NotifyIcon tray = Ui.Field<NotifyIcon>(gui, "trayIcon");
            Ui.Click(Ui.Field<Panel>(gui, "btnMinimize"));
            Assert.False(gui.Visible);
            Assert.True(tray.Visible);
            tray.ContextMenuStrip.Items[0].PerformClick();
            Assert.True(gui.Visible);
            Assert.False(tray.Visible);

            // Close from code is handled like a user close: the window hides to the tray instead
            // of being disposed.
            gui.Close();
            Ui.Pump(100);
            Assert.False(gui.IsDisposed);
            Assert.False(gui.Visible);
            Assert.True(tray.Visible);
        }
    }

    [Fact]
    public void TallViewScrollsByWheelAndThumbAndAViewThatFitsHidesItsTrack()
    {
        using (Gui gui = Ui.Start())
        {
            Panel system = Ui.Field<Panel>(gui, "systemView");
            Panel content = Ui.Content(system);
            Panel track = system.Controls.OfType<Panel>().Single(p => p.Dock == DockStyle.Right);
            Assert.True(track.Visible);
            Ui.Wheel(Ui.TweakCards(system)[0], -120);
            Assert.True(Ui.PumpUntil(() => content.Top < 0, 3000));
            // Waits for the wheel's glide to settle, so the thumb drag is compared against a still
            // position.
            Ui.Pump(1500);
            int glided = content.Top;

            Panel thumb = (Panel)track.Controls[0];
            Ui.Mouse(thumb, "OnMouseDown", MouseButtons.Left, 5);
            // Dragging the thumb down 100 pixels must scroll further, so the content's Top drops
            // below the glided value.
            Ui.Mouse(thumb, "OnMouseMove", MouseButtons.Left, 105);
            Assert.True(content.Top < glided);

            Ui.Click(Ui.Field<Panel>(gui, "pnlMenuPeripherals"));
            Panel peripherals = Ui.Field<Panel>(gui, "peripheralsView");
            Assert.False(peripherals.Controls.OfType<Panel>().Single(p => p.Dock == DockStyle.Right).Visible);
        }
    }

    [Fact]
    public void NotificationSlidesInAtBottomRightThenClosesItself()
    {
        Notification.ShowNotification("Power Plan", "Done.");
        Notification toast = Application.OpenForms.OfType<Notification>().Last();
        Rectangle area = Screen.PrimaryScreen.WorkingArea;
        // The toast's resting place is 20 pixels in from the working area's bottom and right
        // edges.
        Assert.True(Ui.PumpUntil(() => toast.Top == area.Bottom - toast.Height - 20, 3000));
        Assert.Equal(area.Right - toast.Width - 20, toast.Left);
        Assert.True(Ui.PumpUntil(() => toast.IsDisposed, 8000));
    }
}
