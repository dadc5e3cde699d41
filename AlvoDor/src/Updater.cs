/*
 * Shows a borderless dark window that checks a server for a newer version, then downloads and
 * starts it. The constructor builds the controls and then starts the check. The check runs on a
 * background task: it reads a version text from the server base address in the app settings and
 * compares it with the built-in version string. A different, non-empty value leads to
 * DownloadUpdate, which saves the executable to the temp folder while filling a progress bar, then
 * launches it and exits. A matching value exits after a short pause, and failures show a status
 * and reveal Retry, which repeats the check. Background code reaches the controls only through
 * Invoke, mostly via UpdateUI.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlvoDor
{
    internal class Updater : Form
    {
        /// <summary>
        /// SendMessage and ReleaseCapture together let the custom title panel drag the window,
        /// because the form has no system border.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        /// <summary>
        /// These go to SendMessage so Windows treats a press on the title panel as a press on a
        /// window caption.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

        private Panel titleBar;
        private Panel btnClose;
        private Label lblTitle;
        private Label lblStatus;
        private ProgressBar progressBar;
        private Panel btnCancel;
        private Panel btnRetry;
        private Timer spinTimer;

        /// <summary>
        /// Start angle of the spinner arc in degrees; it grows by 8 each tick and is never wrapped,
        /// since only its position on the circle matters for drawing.
        /// </summary>
        private float spinAngle = 0;
        /// <summary>
        /// Compared by plain string inequality, not as a number, so any differing non-empty server
        /// text counts as a new version.
        /// </summary>
        private string currentVersion = "1.0.9";
        /// <summary>
        /// Built once from the UpdateServer setting, which must end with a separator because file
        /// names are appended directly; a missing setting leaves only the file name, which new Uri
        /// rejects and DownloadUpdate's catch reports.
        /// </summary>
        private string downloadUrl = ConfigurationManager.AppSettings["UpdateServer"] + "Selmera%20Utility.exe";

        public Updater()
        {
            InitializeComponents();
            // The check begins before Application.Run; its Invoke calls work because reading
            // this.Handle during setup already created the window handle.
            CheckForUpdates();
        }

        private void InitializeComponents()
        {
            this.Text = "Selmera Utility Updater";
            this.Size = new Size(420, 260);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.FromArgb(18, 18, 18);
            this.ForeColor = Color.White;
            this.TopMost = true;

            // Enable the dark window theme
            try
            {
                int attrValue = 1;
                // Reading this.Handle here forces the window handle to exist early; the empty
                // catch lets the form run where the dwmapi call cannot be bound.
                DwmSetWindowAttribute(this.Handle, DWMWA_USE_IMMERSIVE_DARK_MODE, ref attrValue, sizeof(int));
            }
            catch { }

            // Custom Title Bar
            titleBar = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.FromArgb(24, 24, 24) };
            titleBar.MouseDown += TitleBar_MouseDown;

            lblTitle = new Label
            {
                Text = "Selmera Utility Updater",
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                ForeColor = Color.White,
                Location = new Point(12, 10),
                AutoSize = true
            };
            titleBar.Controls.Add(lblTitle);

            // Close Button
            btnClose = new Panel { Size = new Size(30, 30), Location = new Point(380, 5), BackColor = Color.Transparent, Cursor = Cursors.Hand };
            btnClose.Paint += BtnClose_Paint;
            // Closing the only form passed to Application.Run ends the message loop.
            btnClose.Click += (s, e) => this.Close();
            btnClose.MouseEnter += (s, e) => { btnClose.Invalidate(); };
            btnClose.MouseLeave += (s, e) => { btnClose.Invalidate(); };
            titleBar.Controls.Add(btnClose);

            this.Controls.Add(titleBar);

            lblStatus = new Label
            {
                Text = "Checking for updates...",
                Font = new Font("Segoe UI", 9.5f),
                ForeColor = Color.FromArgb(180, 180, 180),
                Location = new Point(20, 60),
                Size = new Size(380, 24)
            };
            this.Controls.Add(lblStatus);

            progressBar = new ProgressBar
            {
                Location = new Point(20, 95),
                Size = new Size(370, 20),
                Style = ProgressBarStyle.Continuous,
                Visible = false
            };
            this.Controls.Add(progressBar);

            // Modern Spinner (single arc)
            Panel spinner = new Panel
            {
                Size = new Size(40, 40),
                Location = new Point(185, 130),
                BackColor = Color.Transparent
            };
            spinner.Paint += Spinner_Paint;
            this.Controls.Add(spinner);

            // At 16 ms per tick and 8 degrees per tick, the arc turns about 500 degrees per
            // second.
            spinTimer = new Timer { Interval = 16 }; // ~60 FPS
            spinTimer.Tick += (s, e) =>
            {
                spinAngle += 8;
                spinner.Invalidate();
            };

            btnCancel = CreateButton("Cancel", 100, Color.FromArgb(45, 45, 45));
            btnCancel.Location = new Point(120, 185);
            btnCancel.Click += (s, e) => { spinTimer.Stop(); Application.Exit(); };
            this.Controls.Add(btnCancel);

            btnRetry = CreateButton("Retry", 100, Color.FromArgb(45, 45, 45));
            btnRetry.Location = new Point(230, 185);
            btnRetry.Visible = false;
            btnRetry.Click += (s, e) =>
            {
                // Rerunning the check resets the status, hides Retry and the progress bar, and
                // restarts the spinner before querying again.
                CheckForUpdates();
            };
            this.Controls.Add(btnRetry);

            spinTimer.Start();
        }

        private Panel CreateButton(string text, int width, Color bgColor)
        {
            Panel btn = new Panel
            {
                Size = new Size(width, 30),
                BackColor = bgColor,
                Cursor = Cursors.Hand
            };

            // Captured by the Paint and mouse lambdas, so each button from this method keeps its
            // own hover state.
            bool hover = false;

            btn.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Color c = hover ? Color.FromArgb(60, 60, 60) : bgColor;

                using (SolidBrush brush = new SolidBrush(c))
                using (GraphicsPath path = GetRoundedRectPath(new Rectangle(0, 0, btn.Width - 1, btn.Height - 1), 6))
                {
                    g.FillPath(brush, path);
                    using (Pen p = new Pen(Color.FromArgb(70, 70, 70), 1))
                    {
                        g.DrawPath(p, path);
                    }
                }

                using (Font f = new Font("Segoe UI", 8.5f, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, text, f, 
                        new Rectangle(0, 0, btn.Width, btn.Height), 
                        Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            };

            btn.MouseEnter += (s, e) => { hover = true; btn.Invalidate(); };
            btn.MouseLeave += (s, e) => { hover = false; btn.Invalidate(); };

            return btn;
        }

        // Draws modern close X
        private void BtnClose_Paint(object sender, PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // For the 30x30 panel the centre is (15,15), so the strokes run from (11,11) to
            // (19,19) and from (11,19) to (19,11).
            int length = 8;
            int cx = btnClose.Width / 2;
            int cy = btnClose.Height / 2;

            using (Pen pen = new Pen(Color.White, 1.5f))
            {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                g.DrawLine(pen, cx - length / 2, cy - length / 2, cx + length / 2, cy + length / 2);
                g.DrawLine(pen, cx - length / 2, cy + length / 2, cx + length / 2, cy - length / 2);
            }
        }

        // Spinner that draws one arc over a faint circle
        private void Spinner_Paint(object sender, PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The centre (20,20) is the middle of the 40x40 spinner panel, and radius 10 gives a
            // 20x20 box starting at (10,10).
            float cx = 20, cy = 20, radius = 10;

            // Draw faint background circle
            using (Pen pen = new Pen(Color.FromArgb(40, 40, 40), 2.5f))
            {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                g.DrawArc(pen, cx - radius, cy - radius, radius * 2, radius * 2, 0, 360);
            }

            // Draw spinning single arc
            using (Pen pen = new Pen(Color.FromArgb(100, 100, 100), 2.5f))
            {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                // The 270-degree sweep leaves a 90-degree gap so the rotation is visible; GDI+
                // measures the start angle clockwise from the x axis.
                g.DrawArc(pen, cx - radius, cy - radius, radius * 2, radius * 2, spinAngle, 270);
            }
        }

        private void TitleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Dropping the capture the panel took on press and then posting a caption press
                // hands the drag to the system's own move loop.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void CheckForUpdates()
        {
            lblStatus.Text = "Checking for updates...";
            btnRetry.Visible = false;
            progressBar.Visible = false;
            spinTimer.Start();

            // The network work runs on a pool thread so the message loop keeps painting the
            // spinner.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // This sets the protocol for the whole process, so the later download also
                    // uses TLS 1.2.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    using (WebClient web = new WebClient())
                    {
                        string remoteVersion = web.DownloadString(ConfigurationManager.AppSettings["UpdateServer"] + "version.txt").Trim();
                        // The text is trimmed before this test, so a trailing newline does not
                        // make equal versions look different; an empty reply counts as up to date.
                        if (!string.IsNullOrEmpty(remoteVersion) && remoteVersion != currentVersion)
                        {
                            UpdateUI("New version available: " + remoteVersion);
                            // The pause keeps the version message readable before the status
                            // changes to downloading.
                            System.Threading.Thread.Sleep(1000);
                            // Runs on this same background thread; it only starts an asynchronous
                            // download and returns.
                            DownloadUpdate();
                        }
                        else
                        {
                            UpdateUI("You are up to date!");
                            spinTimer.Stop();
                            spinTimer.Dispose();
                            System.Threading.Thread.Sleep(1500);
                            // Exit is marshalled to the UI thread because this code runs on the
                            // pool thread.
                            this.Invoke(new Action(() => Application.Exit()));
                        }
                    }
                }
                catch
                {
                    UpdateUI("Failed to check for updates");
                    spinTimer.Stop();
                    // Control properties are set through Invoke because this catch runs on the
                    // background thread.
                    this.Invoke(new Action(() => btnRetry.Visible = true));
                }
            });
        }

        private void DownloadUpdate()
        {
            UpdateUI("Downloading update...");
            this.Invoke(new Action(() =>
            {
                progressBar.Visible = true;
                progressBar.Value = 0;
            }));

            try
            {
                // A fresh GUID gives each attempt its own file, so a retry never collides with an
                // earlier partial download.
                string tempExe = Path.Combine(Path.GetTempPath(), "SelmeraUpdate_" + Guid.NewGuid().ToString() + ".exe");
                using (WebClient web = new WebClient())
                {
                    web.DownloadProgressChanged += (s, e) =>
                    {
                        // ProgressPercentage runs from 0 to 100, which matches the progress bar's
                        // default range.
                        this.Invoke(new Action(() => progressBar.Value = e.ProgressPercentage));
                    };

                    web.DownloadFileCompleted += (s, e) =>
                    {
                        // The download counts as successful only with no error and no
                        // cancellation; anything else reports failure and offers Retry.
                        if (e.Error == null && !e.Cancelled)
                        {
                            UpdateUI("Starting installer...");
                            spinTimer.Stop();
                            spinTimer.Dispose();

                            // With UseShellExecute the downloaded file starts as its own process,
                            // so the updater can exit right after.
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = tempExe,
                                UseShellExecute = true
                            });

                            this.Invoke(new Action(() => Application.Exit()));
                        }
                        else
                        {
                            UpdateUI("Download failed");
                            spinTimer.Stop();
                            this.Invoke(new Action(() => btnRetry.Visible = true));
                        }
                    };

                    // DownloadFileAsync returns at once, so the completion handler above decides
                    // the outcome; the catch below only sees errors raised while starting, such as
                    // a malformed URL.
                    web.DownloadFileAsync(new Uri(downloadUrl), tempExe);
                }
            }
            catch
            {
                UpdateUI("Download failed");
                spinTimer.Stop();
                this.Invoke(new Action(() => btnRetry.Visible = true));
            }
        }

        private void UpdateUI(string status)
        {
            // Skipping a disposed form and swallowing Invoke failures keeps late status messages
            // from throwing while the window shuts down.
            if (this.IsDisposed) return;
            try
            {
                this.Invoke(new Action(() => lblStatus.Text = status));
            }
            catch { }
        }

        /// <summary>
        /// Builds a closed outline from four quarter arcs, clockwise from the top-left corner, with
        /// GraphicsPath joining the arcs by straight edges. For bounds (0,0,99,29) and radius 6,
        /// the 12x12 corner boxes sit at x 0 and 87 and at y 0 and 17. The radius must not exceed
        /// half the shorter side.
        /// </summary>
        private static GraphicsPath GetRoundedRectPath(Rectangle bounds, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            Size size = new Size(diameter, diameter);
            Rectangle arc = new Rectangle(bounds.Location, size);

            path.AddArc(arc, 180, 90);
            arc.X = bounds.Right - diameter;
            path.AddArc(arc, 270, 90);
            arc.Y = bounds.Bottom - diameter;
            path.AddArc(arc, 0, 90);
            arc.X = bounds.Left;
            path.AddArc(arc, 90, 90);
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Updater());
        }
    }
}
