/*
 * Shows a borderless, topmost toast that slides up from below the primary screen's working area,
 * waits, then slides back down and disposes itself. The constructor positions and shows the form
 * and starts animTimer. OnAnimTick advances slideProgress by 0.06 per tick until it reaches 1,
 * then hands off to dismissTimer, whose tick calls StartSlideOut to run the same animation in
 * reverse. Position and opacity both come from slideProgress, and OnPaint draws the card from the
 * stored title and message.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxdaLio
{
    internal class Notification : Form
    {
        private string title;
        private string message;
        private Timer animTimer;
        private Timer dismissTimer;
        private float slideProgress = 0f;
        private bool slidingIn = true;

        internal Notification(string title, string message)
        {
            this.title = title;
            this.message = message;

            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(320, 80);
            BackColor = Color.FromArgb(18, 18, 18);
            TransparencyKey = Color.Empty;
            Gui.EnableDoubleBuffer(this);

            // position bottom-right of screen
            Screen screen = Screen.PrimaryScreen ?? Screen.AllScreens[0];
            // Starts 10 px below the working area's bottom, off-screen, matching startY in
            // OnAnimTick so the first tick doesn't jump.
            Location = new Point(screen.WorkingArea.Right - Width - 20, screen.WorkingArea.Bottom + 10);

            this.Paint += OnPaint;

            animTimer = new Timer { Interval = 8 };
            animTimer.Tick += OnAnimTick;

            dismissTimer = new Timer { Interval = 4000 };
            // Stopping first makes this fire once, so StartSlideOut isn't called again every 4
            // seconds.
            dismissTimer.Tick += (s, e) => { dismissTimer.Stop(); StartSlideOut(); };

            Show();
            animTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (animTimer != null) { animTimer.Stop(); animTimer.Dispose(); }
                if (dismissTimer != null) { dismissTimer.Stop(); dismissTimer.Dispose(); }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// At 0.06 per 8 ms tick a slide takes about 17 ticks (17 × 0.06 = 1.02, clamped to 1).
        /// Reaching 1 starts the dwell timer; reaching 0 closes and disposes the form and returns
        /// before any repositioning.
        /// </summary>
        private void OnAnimTick(object sender, EventArgs e)
        {
            if (slidingIn)
            {
                slideProgress += 0.06f;
                if (slideProgress >= 1f)
                {
                    slideProgress = 1f;
                    slidingIn = false;
                    animTimer.Stop();
                    dismissTimer.Start();
                }
            }
            else
            {
                slideProgress -= 0.06f;
                if (slideProgress <= 0f)
                {
                    slideProgress = 0f;
                    animTimer.Stop();
                    animTimer.Dispose();
                    Close();
                    Dispose();
                    return;
                }
            }

            Screen s = Screen.PrimaryScreen ?? Screen.AllScreens[0];
            int targetY = s.WorkingArea.Bottom - Height - 20;
            int startY = s.WorkingArea.Bottom + 10;
            // With Height 80 the form travels from Bottom + 10 to Bottom - 100, which is 110 px;
            // at progress 0.5 the eased value is 0.875, so it sits about 96 px up.
            int newY = (int)(startY + (targetY - startY) * EaseOutCubic(slideProgress));
            Location = new Point(Location.X, newY);
            // Opacity is full from progress 0.5 upward, so it fades only in the last half of the
            // slide-out.
            Opacity = Math.Min(1, slideProgress * 2);
        }

        private void StartSlideOut()
        {
            slidingIn = false;
            // Resets progress to 1 so the reverse slide starts from the fully shown position.
            slideProgress = 1f;
            dismissTimer.Stop();
            dismissTimer.Dispose();
            animTimer.Start();
        }

        private float EaseOutCubic(float t)
        {
            // Moves fast at first and slows near t = 1; for example, t = 0.5 gives 0.875.
            return 1f - (float)Math.Pow(1f - t, 3);
        }

        private void OnPaint(object sender, PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // background
            using (GraphicsPath bg = Gui.GetRoundedRectPath(new Rectangle(0, 0, Width - 1, Height - 1), 10))
            {
                using (SolidBrush fill = new SolidBrush(Color.FromArgb(22, 22, 22)))
                    g.FillPath(fill, bg);
                // Drawn over the fill along the same path, sized Width - 1 by Height - 1, so the 1
                // px outline stays inside the form.
                using (Pen border = new Pen(Color.FromArgb(40, 40, 40), 1f))
                    g.DrawPath(border, bg);
            }

            // left accent bar
            using (SolidBrush accentB = new SolidBrush(Color.FromArgb(61, 144, 239)))
                g.FillRectangle(accentB, 0, 10, 3, Height - 20);

            // title
            using (Font tf = new Font("Segoe UI", 9.5f, FontStyle.Bold))
                TextRenderer.DrawText(g, title, tf,
                    new Rectangle(14, 12, Width - 28, 22),
                    Color.White, TextFormatFlags.NoPrefix);

            // message
            using (Font mf = new Font("Segoe UI", 8.5f))
                TextRenderer.DrawText(g, message, mf,
                    new Rectangle(14, 36, Width - 28, 32),
                    Color.FromArgb(140, 140, 140), TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak);
        }

        internal static void ShowNotification(string title, string message)
        {
            // The constructor shows the form itself, so the instance needn't be kept; any
            // exception while creating it is swallowed rather than reaching the caller.
            try { new Notification(title, message); }
            catch { }
        }
    }
}
