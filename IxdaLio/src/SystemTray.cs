/*
 * Keeps the form reachable from a notification-area icon while the form is hidden. Setup builds
 * the icon hidden. HandleFormClosing turns a user close into hiding the form and showing the icon.
 * A left click or Open restores the form and hides the icon again, while Exit hides the icon and
 * ends the application.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxdaLio
{
    internal static class SystemTray
    {
        // Initializes and configures the system tray icon and context menu
        internal static NotifyIcon Setup(Form form)
        {
            NotifyIcon trayIcon = new NotifyIcon();
            trayIcon.Icon = form.Icon;
            trayIcon.Text = "IxdaLio";
            trayIcon.Visible = false;
            trayIcon.MouseClick += (s, e) => { if (e.Button != MouseButtons.Left) return; form.Show(); form.WindowState = FormWindowState.Normal; form.BringToFront(); trayIcon.Visible = false; };
            
            ContextMenuStrip trayMenu = new ContextMenuStrip();
            trayMenu.Items.Add("Open", null, (s, e) => { form.Show(); form.WindowState = FormWindowState.Normal; form.BringToFront(); trayIcon.Visible = false; });
            trayMenu.Items.Add("-");
            trayMenu.Items.Add("Exit", null, (s, e) => { trayIcon.Visible = false; Application.Exit(); });
            trayIcon.ContextMenuStrip = trayMenu;

            return trayIcon;
        }

        // Intercepts form close events to minimize to tray instead of exiting, unless the form is actually closing
        internal static void HandleFormClosing(FormClosingEventArgs e, Form form, NotifyIcon trayIcon)
        {
            Gui gui = form as Gui;
            // When the Gui has set actuallyClosing, the close goes ahead and only the icon is
            // hidden so it doesn't linger.
            if (gui != null && gui.actuallyClosing)
            {
                trayIcon.Visible = false;
                return;
            }

            // Closes for other reasons, such as a system shutdown, pass through uncancelled.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                form.Hide();
                trayIcon.Visible = true;
                trayIcon.ShowBalloonTip(1000, "IxdaLio", "Minimized to system tray", ToolTipIcon.Info);
            }
        }
    }
}
