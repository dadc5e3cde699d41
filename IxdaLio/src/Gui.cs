/*
 * Builds a fixed 1280x720 borderless window with a left sidebar of tabs and a content area where
 * one view panel shows at a time, plus static helpers that other code uses for icons, scrolling,
 * registry state, commands, resources, toggles and cards. Main runs the form, InitializeComponent
 * creates every control, and Load selects the first tab and fills two views through Zakladki. A
 * tab click goes through SelectTab, which eases the sidebar highlight with AnimationTimer_Tick and
 * calls ShowView, which slides the chosen view up with ContentAnimTimer_Tick. Tweak cards read
 * their start state from the registry, and their switches run the tweak on a background thread and
 * save the state there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IxdaLio
{
    /// <summary>
    /// Every timer created by the form is a WinForms timer, so the animation fields below are read
    /// and written only on the UI thread, by tick handlers and paint handlers.
    /// </summary>
    public class Gui : Form
    {
        /// <summary>
        /// These colours are public so other code can match the theme. BgMain is also what the
        /// scroll track and thumb painting fill with.
        /// </summary>
        public static readonly Color BgMain = Color.FromArgb(0, 0, 0);
        public static readonly Color BgSidebar = Color.FromArgb(10, 10, 10);
        public static readonly Color TextPrimary = Color.White;
        /// <summary>
        /// The window border colour is passed to DWM as a Win32 COLORREF in ApplyNativeStyles.
        /// </summary>
        public static readonly Color BorderColor = Color.FromArgb(75, 75, 75);

        // WinApi Dll Imports for Dragging Form & DWM Styling
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// ReleaseCapture and SendMessage are used as a pair in PnlTitleBar_MouseDown to start a
        /// native window drag.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// With PreserveSig the HRESULT is returned as an int instead of being thrown, and
        /// ApplyNativeStyles ignores it.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = true)]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        /// <summary>
        /// A WM_NCLBUTTONDOWN message with HT_CAPTION tells the window that the left button went
        /// down on its caption.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// These three are DWM attribute ids. DWMWCP_ROUND is a value for the corner attribute, not
        /// an id.
        /// </summary>
        private const int DWMWA_WINDOW_CORNER_PREFERENCE = 33;
        private const int DWMWA_BORDER_COLOR = 34;
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
        private const int DWMWCP_ROUND = 2;

        /// <summary>
        /// This is the number of pixels below its centred spot where a view starts its slide.
        /// ShowView and ContentAnimTimer_Tick both use it.
        /// </summary>
        private const int contentAnimOffset = 45;

        /// <summary>
        /// This releases the handle that GetHicon created in the constructor, and it is called from
        /// Dispose.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr handle);

        // UI Panels & Views
        internal bool actuallyClosing = false;

        /// <summary>
        /// Docked controls are laid out in reverse order of addition, and pnlSidebar is added last.
        /// It is therefore docked first and takes the full height, the title bar spans only the
        /// width to its right, and pnlContent fills the remaining 1050x675.
        /// </summary>
        private Panel pnlSidebar, pnlContent, pnlTitleBar;
        private Label lblLogo;
        /// <summary>
        /// These are hand-painted panels, not buttons. Minimize hides the form and shows the tray
        /// icon. Close sets actuallyClosing before calling Close, and FormClosing passes the form
        /// to SystemTray.HandleFormClosing.
        /// </summary>
        private Panel btnClose, btnMinimize;
        
        /// <summary>
        /// The form owns this handle from GetHicon until Dispose destroys it. It stays zero when
        /// the embedded PNG is not found.
        /// </summary>
        private IntPtr myIconHandle = IntPtr.Zero;
        /// <summary>
        /// Each view is a 1050x675 panel inside pnlContent. The Resize handler on pnlContent
        /// centres only the control at index 0.
        /// </summary>
        private Panel systemView, nvidiaView, networkView, telemetryView, changelogView;


        private PictureBox pbLogo;

        // Sidebar items
        private Panel pnlMenuSystem;
        /// <summary>
        /// Each menu row is a 210x40 panel. Its Location.Y must match the value SelectTab assigns
        /// for it, or the highlight lands off the row.
        /// </summary>
        private Panel pnlMenuNvidia;
        private Panel pnlMenuNetwork, pnlMenuTelemetry, pnlMenuChangelog;
        private Panel pnlMenuVisual;
        private Panel pnlMenuPeripherals;
        private Panel visualView;
        private Panel peripheralsView;
        private Label lblSystemText, lblNvidiaText, lblNetworkText, lblTelemetryText, lblVisualText, lblPeripheralsText;

        // Animation state
        private Panel activeMenuPanel = null;
        /// <summary>
        /// The field stays null until the first SelectTab, which creates the timer through
        /// StartSidebarAnimation.
        /// </summary>
        private System.Windows.Forms.Timer animationTimer;
        /// <summary>
        /// This is the Y at which pnlSidebar paints the highlight and its 3 px bar. It starts at
        /// 110, the System row, so selecting System on load does not visibly move it.
        /// </summary>
        private double activeMenuY = 110;
        /// <summary>
        /// SelectTab sets this target, and AnimationTimer_Tick eases activeMenuY toward it.
        /// </summary>
        private double targetActiveMenuY = 110;

        // Hover state
        private System.Windows.Forms.Timer systemHoverTimer, nvidiaHoverTimer, networkHoverTimer, telemetryHoverTimer, visualHoverTimer, peripheralsHoverTimer, clHoverTimer;
        /// <summary>
        /// Each value runs from 0 to 1. The paint handlers use alpha × 10 as the ARGB alpha, so a
        /// fully hovered row is white at alpha 10 of 255.
        /// </summary>
        private float systemHoverAlpha = 0f, nvidiaHoverAlpha = 0f, networkHoverAlpha = 0f, telemetryHoverAlpha = 0f, visualHoverAlpha = 0f, peripheralsHoverAlpha = 0f, clHoverAlpha = 0f;
        /// <summary>
        /// Mouse enter sets a target to 1. A leave that really exits the row, or the form losing
        /// focus, sets it to 0.
        /// </summary>
        private float targetSystemHoverAlpha = 0f, targetNvidiaHoverAlpha = 0f, targetNetworkHoverAlpha = 0f, targetTelemetryHoverAlpha = 0f, targetVisualHoverAlpha = 0f, targetPeripheralsHoverAlpha = 0f, targetClHoverAlpha = 0f;

        // Content animation
        private System.Windows.Forms.Timer contentAnimTimer;
        /// <summary>
        /// This is the view that is sliding. ShowView replaces it on every switch, so only one
        /// slide is active at a time.
        /// </summary>
        private Control contentAnimTarget = null;
        /// <summary>
        /// The tick advances this from 0 to 1 and clamps it at 1.
        /// </summary>
        private float contentAnimProgress = 0f;
        /// <summary>
        /// The resting, centred position is computed once per switch in ShowView and held fixed
        /// during the slide.
        /// </summary>
        private int contentAnimBaseX = 0;
        private int contentAnimBaseY = 0;

        /// <summary>
        /// The icon comes from SystemTray.Setup and is made visible when the form is hidden to the
        /// tray.
        /// </summary>
        private NotifyIcon trayIcon;

        /// <summary>
        /// CreateParams is read when the window handle is created, so the extra style is present
        /// from the start.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_MINIMIZEBOX — required for Aero snap keyboard + pointer animation
                cp.Style |= 0x00020000;
                return cp;
            }
        }

        /// <summary>
        /// InitializeComponent first sets the icon from the executable's associated icon. The
        /// embedded PNG below then replaces it when found, and any failure leaves the earlier icon.
        /// </summary>
        public Gui()
        {
            EnableDoubleBuffer(this);

            this.InitializeComponent();
            // The tray icon must exist before the icon clone and the minimized-start branch below
            // touch it.
            this.trayIcon = SystemTray.Setup(this);
            try
            {
                // The name must match the manifest resource name exactly. A missing resource
                // returns null and is skipped.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selmera.png"))
                {
                    if (stream != null)
                    {
                        using (var bmp = new Bitmap(stream))
                        {
                            // GetHicon creates an unmanaged icon handle that Icon.FromHandle does
                            // not own. It is destroyed in Dispose, and the tray gets a clone.
                            this.myIconHandle = bmp.GetHicon();
                            // Icon.FromHandle does not copy the handle, so this Icon is only
                            // usable while myIconHandle is alive.
                            this.Icon = Icon.FromHandle(this.myIconHandle);
                            trayIcon.Icon = (Icon)this.Icon.Clone();
                        }
                    }
                }
            }
            catch { }
            // Only the first argument is checked. In that case the window starts hidden with the
            // tray icon showing. Application.Run shows the form, so it is hidden again once shown.
            if (Environment.GetCommandLineArgs().Length > 1 && Environment.GetCommandLineArgs()[1] == "--minimized")
            {
                this.WindowState = FormWindowState.Minimized;
                this.ShowInTaskbar = false;
                this.Visible = false;
                trayIcon.Visible = true;
                // Without this handler, Application.Run would show the window despite Visible
                // being false.
                this.Shown += (s, e) => this.Hide();
            }
        }

        /// <summary>
        /// Timers are stopped before disposal, so no tick runs against controls that are being torn
        /// down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the NotifyIcon removes its entry from the notification area.
                if (trayIcon != null) trayIcon.Dispose();
                // Some timers are created lazily, on the first tab selection or view switch, and
                // can still be null here.
                if (animationTimer != null) { animationTimer.Stop(); animationTimer.Dispose(); }
                if (systemHoverTimer != null) { systemHoverTimer.Stop(); systemHoverTimer.Dispose(); }
                if (nvidiaHoverTimer != null) { nvidiaHoverTimer.Stop(); nvidiaHoverTimer.Dispose(); }
                if (networkHoverTimer != null) { networkHoverTimer.Stop(); networkHoverTimer.Dispose(); }
                if (telemetryHoverTimer != null) { telemetryHoverTimer.Stop(); telemetryHoverTimer.Dispose(); }
                if (visualHoverTimer != null) { visualHoverTimer.Stop(); visualHoverTimer.Dispose(); }
                if (peripheralsHoverTimer != null) { peripheralsHoverTimer.Stop(); peripheralsHoverTimer.Dispose(); }
                if (clHoverTimer != null) { clHoverTimer.Stop(); clHoverTimer.Dispose(); }
                if (contentAnimTimer != null) { contentAnimTimer.Stop(); contentAnimTimer.Dispose(); }
            }
            // The icon handle is released on both dispose paths, not only when disposing managed
            // objects.
            if (myIconHandle != IntPtr.Zero)
            {
                DestroyIcon(myIconHandle);
                myIconHandle = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DoubleBuffered is protected on Control, so reflection is the way to set it on panels
        /// created outside a subclass. If the property is not found, nothing happens.
        /// </summary>
        internal static void EnableDoubleBuffer(Control c)
        {
            System.Reflection.PropertyInfo pi = typeof(Control).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (pi != null) pi.SetValue(c, true, null);
        }

        /// <summary>
        /// The styles are applied from Load, once the window handle exists.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.ApplyNativeStyles();
        }

        private void ApplyNativeStyles()
        {
            try
            {
                // These DWM attributes only take effect on Windows versions that support them. The
                // return codes are ignored.
                int preference = DWMWCP_ROUND;
                DwmSetWindowAttribute(this.Handle, DWMWA_WINDOW_CORNER_PREFERENCE, ref preference, sizeof(int));
                // ToWin32 packs the colour as COLORREF (0x00BBGGRR), the layout DWM expects for
                // the border colour.
                int borderColor = ColorTranslator.ToWin32(BorderColor);
                DwmSetWindowAttribute(this.Handle, DWMWA_BORDER_COLOR, ref borderColor, sizeof(int));
                int darkMode = 1;
                DwmSetWindowAttribute(this.Handle, DWMWA_USE_IMMERSIVE_DARK_MODE, ref darkMode, sizeof(int));
            }
            catch (Exception) { }
        }

        // ===================================
        // INITIALIZATION
        // ===================================
        private void InitializeComponent()
        {
            this.Text = "Selmera Tweaking Utility";
            this.Size = new Size(1280, 720);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = BgMain;
            this.ForeColor = TextPrimary;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;

            try
            {
                this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(
                    System.Reflection.Assembly.GetExecutingAssembly().Location);
                this.ShowIcon = true;
            }
            catch { }

            // ==========================================
            // Sidebar
            // ==========================================
            pnlSidebar = new Panel
            {
                Dock = DockStyle.Left,
                Width = 230,
                BackColor = BgSidebar
            };
            EnableDoubleBuffer(pnlSidebar);

            pbLogo = new PictureBox
            {
                Size = new Size(28, 28),
                Location = new Point(23, 20),
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = LoadIcon("Selmera.png")
            };
            pnlSidebar.Controls.Add(pbLogo);

            lblLogo = new Label
            {
                Text = "IxdaLio",
                Font = new Font("Segoe UI", 12f, FontStyle.Bold),
                ForeColor = TextPrimary,
                AutoSize = true,
                Location = new Point(56, 23)
            };
            pnlSidebar.Controls.Add(lblLogo);

            // ==========================================
            // Title Bar
            // ==========================================
            pnlTitleBar = new Panel
            {
                Dock = DockStyle.Top,
                Height = 45,
                BackColor = BgMain
            };
            pnlTitleBar.MouseDown += new MouseEventHandler(PnlTitleBar_MouseDown);
            EnableDoubleBuffer(pnlTitleBar);

            btnMinimize = new Panel
            {
                Size = new Size(35, 35),
                Location = new Point(pnlTitleBar.Width - 85, 5),
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            float minScale = 1.0f;
            bool minHover = false;
            btnMinimize.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (minHover)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb(37, 168, 85, 247)))
                    using (GraphicsPath gp = GetRoundedRectPath(new Rectangle(0, 0, btnMinimize.Width - 1, btnMinimize.Height - 1), 8))
                    {
                        g.FillPath(bg, gp);
                    }
                }

                int scaledSize = (int)(12 * minScale);
                int scaledThickness = (int)(2.5 * minScale);

                int cx = btnMinimize.Width / 2;
                int cy = btnMinimize.Height / 2;

                using (SolidBrush b = new SolidBrush(Color.White))
                {
                    g.FillRectangle(b, cx - scaledSize / 2, cy - scaledThickness / 2, scaledSize, scaledThickness);
                }
            };
            btnMinimize.MouseEnter += (s, e) => { minHover = true; minScale = 1.15f; btnMinimize.Invalidate(); };
            btnMinimize.MouseLeave += (s, e) => { minHover = false; minScale = 1.0f; btnMinimize.Invalidate(); };
            btnMinimize.MouseDown += (s, e) => { minScale = 0.9f; btnMinimize.Invalidate(); };
            btnMinimize.MouseUp += (s, e) => { minScale = 1.15f; btnMinimize.Invalidate(); };
            btnMinimize.Click += (s, e) => { this.Hide(); trayIcon.Visible = true; };

            btnClose = new Panel
            {
                Size = new Size(35, 35),
                Location = new Point(pnlTitleBar.Width - 45, 5),
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            float closeScale = 1.0f;
            bool closeHover = false;
            btnClose.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (closeHover)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb(64, 255, 68, 68)))
                    using (GraphicsPath gp = GetRoundedRectPath(new Rectangle(0, 0, btnClose.Width - 1, btnClose.Height - 1), 8))
                    {
                        g.FillPath(bg, gp);
                    }
                }

                int scaledSize = (int)(9 * closeScale);

                int cx = btnClose.Width / 2;
                int cy = btnClose.Height / 2;

                using (Pen p = new Pen(Color.White, 1.8f))
                {
                    p.StartCap = LineCap.Round;
                    p.EndCap = LineCap.Round;
                    g.DrawLine(p, cx - scaledSize / 2, cy - scaledSize / 2, cx + scaledSize / 2, cy + scaledSize / 2);
                    g.DrawLine(p, cx - scaledSize / 2, cy + scaledSize / 2, cx + scaledSize / 2, cy - scaledSize / 2);
                }
            };
            btnClose.MouseEnter += (s, e) => { closeHover = true; closeScale = 1.15f; btnClose.Invalidate(); };
            btnClose.MouseLeave += (s, e) => { closeHover = false; closeScale = 1.0f; btnClose.Invalidate(); };
            btnClose.MouseDown += (s, e) => { closeScale = 0.9f; btnClose.Invalidate(); };
            btnClose.MouseUp += (s, e) => { closeScale = 1.15f; btnClose.Invalidate(); };
            
            btnClose.Click += (s, e) => 
            {
                this.actuallyClosing = true;
                this.Close();
            };

            pnlTitleBar.Controls.Add(btnMinimize);
            pnlTitleBar.Controls.Add(btnClose);

            // ==========================================
            // Content Area
            // ==========================================
            pnlContent = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = BgMain
            };
            EnableDoubleBuffer(pnlContent);
            pnlContent.Resize += (s, e) =>
            {
                if (pnlContent.Controls.Count > 0)
                {
                    Control current = pnlContent.Controls[0];
                    current.Location = new Point((pnlContent.Width - current.Width) / 2, (pnlContent.Height - current.Height) / 2);
                }
            };

            // Views (Dynamic Panels)
            systemView = new Panel();
            nvidiaView = new Panel();
            networkView = new Panel();
            telemetryView = new Panel();
            
            // Set them to 1050x675 to fit the 1280x720 window cleanly around the sidebar and header!
            systemView.Size = new Size(1050, 675);
            nvidiaView.Size = new Size(1050, 675);
            networkView.Size = new Size(1050, 675);
            telemetryView.Size = new Size(1050, 675);

            pnlContent.Controls.Add(systemView);
            pnlContent.Controls.Add(nvidiaView);
            pnlContent.Controls.Add(networkView);
            pnlContent.Controls.Add(telemetryView);
            
            // Default View Visibility Initialization
            systemView.Visible = false;
            nvidiaView.Visible = false;
            networkView.Visible = false;
            telemetryView.Visible = false;


            // ==========================================
            // Sidebar Menus
            // ==========================================
            // System Menu
            pnlMenuSystem = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 110),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuSystem);
            pnlMenuSystem.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (systemHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(systemHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuSystem.Width - 1, pnlMenuSystem.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbSystem = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("System.png", Color.FromArgb(70, 130, 200)) // Exact Blue color
            };
            pnlMenuSystem.Controls.Add(pbSystem);

            lblSystemText = new Label
            {
                Text = "System",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuSystem.Controls.Add(lblSystemText);
            pnlSidebar.Controls.Add(pnlMenuSystem);

            Action selectSystem = () => SelectTab(pnlMenuSystem, systemView);
            pnlMenuSystem.Click += (s, e) => selectSystem();
            lblSystemText.Click += (s, e) => selectSystem();
            pbSystem.Click += (s, e) => selectSystem();

            // Hover timer
            systemHoverTimer = new System.Windows.Forms.Timer();
            systemHoverTimer.Interval = (int)(1000.0 / 120);
            systemHoverTimer.Tick += (s, e) =>
            {
                float diff = targetSystemHoverAlpha - systemHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { systemHoverAlpha = targetSystemHoverAlpha; systemHoverTimer.Stop(); }
                else systemHoverAlpha += diff * 0.18f;
                pnlMenuSystem.Invalidate();
            };
            EventHandler sHoverEnter = (s, e) => { targetSystemHoverAlpha = 1f; systemHoverTimer.Start(); };
            EventHandler sHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuSystem.PointToClient(Cursor.Position);
                if (!pnlMenuSystem.ClientRectangle.Contains(pt)) { targetSystemHoverAlpha = 0f; systemHoverTimer.Start(); }
            };
            pnlMenuSystem.MouseEnter += sHoverEnter;
            pnlMenuSystem.MouseLeave += sHoverLeave;
            foreach (Control ctrl in pnlMenuSystem.Controls) { ctrl.MouseEnter += sHoverEnter; ctrl.MouseLeave += sHoverLeave; }

            // NVIDIA Menu
            pnlMenuNvidia = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 155),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuNvidia);
            pnlMenuNvidia.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (nvidiaHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(nvidiaHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuNvidia.Width - 1, pnlMenuNvidia.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbNvidia = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("nvidia.png", Color.FromArgb(70, 130, 200))
            };
            pnlMenuNvidia.Controls.Add(pbNvidia);

            lblNvidiaText = new Label
            {
                Text = "NVIDIA",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuNvidia.Controls.Add(lblNvidiaText);
            pnlSidebar.Controls.Add(pnlMenuNvidia);

            Action selectNvidia = () => SelectTab(pnlMenuNvidia, nvidiaView);
            pnlMenuNvidia.Click += (s, e) => selectNvidia();
            lblNvidiaText.Click += (s, e) => selectNvidia();
            pbNvidia.Click += (s, e) => selectNvidia();

            // Hover timer
            nvidiaHoverTimer = new System.Windows.Forms.Timer();
            nvidiaHoverTimer.Interval = (int)(1000.0 / 120);
            nvidiaHoverTimer.Tick += (s, e) =>
            {
                float diff = targetNvidiaHoverAlpha - nvidiaHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { nvidiaHoverAlpha = targetNvidiaHoverAlpha; nvidiaHoverTimer.Stop(); }
                else nvidiaHoverAlpha += diff * 0.18f;
                pnlMenuNvidia.Invalidate();
            };
            EventHandler nvHoverEnter = (s, e) => { targetNvidiaHoverAlpha = 1f; nvidiaHoverTimer.Start(); };
            EventHandler nvHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuNvidia.PointToClient(Cursor.Position);
                if (!pnlMenuNvidia.ClientRectangle.Contains(pt)) { targetNvidiaHoverAlpha = 0f; nvidiaHoverTimer.Start(); }
            };
            pnlMenuNvidia.MouseEnter += nvHoverEnter;
            pnlMenuNvidia.MouseLeave += nvHoverLeave;
            foreach (Control ctrl in pnlMenuNvidia.Controls) { ctrl.MouseEnter += nvHoverEnter; ctrl.MouseLeave += nvHoverLeave; }

            // Network Menu
            pnlMenuNetwork = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 200),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuNetwork);
            pnlMenuNetwork.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (networkHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(networkHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuNetwork.Width - 1, pnlMenuNetwork.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbGlobe = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("globe.png", Color.FromArgb(70, 130, 200))
            };
            pnlMenuNetwork.Controls.Add(pbGlobe);

            lblNetworkText = new Label
            {
                Text = "Network",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuNetwork.Controls.Add(lblNetworkText);
            pnlSidebar.Controls.Add(pnlMenuNetwork);

            Action selectNetwork = () => 
            {
                SelectTab(pnlMenuNetwork, networkView);
                Zakladki.BuildNetworkView(this, networkView);
            };
            pnlMenuNetwork.Click += (s, e) => selectNetwork();
            lblNetworkText.Click += (s, e) => selectNetwork();
            pbGlobe.Click += (s, e) => selectNetwork();

            // Hover timer
            networkHoverTimer = new System.Windows.Forms.Timer();
            networkHoverTimer.Interval = (int)(1000.0 / 120);
            networkHoverTimer.Tick += (s, e) =>
            {
                float diff = targetNetworkHoverAlpha - networkHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { networkHoverAlpha = targetNetworkHoverAlpha; networkHoverTimer.Stop(); }
                else networkHoverAlpha += diff * 0.18f;
                pnlMenuNetwork.Invalidate();
            };
            EventHandler netHoverEnter = (s, e) => { targetNetworkHoverAlpha = 1f; networkHoverTimer.Start(); };
            EventHandler netHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuNetwork.PointToClient(Cursor.Position);
                if (!pnlMenuNetwork.ClientRectangle.Contains(pt)) { targetNetworkHoverAlpha = 0f; networkHoverTimer.Start(); }
            };
            pnlMenuNetwork.MouseEnter += netHoverEnter;
            pnlMenuNetwork.MouseLeave += netHoverLeave;
            foreach (Control ctrl in pnlMenuNetwork.Controls) { ctrl.MouseEnter += netHoverEnter; ctrl.MouseLeave += netHoverLeave; }

            // Telemetry Menu
            pnlMenuTelemetry = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 290),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuTelemetry);
            pnlMenuTelemetry.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (telemetryHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(telemetryHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuTelemetry.Width - 1, pnlMenuTelemetry.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbEye = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("eye.png", Color.FromArgb(70, 130, 200))
            };
            pnlMenuTelemetry.Controls.Add(pbEye);

            lblTelemetryText = new Label
            {
                Text = "Telemetry",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuTelemetry.Controls.Add(lblTelemetryText);
            pnlSidebar.Controls.Add(pnlMenuTelemetry);

            Action selectTelemetry = () => 
            {
                SelectTab(pnlMenuTelemetry, telemetryView);
                if (telemetryView.Controls.Count == 0) Zakladki.BuildTelemetryView(this, telemetryView);
            };
            pnlMenuTelemetry.Click += (s, e) => selectTelemetry();
            lblTelemetryText.Click += (s, e) => selectTelemetry();
            pbEye.Click += (s, e) => selectTelemetry();

            // Hover timer
            telemetryHoverTimer = new System.Windows.Forms.Timer();
            telemetryHoverTimer.Interval = (int)(1000.0 / 120);
            telemetryHoverTimer.Tick += (s, e) =>
            {
                float diff = targetTelemetryHoverAlpha - telemetryHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { telemetryHoverAlpha = targetTelemetryHoverAlpha; telemetryHoverTimer.Stop(); }
                else telemetryHoverAlpha += diff * 0.18f;
                pnlMenuTelemetry.Invalidate();
            };
            EventHandler telHoverEnter = (s, e) => { targetTelemetryHoverAlpha = 1f; telemetryHoverTimer.Start(); };
            EventHandler telHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuTelemetry.PointToClient(Cursor.Position);
                if (!pnlMenuTelemetry.ClientRectangle.Contains(pt)) { targetTelemetryHoverAlpha = 0f; telemetryHoverTimer.Start(); }
            };
            pnlMenuTelemetry.MouseEnter += telHoverEnter;
            pnlMenuTelemetry.MouseLeave += telHoverLeave;
            foreach (Control ctrl in pnlMenuTelemetry.Controls) { ctrl.MouseEnter += telHoverEnter; ctrl.MouseLeave += telHoverLeave; }

            // Peripherals Menu
            pnlMenuPeripherals = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 245),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuPeripherals);
            peripheralsHoverTimer = new System.Windows.Forms.Timer();
            pnlMenuPeripherals.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (peripheralsHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(peripheralsHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuPeripherals.Width - 1, pnlMenuPeripherals.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbMouse = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("mouse.png", Color.FromArgb(70, 130, 200))
            };
            pnlMenuPeripherals.Controls.Add(pbMouse);

            lblPeripheralsText = new Label
            {
                Text = "Peripherals",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuPeripherals.Controls.Add(lblPeripheralsText);
            pnlSidebar.Controls.Add(pnlMenuPeripherals);

            // Create Peripherals View
            peripheralsView = new Panel();
            peripheralsView.Size = new Size(1050, 675);
            peripheralsView.Visible = false;
            pnlContent.Controls.Add(peripheralsView);

            Action selectPeripherals = () =>
            {
                SelectTab(pnlMenuPeripherals, peripheralsView);
                Zakladki.BuildPeripheralsView(this, peripheralsView);
            };
            pnlMenuPeripherals.Click += (s, e) => selectPeripherals();
            lblPeripheralsText.Click += (s, e) => selectPeripherals();
            pbMouse.Click += (s, e) => selectPeripherals();

            // Hover timer
            peripheralsHoverTimer.Interval = (int)(1000.0 / 120);
            peripheralsHoverTimer.Tick += (s, e) =>
            {
                float diff = targetPeripheralsHoverAlpha - peripheralsHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { peripheralsHoverAlpha = targetPeripheralsHoverAlpha; peripheralsHoverTimer.Stop(); }
                else peripheralsHoverAlpha += diff * 0.18f;
                pnlMenuPeripherals.Invalidate();
            };
            EventHandler prHoverEnter = (s, e) => { targetPeripheralsHoverAlpha = 1f; peripheralsHoverTimer.Start(); };
            EventHandler prHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuPeripherals.PointToClient(Cursor.Position);
                if (!pnlMenuPeripherals.ClientRectangle.Contains(pt)) { targetPeripheralsHoverAlpha = 0f; peripheralsHoverTimer.Start(); }
            };
            pnlMenuPeripherals.MouseEnter += prHoverEnter;
            pnlMenuPeripherals.MouseLeave += prHoverLeave;
            foreach (Control ctrl in pnlMenuPeripherals.Controls) { ctrl.MouseEnter += prHoverEnter; ctrl.MouseLeave += prHoverLeave; }

            // Load initial system view safely
            this.Load += (s, e) =>
            {
                selectSystem();
                Zakladki.BuildSystemView(this, systemView);
                Zakladki.BuildNvidiaView(this, nvidiaView);

                int sidebarContentHeight = pnlSidebar.ClientSize.Height;
                int changelogMenuHeight = 40;
                int changelogBottomMargin = 16;
                this.pnlMenuChangelog.Location = new Point(10, sidebarContentHeight - changelogBottomMargin - changelogMenuHeight);

                // Fetch updates in background quietly
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(2000);
                    string newVersion = UpdateSystem.CheckForUpdates();
                    if (newVersion != null && !this.IsDisposed && this.IsHandleCreated)
                    {
                        try
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                UpdateSystem.PerformUpdate(this);
                            }));
                        }
                        catch { }
                    }
                });
            };

            // ==========================================
            // Visuals Menu
            // ==========================================
            pnlMenuVisual = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 335),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuVisual);
            pnlMenuVisual.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (visualHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(visualHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuVisual.Width - 1, pnlMenuVisual.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbStar = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("star.png", Color.FromArgb(70, 130, 200))
            };
            pnlMenuVisual.Controls.Add(pbStar);

            lblVisualText = new Label
            {
                Text = "Visuals",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuVisual.Controls.Add(lblVisualText);
            pnlSidebar.Controls.Add(pnlMenuVisual);

            // Create Visual View
            visualView = new Panel();
            visualView.Size = new Size(1050, 675);
            visualView.Visible = false;
            pnlContent.Controls.Add(visualView);

            Action selectVisual = () =>
            {
                SelectTab(pnlMenuVisual, visualView);
                Zakladki.BuildVisualsView(this, visualView);
            };
            pnlMenuVisual.Click += (s, e) => selectVisual();
            lblVisualText.Click += (s, e) => selectVisual();
            pbStar.Click += (s, e) => selectVisual();

            // Hover timer
            visualHoverTimer = new System.Windows.Forms.Timer();
            visualHoverTimer.Interval = (int)(1000.0 / 120);
            visualHoverTimer.Tick += (s, e) =>
            {
                float diff = targetVisualHoverAlpha - visualHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { visualHoverAlpha = targetVisualHoverAlpha; visualHoverTimer.Stop(); }
                else visualHoverAlpha += diff * 0.18f;
                pnlMenuVisual.Invalidate();
            };
            EventHandler vHoverEnter = (s, e) => { targetVisualHoverAlpha = 1f; visualHoverTimer.Start(); };
            EventHandler vHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuVisual.PointToClient(Cursor.Position);
                if (!pnlMenuVisual.ClientRectangle.Contains(pt)) { targetVisualHoverAlpha = 0f; visualHoverTimer.Start(); }
            };
            pnlMenuVisual.MouseEnter += vHoverEnter;
            pnlMenuVisual.MouseLeave += vHoverLeave;
            foreach (Control ctrl in pnlMenuVisual.Controls) { ctrl.MouseEnter += vHoverEnter; ctrl.MouseLeave += vHoverLeave; }

            // Changelog Menu (Sidebar bottom)
            pnlMenuChangelog = new Panel
            {
                Size = new Size(210, 40),
                Location = new Point(10, 567),
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(pnlMenuChangelog);
            clHoverTimer = new System.Windows.Forms.Timer();
            pnlMenuChangelog.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (clHoverAlpha > 0)
                {
                    using (SolidBrush bg = new SolidBrush(Color.FromArgb((int)(clHoverAlpha * 10), 255, 255, 255)))
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, pnlMenuChangelog.Width - 1, pnlMenuChangelog.Height - 1), 4))
                    {
                        g.FillPath(bg, path);
                    }
                }
            };

            PictureBox pbClIcon = new PictureBox
            {
                Size = new Size(16, 16),
                Location = new Point(16, 12),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Image = LoadIconTinted("document.png", Color.FromArgb(70, 130, 200))
            };
            pnlMenuChangelog.Controls.Add(pbClIcon);

            Label lblCl = new Label
            {
                Text = "Change-Log",
                Font = new Font("Segoe UI Semibold", 9.5f),
                ForeColor = TextPrimary,
                Location = new Point(38, 11),
                AutoSize = true,
                Cursor = Cursors.Hand,
                BackColor = Color.Transparent
            };
            pnlMenuChangelog.Controls.Add(lblCl);
            pnlSidebar.Controls.Add(pnlMenuChangelog);

            // Create Changelog View
            changelogView = new Panel();
            changelogView.Size = new Size(1050, 675);
            changelogView.Visible = false;
            pnlContent.Controls.Add(changelogView);

            Action selectChangelog = () =>
            {
                SelectTab(pnlMenuChangelog, changelogView);
                if (changelogView.Controls.Count == 0) ChangeLog.Build(changelogView);
            };
            pnlMenuChangelog.Click += (s, e) => selectChangelog();
            lblCl.Click += (s, e) => selectChangelog();
            pbClIcon.Click += (s, e) => selectChangelog();
            
            // Auto-open changelog on command line switch
            this.Shown += (s, e) =>
            {
                string[] args = Environment.GetCommandLineArgs();
                bool forceChangelog = false;
                foreach (string arg in args)
                {
                    if (arg.ToLower() == "-changelog") forceChangelog = true;
                }
                if (forceChangelog)
                {
                    selectChangelog();
                }
            };

            // Hover timer
            clHoverTimer.Interval = (int)(1000.0 / 120);
            clHoverTimer.Tick += (s, e) =>
            {
                float diff = targetClHoverAlpha - clHoverAlpha;
                if (Math.Abs(diff) < 0.05f) { clHoverAlpha = targetClHoverAlpha; clHoverTimer.Stop(); }
                else clHoverAlpha += diff * 0.18f;
                pnlMenuChangelog.Invalidate();
            };
            EventHandler clHoverEnter = (s, e) => { targetClHoverAlpha = 1f; clHoverTimer.Start(); };
            EventHandler clHoverLeave = (s, e) =>
            {
                Point pt = pnlMenuChangelog.PointToClient(Cursor.Position);
                if (!pnlMenuChangelog.ClientRectangle.Contains(pt)) { targetClHoverAlpha = 0f; clHoverTimer.Start(); }
            };
            pnlMenuChangelog.MouseEnter += clHoverEnter;
            pnlMenuChangelog.MouseLeave += clHoverLeave;
            foreach (Control ctrl in pnlMenuChangelog.Controls) { ctrl.MouseEnter += clHoverEnter; ctrl.MouseLeave += clHoverLeave; }

            // Active menu background painter overlay for smooth shifting
            pnlSidebar.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (SolidBrush bg = new SolidBrush(Color.FromArgb(15, 255, 255, 255)))
                using (GraphicsPath gp = GetRoundedRectPath(new Rectangle(10, (int)activeMenuY, 210, 40), 4))
                {
                    g.FillPath(bg, gp);
                }

                using (SolidBrush b = new SolidBrush(Color.FromArgb(120, 120, 120)))
                using (GraphicsPath indPath = GetRoundedRectPath(new Rectangle(10, (int)activeMenuY + 11, 3, 18), 1))
                {
                    g.FillPath(b, indPath);
                }
            };

            this.Controls.Add(pnlContent);
            this.Controls.Add(pnlTitleBar);
            this.Controls.Add(pnlSidebar);

            this.FormClosing += (s, e) => SystemTray.HandleFormClosing(e, this, this.trayIcon);
            this.Deactivate += (s, e) =>
            {
                targetSystemHoverAlpha = 0f;
                targetNvidiaHoverAlpha = 0f;
                targetNetworkHoverAlpha = 0f;
                targetTelemetryHoverAlpha = 0f;
                targetVisualHoverAlpha = 0f;
                targetPeripheralsHoverAlpha = 0f;
                targetClHoverAlpha = 0f;
                if (systemHoverTimer != null) systemHoverTimer.Start();
                if (nvidiaHoverTimer != null) nvidiaHoverTimer.Start();
                if (networkHoverTimer != null) networkHoverTimer.Start();
                if (telemetryHoverTimer != null) telemetryHoverTimer.Start();
                if (visualHoverTimer != null) visualHoverTimer.Start();
                if (peripheralsHoverTimer != null) peripheralsHoverTimer.Start();
                if (clHoverTimer != null) clHoverTimer.Start();
                
                if (pnlMenuSystem != null) pnlMenuSystem.Invalidate();
                if (pnlMenuNvidia != null) pnlMenuNvidia.Invalidate();
                if (pnlMenuNetwork != null) pnlMenuNetwork.Invalidate();
                if (pnlMenuTelemetry != null) pnlMenuTelemetry.Invalidate();
                if (pnlMenuVisual != null) pnlMenuVisual.Invalidate();
                if (pnlMenuPeripherals != null) pnlMenuPeripherals.Invalidate();
                if (pnlMenuChangelog != null) pnlMenuChangelog.Invalidate();
            };
        }

        // ===================================
        // METHOD IMPLEMENTATIONS
        // ===================================
        private void SelectTab(Panel menuPanel, Control view)
        {
            // The previous panel is kept so it can be repainted and compared below.
            Panel oldActiveMenuPanel = this.activeMenuPanel;
            this.activeMenuPanel = menuPanel;

            // Each Y here equals the Location.Y the row was created with: System 110, second row
            // 155, Network 200, Peripherals 245, Telemetry 290, Visuals 335. A panel matched by no
            // branch leaves the previous target unchanged.
            if (this.activeMenuPanel == this.pnlMenuSystem)
            {
                this.targetActiveMenuY = 110;
            }
            else if (this.activeMenuPanel == this.pnlMenuNvidia)
            {
                this.targetActiveMenuY = 155;
            }
            else if (this.activeMenuPanel == this.pnlMenuNetwork)
            {
                this.targetActiveMenuY = 200;
            }
            else if (this.activeMenuPanel == this.pnlMenuTelemetry)
            {
                this.targetActiveMenuY = 290;
            }
            else if (this.activeMenuPanel == this.pnlMenuPeripherals)
            {
                this.targetActiveMenuY = 245;
            }
            else if (this.activeMenuPanel == this.pnlMenuVisual)
            {
                this.targetActiveMenuY = 335;
            }
            else if (this.activeMenuPanel == this.pnlMenuChangelog)
            {
                // The changelog's Y is only known after Load places it at the bottom of the
                // sidebar, so it is read here rather than hard-coded.
                this.targetActiveMenuY = this.pnlMenuChangelog.Location.Y;
            }

            // The first selection creates the timer. Later selections only restart it, so the Tick
            // handler is attached once.
            if (this.animationTimer != null)
            {
                // Restarting is enough, because the Tick handler is already attached.
                this.animationTimer.Start();
            }
            else
            {
                this.StartSidebarAnimation();
            }

            // Both rows are invalidated so their hover overlays repaint around the new highlight.
            if (oldActiveMenuPanel != null && oldActiveMenuPanel != this.activeMenuPanel)
                oldActiveMenuPanel.Invalidate();
            if (this.activeMenuPanel != null)
                this.activeMenuPanel.Invalidate();

            // Clicking the tab that is already active still restarts the indicator animation and
            // repaints the panels above, but the view is not shown or animated again.
            if (oldActiveMenuPanel == this.activeMenuPanel)
                return;

            // The content slide only runs when the active tab actually changes.
            ShowView(view);
        }

        /// <summary>
        /// The Resize handler on pnlContent recentres the control at index 0 only, so ShowView
        /// computes the centred spot for the chosen view itself.
        /// </summary>
        private void ShowView(Control view)
        {
            // The timer is created on the first switch, and its handler is attached only then.
            if (contentAnimTimer == null)
            {
                contentAnimTimer = new System.Windows.Forms.Timer();
                contentAnimTimer.Interval = (int)(1000.0 / 120);
                contentAnimTimer.Tick += ContentAnimTimer_Tick;
            }
            // At most one view is visible at a time. A view not in this list would stay hidden and
            // the method returns below.
            this.systemView.Visible = (view == this.systemView);
            this.nvidiaView.Visible = (view == this.nvidiaView);
            this.networkView.Visible = (view == this.networkView);
            this.telemetryView.Visible = (view == this.telemetryView);
            this.peripheralsView.Visible = (view == this.peripheralsView);
            this.visualView.Visible = (view == this.visualView);
            this.changelogView.Visible = (view == this.changelogView);

            // Control.Visible also reads false while any parent is hidden. A call made then sets
            // the flags but starts no slide.
            if (!view.Visible) return;
            // Every switch puts the view at the full 45 px offset, so it slides up from below;
            // a view that is still sliding in restarts from the bottom.
            contentAnimTarget = view;
            contentAnimProgress = 0f;
            // With the 1280x720 form, the 230 px sidebar and the 45 px title bar, pnlContent is
            // 1050x675, the same size as each view. The base is then (0,0) and the view starts at
            // y = 45.
            contentAnimBaseX = (pnlContent.Width - view.Width) / 2;
            contentAnimBaseY = (pnlContent.Height - view.Height) / 2;

            view.Location = new Point(contentAnimBaseX, contentAnimBaseY + contentAnimOffset);
            // Stop then Start restarts the interval, so the first tick comes one full interval
            // after the switch.
            contentAnimTimer.Stop();
            contentAnimTimer.Start();
        }

        private void ContentAnimTimer_Tick(object sender, EventArgs e)
        {
            // Each tick adds 0.04, so a slide takes 25 ticks. The interval is (int)(1000/120) = 8
            // ms, so that is about 200 ms.
            contentAnimProgress += 0.04f;
            // Float steps of 0.04 may not land exactly on 1, so the value is clamped and the last
            // tick places the view at its base.
            if (contentAnimProgress >= 1f)
            {
                contentAnimProgress = 1f;
                contentAnimTimer.Stop();
            }

            float t = contentAnimProgress;
            // This is an ease-out quintic curve. At t = 0.5, ease = 1 - 0.5^5 = 0.96875, so the
            // view is only 45 * 0.03125 ≈ 1 px below its resting place. Most of the movement
            // happens early.
            float ease = (float)(1.0 - Math.Pow(1.0 - t, 5));

            // The view starts contentAnimOffset below its resting place, where ShowView put it.
            int offsetY = contentAnimBaseY + (int)(contentAnimOffset * (1f - ease));

            try
            {
                // Views can be disposed or lack a handle while the timer is still ticking. Moving
                // them then is skipped.
                if (contentAnimTarget != null && !contentAnimTarget.IsDisposed && contentAnimTarget.IsHandleCreated)
                {
                    // Only Y changes, because X is the fixed centred base.
                    contentAnimTarget.Location = new Point(contentAnimBaseX, offsetY);
                }
            }
            catch { }
        }

        /// <summary>
        /// Four quarter arcs are added clockwise from the top-left, and CloseFigure joins them with
        /// straight edges. For example, (0,0,209,39) with radius 4 uses 8x8 corner squares at
        /// (0,0), (201,0), (201,31) and (0,31). The caller owns the returned path and disposes it.
        /// </summary>
        internal static GraphicsPath GetRoundedRectPath(Rectangle bounds, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            // Each corner uses a square of 2 * radius. The bounds must be at least that size in
            // both directions for the arcs not to overlap.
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

        // ===================================
        // EVENT HANDLERS
        // ===================================
        private void PnlTitleBar_MouseDown(object sender, MouseEventArgs e)
        {
            // Other buttons do nothing, so right clicks on the title bar do not start a drag.
            if (e.Button == MouseButtons.Left)
            {
                // The panel captured the mouse on button down. Releasing that capture lets the
                // caption message reach the window itself.
                ReleaseCapture();
                // Sending a caption click makes Windows run its own window drag for this
                // borderless form.
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        /// <summary>
        /// This is called only once in practice, because SelectTab restarts the existing timer
        /// directly.
        /// </summary>
        private void StartSidebarAnimation()
        {
            if (animationTimer == null)
            {
                animationTimer = new System.Windows.Forms.Timer();
                animationTimer.Interval = (int)(1000.0 / 120);
                animationTimer.Tick += AnimationTimer_Tick;
            }
            animationTimer.Start();
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            // The indicator moves 20% of the remaining distance each tick. Going from 110 to 155,
            // the first tick moves 9 px. It snaps once it is within 0.5 px and the timer stops.
            double diff = targetActiveMenuY - activeMenuY;
            // The 0.5 px threshold ends the easing. Otherwise the 20% steps would approach the
            // target forever.
            bool finished = (Math.Abs(diff) < 0.5);

            if (finished)
            {
                activeMenuY = targetActiveMenuY;
            }
            else
            {
                activeMenuY += diff * 0.2;
            }

            // redraw active tab arrow bounds
            pnlSidebar.Invalidate();

            if (finished)
            {
                // The timer stops after the snap has been painted, so the final position is drawn.
                animationTimer.Stop();
            }
        }

        // ===================================
        // CUSTOM MODERN SCROLLBAR LOGIC
        // ===================================
        internal static void AttachCustomScroll(Panel viewport, Panel content)
        {
            // Scrolling works by moving content.Top within viewport. This method does not add
            // content to viewport.
            content.Location = new Point(0, 0);
            // The content is 10 px narrower than the viewport, which leaves room for the 6 px
            // track docked at the right.
            content.Width = viewport.Width - 10;

            Panel track = new Panel { Width = 6, Dock = DockStyle.Right, BackColor = BgMain };

            // The 4 px thumb at Left 1 sits centred in the 6 px track. Its height and Top are set
            // by updateThumb.
            Panel thumb = new Panel { Width = 4, Left = 1, BackColor = Color.FromArgb(45, 45, 45) };
            track.Controls.Add(thumb);
            viewport.Controls.Add(track);
            // BringToFront keeps the track above the content, which covers the viewport.
            track.BringToFront();

            float targetTop = 0f;
            float currentTop = 0f;

            // updateThumb and smoothTimer are declared null first so the lambdas below can capture
            // them before they are assigned.
            Action updateThumb = null;
            float velocity = 0f;
            System.Threading.Timer smoothTimer = null;
            // This is a thread-pool timer, so the callback runs off the UI thread. Control changes
            // are marshalled through BeginInvoke, while the float fields are shared across both
            // threads.
            smoothTimer = new System.Threading.Timer(obj =>
            {
                // Below this speed the glide ends and the timer parks itself until the next wheel
                // notch.
                if (Math.Abs(velocity) < 0.05f)
                {
                    velocity = 0f;
                    // Change(Infinite, Infinite) pauses the timer without disposing it, so the
                    // wheel handler can restart it.
                    smoothTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    return;
                }

                // The velocity decays by 6% per tick and the timer parks itself below 0.05. From
                // 12 that takes about 90 ticks, roughly 0.75 s.
                currentTop += velocity;
                // The position moves by the current velocity before the decay, so the first tick
                // after a notch of 4 moves 4 px.
                velocity *= 0.94f;

                // minTop is negative when the content is taller than the viewport. For example,
                // viewport 600 and content 1200 gives -600 as the lowest top.
                int minTop = viewport.Height - content.Height;
                // Hitting either end also zeroes the velocity, so the glide stops against the
                // limit rather than pushing into it.
                if (currentTop > 0) { currentTop = 0; velocity = 0f; }
                if (currentTop < minTop) { currentTop = minTop; velocity = 0f; }

                // The timer thread cannot touch controls, so the position and thumb update are
                // queued onto the UI thread.
                content.BeginInvoke(new Action(() =>
                {
                    content.Top = (int)Math.Round(currentTop);
                    updateThumb();
                }));
            }, null, Timeout.Infinite, Timeout.Infinite);

            // This keeps targetTop inside [viewport.Height − content.Height, 0], the same range
            // the glide uses.
            Action clampTarget = () =>
            {
                int minTop = viewport.Height - content.Height;
                if (targetTop > 0) targetTop = 0;
                if (targetTop < minTop) targetTop = minTop;
            };

            updateThumb = () =>
            {
                int maxBottom = 0;
                // Only direct children count, so nested controls are measured by their parent's
                // Bottom.
                foreach (Control c in content.Controls)
                {
                    if (c.Bottom > maxBottom) maxBottom = c.Bottom;
                }
                // The content height is recomputed from the lowest child plus a 40 px margin. Any
                // height set elsewhere is overwritten on every update.
                content.Height = maxBottom + 40;

                // When the content fits, the track hides and the scroll resets to the top. The
                // wheel handler then ignores input because the track is not visible.
                if (content.Height <= viewport.Height)
                {
                    track.Visible = false;
                    content.Top = 0;
                    targetTop = 0;
                }
                else
                {
                    track.Visible = true;
                    clampTarget();
                    // The thumb length is proportional to the visible fraction, with a minimum of
                    // 30 px. For example, viewport 600 and content 1200 gives a 0.5 ratio and a
                    // 300 px thumb.
                    float thumbRatio = (float)viewport.Height / content.Height;
                    // For example, viewport 600 and content 6000 give 60 px. Content of 30000
                    // would give 12 px, which the minimum raises to 30.
                    thumb.Height = Math.Max(30, (int)(viewport.Height * thumbRatio));
                    // This is 0 at the top and 1 at the bottom. For example, Top -300 with 1200
                    // content in a 600 viewport gives 0.5, so the thumb sits halfway down the free
                    // track.
                    float scrollPosRatio = (float)(-content.Top) / (content.Height - viewport.Height);
                    // The thumb moves over track.Height − thumb.Height, so it touches the bottom
                    // exactly when the content is fully scrolled.
                    thumb.Top = (int)(scrollPosRatio * (track.Height - thumb.Height));
                }
            };

            // A resize changes the visible height, so the thumb size, visibility and clamping are
            // recomputed.
            viewport.Resize += (s, e) => { content.Width = viewport.Width - 10; updateThumb(); };
            // Adding or removing children changes the content height that updateThumb derives.
            content.ControlAdded += (s, e) => updateThumb();
            content.ControlRemoved += (s, e) => updateThumb();

            MouseEventHandler wheel = (s, e) =>
            {
                // Content that fits ignores the wheel entirely, so it never moves away from Top 0.
                if (!track.Visible) return;
                // Each wheel notch adds ±4 and the result is clamped to ±12, so three notches in
                // one direction reach full speed.
                float imp = e.Delta > 0 ? 4.0f : -4.0f;
                // Opposite notches cancel. For example, velocity 8 plus a downward notch gives 4.
                velocity = Math.Max(-12, Math.Min(12, velocity + imp));
                // A due time of 0 starts the glide at once and also restarts a timer that had
                // parked itself.
                smoothTimer.Change(0, (int)(1000.0 / 120));
            };
            // bindWheel recurses through the whole control tree and also hooks ControlAdded, so
            // controls added later receive the wheel handler.
            Action<Control> bindWheel = null;
            bindWheel = c =>
            {
                // The handler is removed before it is added, so rebinding the same control does
                // not stack duplicate wheel handlers.
                c.MouseWheel -= wheel;
                c.MouseWheel += wheel;
                c.ControlAdded -= (s, e) => bindWheel(e.Control);
                c.ControlAdded += (s, e) => bindWheel(e.Control);
                // Wheel events go to the control under the cursor, so every descendant needs the
                // handler.
                foreach (Control child in c.Controls) bindWheel(child);
            };
            // Starting at viewport covers the content, its children, and the track and thumb.
            bindWheel(viewport);

            bool dragging = false;
            int dragY = 0;

            thumb.MouseDown += (s, e) =>
            {
                dragging = true;
                // dragY is the grab point in thumb coordinates. Since the thumb moves under the
                // cursor, each MouseMove compares against that same point.
                dragY = e.Y;
                // Dragging halts any glide so the timer does not fight the thumb.
                smoothTimer.Change(Timeout.Infinite, Timeout.Infinite);
            };
            thumb.MouseMove += (s, e) =>
            {
                if (dragging)
                {
                    // For example, with the thumb at Top 100, grabbed at y 10, a move reported at
                    // y 25 puts it at 115.
                    int newTop = thumb.Top + (e.Y - dragY);
                    if (newTop < 0) newTop = 0;
                    if (newTop > track.Height - thumb.Height) newTop = track.Height - thumb.Height;
                    // This is the inverse of the thumb mapping. The thumb position over the free
                    // track gives a fraction, which is applied to the scrollable range.
                    float trackRatio = (float)newTop / (track.Height - thumb.Height);
                    // For example, a free track of 300 with newTop 150 gives a ratio of 0.5.
                    // Content 1200 in a 600 viewport then gets Top −300.
                    currentTop = -trackRatio * (content.Height - viewport.Height);
                    content.Top = (int)Math.Round(currentTop);
                    targetTop = currentTop;
                    updateThumb();
                }
            };
            // Releasing the button only ends the drag. No glide follows a drag.
            thumb.MouseUp += (s, e) => dragging = false;

            // The control is cleared to BgMain first, so the area outside the rounded shape
            // matches the track.
            thumb.Paint += (s, e) =>
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.Clear(BgMain);
                using (SolidBrush b = new SolidBrush(thumb.BackColor))
                using (GraphicsPath p = new GraphicsPath())
                {
                    // The arc rectangles are r wide, so r is the corner diameter and the corner
                    // radius is 2 px.
                    int r = 4;
                    p.AddArc(0, 0, r, r, 180, 90);
                    p.AddArc(thumb.Width - r, 0, r, r, 270, 90);
                    p.AddArc(thumb.Width - r, thumb.Height - r, r, r, 0, 90);
                    p.AddArc(0, thumb.Height - r, r, r, 90, 90);
                    p.CloseFigure();
                    e.Graphics.FillPath(b, p);
                }
            };
        }

        /// <summary>
        /// Embedded resources are tried first and a file beside the executable second. The result
        /// is always a fresh Bitmap that the caller owns.
        /// </summary>
        private Image LoadIcon(string fileName)
        {
            Image img = null;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (Stream stream = assembly.GetManifestResourceStream(fileName))
                {
                    if (stream != null) img = Image.FromStream(stream);
                }
                // If no embedded resource has that name, a file with the same name next to the
                // executable is tried.
                if (img == null)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                    // Image.FromFile keeps the file locked until the image is disposed, and the
                    // copy below lets it be released at once.
                    if (File.Exists(path)) img = Image.FromFile(path);
                }
                if (img != null)
                {
                    // Clone image and dispose original to release associated file streams
                    Bitmap cloned = new Bitmap(img.Width, img.Height);
                    using (Graphics g = Graphics.FromImage(cloned))
                    {
                        // A Bitmap created with only a size is 32bpp ARGB, so the copy keeps the
                        // source's transparency.
                        g.DrawImage(img, 0, 0, img.Width, img.Height);
                    }
                    img.Dispose();
                    return cloned;
                }
            }
            catch { }
            // Any load failure yields null, and PictureBoxes then show nothing.
            return null;
        }

        /// <summary>
        /// This loads through LoadIcon and redraws the image through a colour matrix into a new
        /// Bitmap. For example, tint (70, 130, 200) turns a pixel of any colour with alpha 128 into
        /// (70, 130, 200, 128).
        /// </summary>
        private Image LoadIconTinted(string fileName, Color tint)
        {
            Image baseImg = LoadIcon(fileName);
            // A missing icon gives null, the same result as LoadIcon, and no tinting is attempted.
            if (baseImg == null) return null;

            Bitmap tinted = new Bitmap(baseImg.Width, baseImg.Height);
            using (Graphics g = Graphics.FromImage(tinted))
            {
                // The matrix zeroes the source RGB, keeps alpha, and adds the tint as a constant.
                // Every pixel becomes the tint colour with its original transparency, so only the
                // icon's shape survives.
                System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix(new float[][]
                {
                    new float[] { 0, 0, 0, 0, 0 },
                    new float[] { 0, 0, 0, 0, 0 },
                    new float[] { 0, 0, 0, 0, 0 },
                    new float[] { 0, 0, 0, 1, 0 },
                    new float[] { tint.R / 255f, tint.G / 255f, tint.B / 255f, 0, 1 }
                });
                using (System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes())
                {
                    ia.SetColorMatrix(cm);
                    g.DrawImage(baseImg, new Rectangle(0, 0, baseImg.Width, baseImg.Height),
                        0, 0, baseImg.Width, baseImg.Height, GraphicsUnit.Pixel, ia);
                }
            }
            // The untinted copy from LoadIcon is no longer needed once it has been redrawn.
            baseImg.Dispose();
            return tinted;
        }

        // Exposed safe icon loader for both UI and Zakladki tweaks tiles
        internal static Image LoadIconPublic(string fileName)
        {
            // The lookup order and copying match LoadIcon, but this version is static so it can be
            // called without a form instance.
            Image img = null;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (Stream stream = assembly.GetManifestResourceStream(fileName))
                {
                    if (stream != null) img = Image.FromStream(stream);
                }
                if (img == null)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                    if (File.Exists(path)) img = Image.FromFile(path);
                }
                if (img != null)
                {
                    Bitmap cloned = new Bitmap(img.Width, img.Height);
                    using (Graphics g = Graphics.FromImage(cloned))
                    {
                        g.DrawImage(img, 0, 0, img.Width, img.Height);
                    }
                    img.Dispose();
                    return cloned;
                }
            }
            catch { }
            return null;
        }



        // ===================================
        // SHARED TOGGLE STATE PERSISTENCE API
        // ===================================
        internal static bool LoadTweakState(string title)
        {
            try
            {
                // CreateSubKey opens the key or creates it, so a first run reads an empty key and
                // every tweak starts as off.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SelraraUtility\Tweaks"))
                {
                    // A title that was never saved returns null here and reads as off.
                    object val = key.GetValue(title);
                    // The DWORD written by SaveTweakState reads back as an int, and its text "1"
                    // is what counts as on. Any other or missing value means off.
                    if (val != null && val.ToString() == "1")
                        return true;
                }
            }
            catch { }
            return false;
        }

        internal static void SaveTweakState(string title, bool state)
        {
            try
            {
                // CreateSubKey creates the key on the first save, or opens it if it already
                // exists.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SelraraUtility\Tweaks"))
                {
                    // State is keyed only by the title text, so two tweaks with the same title
                    // share one value.
                    key.SetValue(title, state ? 1 : 0, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// The text is appended after /c as it is, so cmd parses it whole, including any operators
        /// or quoting it contains.
        /// </summary>
        internal static void RunCmd(string args)
        {
            try
            {
                // The runas verb needs UseShellExecute and raises an elevation prompt for each
                // call. The call does not wait for cmd to finish, and a declined prompt is
                // swallowed.
                Process.Start(new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = "/c " + args,
                    UseShellExecute = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = "runas"
                });
            }
            catch { }
        }

        /// <summary>
        /// This copies an embedded resource to a file in the temp folder and returns its path. It
        /// returns null when the resource is missing or any step fails.
        /// </summary>
        internal static string ExtractResource(string resourceName, string fileExtension)
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    // A missing resource returns before any file is created.
                    if (stream == null) return null;
                    string ext = fileExtension;
                    if (string.IsNullOrEmpty(ext))
                    {
                        string rn = resourceName.ToLower();
                        // Without an explicit extension, a resource name that contains a dot is
                        // used as is. Otherwise ".tmp" is appended.
                        ext = rn.Contains(".") ? "" : ".tmp";
                    }
                    // The path is fixed per resource name, and FileMode.Create overwrites an
                    // earlier extraction.
                    string tempPath = Path.Combine(Path.GetTempPath(), "SelraraUtil_" + resourceName.Replace(" ", "_") + ext);
                    using (var fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                    {
                        stream.CopyTo(fileStream);
                    }
                    return tempPath;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// This builds a 44x24 switch. onApply runs on a background thread and onUiComplete on the
        /// UI thread. The new state is only committed after both have finished, and the old one
        /// is kept when onApply throws.
        /// </summary>
        internal Panel CreateToggleSwitch(bool initialOn, Action<bool> onApply, System.Action<bool> onUiComplete)
        {
            // Each switch keeps its own state in captured locals, so several switches never share
            // animation or loading flags.
            Panel t = new Panel
            {
                Size = new Size(44, 24),
                Cursor = Cursors.Hand,
                BackColor = Color.FromArgb(10, 10, 10)
            };
            EnableDoubleBuffer(t);

            bool state = initialOn;
            // While loading is true, clicks are ignored and a spinner is drawn instead of the
            // thumb.
            bool loading = false;
            bool hovered = false;
            float spinAngle = 0f;
            // The thumb x is 4 when off and 24 when on. The 24 is 44 width - 16 thumb - 4 margin.
            float thumbX = initialOn ? 24f : 4f;
            float targetThumbX = initialOn ? 24f : 4f;

            // The arc turns 6° per tick, so at the nominal 8 ms interval one full turn takes 60
            // ticks, about 480 ms.
            System.Windows.Forms.Timer spinTimer = new System.Windows.Forms.Timer();
            spinTimer.Interval = (int)(1000.0 / 120);
            spinTimer.Tick += (s, e) =>
            {
                // The timers are not disposed with the panel. Each tick checks IsDisposed instead,
                // so a timer belonging to a removed switch stops itself.
                if (t.IsDisposed) { spinTimer.Stop(); return; }
                spinAngle += 6f;
                t.Invalidate();
            };

            System.Windows.Forms.Timer animTimer = new System.Windows.Forms.Timer();
            animTimer.Interval = (int)(1000.0 / 120);
            // The thumb moves 25% of the remaining gap each tick. Going from 4 to 24, the steps
            // are 9, 12.75 and 15.6, and it snaps within 0.5 px.
            animTimer.Tick += (s, e) =>
            {
                if (t.IsDisposed) { animTimer.Stop(); return; }
                float diff = targetThumbX - thumbX;
                if (Math.Abs(diff) < 0.5f)
                {
                    thumbX = targetThumbX;
                    animTimer.Stop();
                }
                else
                {
                    thumbX += diff * 0.25f;
                }
                t.Invalidate();
            };

            t.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                Color trackColor;
                // The on state is white. Off is gray 40, or gray 55 while hovered. Any loading
                // state is gray 50, whatever the value.
                if (state && !loading) trackColor = Color.White;
                else if (!state && !loading && hovered) trackColor = Color.FromArgb(55, 55, 55);
                else if (!state && !loading) trackColor = Color.FromArgb(40, 40, 40);
                else trackColor = Color.FromArgb(50, 50, 50);

                using (SolidBrush b = new SolidBrush(trackColor))
                using (GraphicsPath p = Gui.GetRoundedRectPath(new Rectangle(0, 0, t.Width - 1, t.Height - 1), 12))
                {
                    g.FillPath(b, p);
                }

                // The spinner is a 270° arc of radius 7 centred in the switch. It starts at
                // spinAngle, which only spinTimer advances.
                if (loading)
                {
                    float cx = (t.Width - 1) / 2f;
                    float cy = (t.Height - 1) / 2f;
                    float r = 7f;
                    using (Pen pen = new Pen(Color.FromArgb(200, 200, 200), 2f))
                    {
                        pen.StartCap = LineCap.Round;
                        pen.EndCap = LineCap.Round;
                        g.DrawArc(pen, cx - r, cy - r, r * 2, r * 2, spinAngle, 270f);
                    }
                }
                else
                {
                    // The thumb is drawn only when not loading. It is dark on the white on-track
                    // and light gray on the off-track.
                    Color thumb = state ? Color.FromArgb(20, 20, 20) : Color.FromArgb(140, 140, 140);
                    using (SolidBrush b = new SolidBrush(thumb))
                    {
                        g.FillEllipse(b, thumbX, 4f, 16f, 16f);
                    }
                }
            };

            t.MouseEnter += (s, e) => { hovered = true; if (!t.IsDisposed) t.Invalidate(); };
            t.MouseLeave += (s, e) => { hovered = false; if (!t.IsDisposed) t.Invalidate(); };
            t.Click += (s, e) =>
            {
                // Clicks are ignored while a change is in flight, so onApply never overlaps itself
                // for one switch.
                if (loading) return;
                loading = true;
                // newState is captured by the background thread, which resets it to the old state
                // if onApply throws.
                bool newState = !state;

                // The thumb is hidden during loading, so this slide happens out of sight. The
                // completion code sets the final position again.
                targetThumbX = newState ? 24f : 4f;
                animTimer.Start();

                t.Invalidate();
                spinTimer.Start();

                // Each click gets its own thread, and the loading flag keeps a second one from
                // starting for the same switch.
                Thread bg = new Thread(() =>
                {
                    try
                    {
                        onApply?.Invoke(newState);
                    }
                    catch { newState = state; }

                    // A fixed 1.5 s wait keeps the spinner visible even when onApply returns at
                    // once.
                    Thread.Sleep(1500);

                    // If the switch is gone, the final state is never written to the UI and
                    // onUiComplete is not called.
                    if (!t.IsDisposed && t.IsHandleCreated)
                    {
                        try
                        {
                            // The commit is queued onto the UI thread, because state and the
                            // timers belong to it.
                            t.BeginInvoke(new System.Action(() =>
                            {
                                // Only now does the visible state change. After a failed onApply,
                                // newState equals the old state, so the switch shows no change.
                                state = newState;
                                loading = false;
                                spinTimer.Stop();
                                animTimer.Stop();

                                // The thumb snaps to its final place in case the slide timer was
                                // stopped mid-way.
                                thumbX = newState ? 24f : 4f;
                                targetThumbX = thumbX;

                                if (!t.IsDisposed) t.Invalidate();

                                try
                                {
                                    // onUiComplete runs on the UI thread after the switch has
                                    // committed, and its exceptions are swallowed.
                                    onUiComplete?.Invoke(newState);
                                }
                                catch { }
                            }));
                        }
                        catch { }
                    }
                });
                // A background thread does not keep the process alive if the window closes while a
                // change is in progress.
                bg.IsBackground = true;
                bg.Start();
            };

            return t;
        }

        /// <summary>
        /// This builds an 18 px high pill. Known labels get a coloured dot, PREMIUM gets brighter
        /// colours, and other text gets plain gray.
        /// </summary>
        private Panel CreateBadge(string text)
        {
            Color dotColor = Color.Transparent;
            bool hasDot = true;
            Color bgColor = Color.FromArgb(38, 38, 38);
            Color fgColor = Color.FromArgb(160, 160, 160);

            // The match ignores case, but the extra width in the width calculation only applies to
            // the exact text "MODERATE".
            switch (text.ToUpper())
            {
                case "SAFE":
                    dotColor = Color.FromArgb(34, 197, 94);
                    break;
                case "HIGH":
                    dotColor = Color.FromArgb(239, 68, 68);
                    break;
                case "MODERATE":
                    dotColor = Color.FromArgb(245, 158, 11);
                    break;
                case "PREMIUM":
                    hasDot = false;
                    bgColor = Color.FromArgb(42, 42, 42);
                    fgColor = Color.White;
                    break;
                case "WINDOWS 11 ONLY":
                    dotColor = Color.FromArgb(96, 165, 250);
                    break;
                case "PC ONLY":
                    dotColor = Color.FromArgb(96, 165, 250);
                    break;
                // Unknown labels are still shown, in the default gray colours and without a dot.
                default:
                    hasDot = false;
                    break;
            }

            // Width is estimated at 7 px per character. For example, "SAFE" with a dot is 16 + 28
            // + 4 = 48 px.
            int width = (hasDot ? 16 : 0) + (text.Length * 7) + (text == "MODERATE" ? 10 : 4);
            Panel b = new Panel
            {
                Size = new Size(width, 18),
                BackColor = Color.Transparent
            };
            EnableDoubleBuffer(b);
            b.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (SolidBrush bg = new SolidBrush(bgColor))
                using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, b.Width - 1, b.Height - 1), 4))
                {
                    g.FillPath(bg, path);
                }

                // The text starts 7 px in. With a dot, which fills x 7 to 13, it starts at 17.
                int textX = 7;
                if (hasDot)
                {
                    using (SolidBrush brush = new SolidBrush(dotColor))
                    {
                        g.FillEllipse(brush, 7, 6, 6, 6);
                    }
                    textX = 17;
                }

                using (Font f = new Font("Segoe UI", 7.5f, FontStyle.Bold))
                {
                    // The text box ends 4 px before the right edge. For "SAFE" at 48 px wide, it
                    // runs from 17 to 44.
                    TextRenderer.DrawText(g, text, f, new Rectangle(textX, 0, b.Width - textX - 4, b.Height), fgColor, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
                }
            };
            return b;
        }

        private static readonly Font _titleFont = new Font("Segoe UI", 10, FontStyle.Bold);
        private static readonly Font _descFont = new Font("Segoe UI", 8.5f);

        /// <summary>
        /// This builds a 130 px high card with badges, a title, a description, an On/Off label and
        /// a toggle. The toggle's work runs def.Apply and then saves the new state under def.Title.
        /// </summary>
        internal Panel CreateTweakCard(TweakDef def, int width)
        {
            Color cardBg = Color.FromArgb(10, 10, 10);
            Color descFg = Color.FromArgb(110, 110, 110);
            Color offFg = Color.FromArgb(75, 75, 75);
            const int h = 130;

            float hoverAlpha = 0f;

            Panel card = new Panel
            {
                Size = new Size(width, h),
                BackColor = BgMain,
                Cursor = Cursors.Hand
            };
            EnableDoubleBuffer(card);

            // These stay null until the label and toggle exist further down, and the timer and
            // paint handlers check for null.
            Panel toggleRef = null;
            Label lblStatusRef = null;

            // The timer polls the cursor and runs for the card's whole life. Polling keeps the
            // hover correct even when the mouse moves between child controls.
            System.Windows.Forms.Timer hoverTimer = new System.Windows.Forms.Timer();
            hoverTimer.Interval = (int)(1000.0 / 120);
            // The tick reads the cursor position on every tick, whether or not the card is
            // hovered.
            hoverTimer.Tick += (ss, ee) =>
            {
                Point pt = card.PointToClient(Cursor.Position);
                float targetAlpha = card.ClientRectangle.Contains(pt) ? 1f : 0f;
                // Alpha moves 0.08 per tick toward its target, so a full fade takes about 13
                // ticks.
                if (hoverAlpha < targetAlpha) hoverAlpha = Math.Min(hoverAlpha + 0.08f, targetAlpha);
                else if (hoverAlpha > targetAlpha) hoverAlpha = Math.Max(hoverAlpha - 0.08f, targetAlpha);

                // Repaints are requested only while the fade is under way, so an idle card costs
                // only a cursor check each tick.
                if (hoverAlpha != targetAlpha)
                {
                    card.Invalidate();
                    if (toggleRef != null) toggleRef.Invalidate();
                    if (lblStatusRef != null) lblStatusRef.Invalidate();
                }
            };
            hoverTimer.Start();
            // Disposing the card disposes its timer, and a disposed timer does not tick.
            card.Disposed += (ss, ee) => hoverTimer.Dispose();

            card.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                // The background brightens from gray 10 at rest to gray 16 at full hover.
                Color currentBg = (hoverAlpha > 0)
                    ? Color.FromArgb((int)(10 + 6 * hoverAlpha), (int)(10 + 6 * hoverAlpha), (int)(10 + 6 * hoverAlpha))
                    : cardBg;

                using (SolidBrush b = new SolidBrush(currentBg))
                using (GraphicsPath p = GetRoundedRectPath(new Rectangle(0, 0, card.Width - 1, card.Height - 1), 10))
                {
                    g.FillPath(b, p);
                }

                // Beautiful subtle border glow on hover
                if (hoverAlpha > 0)
                {
                    // The border alpha reaches at most 40, at full hover.
                    int borderAlpha = (int)(40 * hoverAlpha);
                    using (Pen borderPen = new Pen(Color.FromArgb(borderAlpha, 50, 50, 50), 1f))
                    using (GraphicsPath borderPath = GetRoundedRectPath(new Rectangle(1, 1, card.Width - 3, card.Height - 3), 9))
                    {
                        g.DrawPath(borderPen, borderPath);
                    }
                }

                // This paints a 3 px accent bar on the left edge, from y 12 to y 118, fading from
                // alpha 60 at the top to 0 at the bottom.
                using (LinearGradientBrush accentBrush = new LinearGradientBrush(
                    new Point(0, 12), new Point(0, h - 12),
                    Color.FromArgb(60, 96, 165, 250), Color.FromArgb(0, 96, 165, 250)))
                using (GraphicsPath accentPath = GetRoundedRectPath(new Rectangle(0, 12, 3, h - 24), 2))
                {
                    g.FillPath(accentBrush, accentPath);
                }

                // Children are repainted with the card colour so their square corners blend into
                // the hover background.
                if (toggleRef != null) toggleRef.BackColor = currentBg;
                if (lblStatusRef != null) lblStatusRef.BackColor = currentBg;
            };

            int tx = 16;
            // A null badge list is treated as empty, so no badges are added.
            string[] badges = def.Badges ?? new string[0];
            foreach (string badgeText in badges)
            {
                Panel badge = CreateBadge(badgeText);
                badge.Location = new Point(tx, 14);
                card.Controls.Add(badge);
                // Badges are laid out left to right from x 16 with a 2 px gap, and nothing stops
                // them at the card width.
                tx += badge.Width + 2;
            }

            // The switch and the label both start from the registry value, keyed by the title.
            bool initState = LoadTweakState(def.Title);
            Label lblStatus = new Label
            {
                Text = initState ? "On" : "Off",
                Font = new Font("Segoe UI", 8.5f),
                ForeColor = initState ? Color.FromArgb(200, 200, 200) : offFg,
                BackColor = cardBg,
                Location = new Point(16, h - 30),
                AutoSize = true
            };
            card.Controls.Add(lblStatus);
            lblStatusRef = lblStatus;

            Panel toggle = CreateToggleSwitch(initState,
                on =>
                {
                    // The state is saved only once the tweak has run. A throwing Apply reaches
                    // the switch, which then keeps its old state.
                    def.Apply?.Invoke(on);
                    SaveTweakState(def.Title, on);
                },
                on =>
                {
                    // This runs on the UI thread after the switch commits, so the label follows
                    // the switch only after onApply and the 1.5 s wait.
                    lblStatus.Text = on ? "On" : "Off";
                    lblStatus.ForeColor = on ? Color.FromArgb(200, 200, 200) : offFg;
                });
            // The switch is placed 16 px from the right edge and 32 px up from the bottom. The 44
            // is the switch width.
            toggle.Location = new Point(width - 16 - 44, h - 32);
            // The paint handler updates this colour on hover, and cardBg is the resting value.
            toggle.BackColor = cardBg;
            card.Controls.Add(toggle);
            toggleRef = toggle;

            // The strings are copied when the card is built, so later changes to def do not reach
            // the painted text.
            string title = def.Title;
            string desc = def.Description;
            // This second Paint handler runs after the background handler, so the text draws on
            // top of it.
            card.Paint += (s, pe) =>
            {
                // The title takes one 22 px line at y 40. The description below it word-wraps in a
                // 32 px box, about two lines, that stops 84 px short of the right edge.
                TextRenderer.DrawText(pe.Graphics, title, _titleFont,
                    new Rectangle(16, 40, width - 32, 22), Color.FromArgb(195, 210, 230), TextFormatFlags.NoPrefix);
                TextRenderer.DrawText(pe.Graphics, desc, _descFont,
                    new Rectangle(16, 64, width - 100, 32), descFg, TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak);
            };

            return card;
        }

        // =========================================================
        // APPLICATION ENTRY POINT
        // =========================================================
        [STAThread]
        static void Main()
        {
            // Enable profile-guided JIT optimizations if available
            try
            {
                // ProfileOptimization is looked up by reflection, so a missing type skips
                // profiling instead of failing.
                var poType = Type.GetType("System.Runtime.ProfileOptimization");
                if (poType != null)
                {
                    // The profile goes to a folder under the user's local application data.
                    string profilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxdaLio");
                    if (!Directory.Exists(profilePath))
                    {
                        Directory.CreateDirectory(profilePath);
                    }
                    // The profile folder must exist before SetProfileRoot, which is why it is
                    // created first.
                    poType.GetMethod("SetProfileRoot").Invoke(null, new object[] { profilePath });
                    // StartProfile records this startup under the file name given, in that folder.
                    poType.GetMethod("StartProfile").Invoke(null, new object[] { "Startup.profile" });
                }
            }
            catch { }

            // Visual styles and text rendering are set before any control exists, which these
            // calls require.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Application.Run shows the form and blocks until it closes.
            Application.Run(new Gui());
        }
    }
}
