using System;
using System.Windows.Forms;
using IxdaLio;

// The utility's own start (Gui.Main ends in Application.Run(new Gui())), run as a child process
// so that Gui reads that process's command line. It prints what the window shows, then quits.
static class Launcher
{
    static void Main()
    {
        Gui gui = new Gui();
        NotifyIcon tray = Ui.Field<NotifyIcon>(gui, "trayIcon");
        Console.WriteLine("hidden=" + (!gui.Visible && gui.WindowState == FormWindowState.Minimized && !gui.ShowInTaskbar) + " tray=" + tray.Visible);
        gui.Shown += (s, e) =>
        {
            Console.WriteLine("changelog=" + Ui.Field<Panel>(gui, "changelogView").Visible + " shown=" + gui.Visible);
            Application.Exit();
        };
        Application.Run(gui);
    }
}
