/*
 * Builds a scrollable change-log page inside a caller-supplied panel: a heading, a subtitle and
 * one card per release entry, stacked top to bottom. Release entries are a hard-coded list of
 * tuples, in descending version order, and each becomes a fixed-width card. A card's height comes
 * from its bullet count, and its content is painted by hand in a Paint handler. Layout follows a
 * running y offset, and the inner panel's real height is set only after every card is placed.
 * TweakDef is a separate plain data holder with public fields and no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace IxdaLio
{
    /// <summary>
    /// Public fields with no constructor or validation, so each stays null until a caller assigns
    /// it; Apply is a callback taking a single bool.
    /// </summary>
    public class TweakDef
    {
        public string Title;
        public string Description;
        public string[] Badges;
        public Action<bool> Apply;
    }

    public static class ChangeLog
    {
        /// <summary>
        /// Rebuilds the change-log view inside container from scratch; calling it again clears the
        /// previous content first (disposing it), so it can be rerun without stacking duplicates.
        /// </summary>
        public static void Build(Panel container)
        {
            while (container.Controls.Count > 0) container.Controls[0].Dispose();

            // The clearing loop above ends because disposing a child control removes it from its
            // parent's Controls, so index 0 moves on to the next child each time. The inner panel
            // takes the container's width at build time, and its 900 px height is only a starting
            // value that the last line replaces.
            var panel = new Panel();
            panel.BackColor = Gui.BgMain;
            panel.Size = new Size(container.Width, 900);
            container.Controls.Add(panel);
            Gui.AttachCustomScroll(container, panel);

            var lblTitle = new Label();
            lblTitle.Text = "Change-Log";
            lblTitle.Font = new Font("Segoe UI", 20, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.BackColor = Color.Transparent;
            lblTitle.AutoSize = true;
            lblTitle.Location = new Point(30, 28);
            panel.Controls.Add(lblTitle);

            var lblSubtitle = new Label();
            lblSubtitle.Text = "Recent updates and improvements to IxdaLio";
            lblSubtitle.Font = new Font("Segoe UI", 9.5f);
            lblSubtitle.ForeColor = Color.FromArgb(80, 80, 80);
            lblSubtitle.BackColor = Color.Transparent;
            lblSubtitle.AutoSize = true;
            lblSubtitle.Location = new Point(32, 70);
            panel.Controls.Add(lblSubtitle);

            // y is the top edge for the next card and starts below the subtitle, which sits at y
            // 70. cardW is fixed at 980 and does not follow the container width.
            int y = 120;
            int cardW = 980;

            // Each tuple holds (heading, date line, bullet lines). Only Item3's length affects
            // layout, and list order is display order, top to bottom.
            var logs = new List<Tuple<string, string, string[]>>();
            logs.Add(new Tuple<string, string, string[]>("Version 1.1.0", "Release Date: 11.07.2026", new[]
            {
                "New better improved Network Tweaks",
                "New better installer",
                "New option in Visuals",
                "Fixed app visual bugs"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.9", "Release Date: 10.07.2026", new[]
            {
                "Stable release",
                "Fixed Bugs"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.8", "Release Date: 09.07.2026", new[]
            {
                "Quick hotfix for visual bugs and installer"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.7", "Release Date: 09.07.2026", new[]
            {
                "Improved some scripts",
                "Improved PowerPlan importing and made it revertable",
                "Improved visual design of the app",
                "Improved Disable Gating in Nvidia tab - toggle it again",
                "Added many scripts to Nvidia and some in System",
                "Fixed some bugs",
                "Made Installer for IxdaLio",
                "Changed Icon for Selmera"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.6", "Release Date: 07.07.2026", new[]
            {
                "Added Notification when applying some stuff",
                "Added Toggle for CrossDeviceResume",
                "Added Sound for Update Notification",
                "Improved animations",
                "Improved Disable Gating in Nvidia tab",
                "Fixed Reset button now working correctly"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.5", "Release Date: 07.07.2026", new[]
            {
                "Hotfix for not working tabs after update",
                "Hotfix for Reset button again"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.4", "Release Date: 07.07.2026", new[]
            {
                "Hotfix for AutoStart and Reset button"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.3", "Release Date: 07.07.2026", new[]
            {
                "Added Disable Automatic Updates to System Tab",
                "Added Network Tweaks",
                "Added Peripheral Tweaks",
                "Added Telemetry Tweaks",
                "Added Visual Tweaks",
                "Improved Disable Mitigations in System Tab",
                "Improved font smoothing",
                "Replaced some icons",
                "Fixed some Nvidia functions not working",
                "I recommend doing Reset in Settings on this update and apply every option again!",
                "And more!"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.2", "Release Date: 06.07.2026", new[]
            {
                "Added Visuals settings",
                "Added Network tweaks",
                "Fixed small bugs"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.1", "Release Date: 06.07.2026", new[]
            {
                "Added System Tweaks",
                "Added Nvidia Tweaks (Disable Logging, ELPG Init State)",
                "Changed Disable MPO to Moderate risk",
                "Improved visuals of Specs tab",
                "Fixed some scripts",
                "Fixed Disable MPO not working properly"
            }));

            logs.Add(new Tuple<string, string, string[]>("Version 1.0.0", "Release Date: 29.06.2026", new[]
            {
                "Release of Selmera Tweaking Utility",
                "Improved PowerPlan import system",
                "Fixed Nvidia Profile Inspector import not working",
                "Fixed some visual bugs"
            }));

            foreach (var log in logs)
            {
                var card = new Panel();
                card.Width = cardW;
                card.Location = new Point(30, y);
                card.BackColor = Gui.BgMain;
                // Each card repaints all of its content in its Paint handler, so double buffering
                // is requested through Gui before the card is shown.
                Gui.EnableDoubleBuffer(card);

                // Height is 60 px for heading and date, plus 24 px per bullet, plus a 20 px bottom
                // margin. For example, the first entry has four bullets: 60 + 4*24 + 20 = 176,
                // with bullets drawn at y 70, 94, 118 and 142.
                int cardH = 60 + log.Item3.Length * 24 + 20;
                card.Height = cardH;

                // The handler captures card, cardH and log. In C# 5 and later a foreach variable
                // is fresh on each iteration, so every card paints its own entry. Fonts, pens and
                // brushes are created and disposed on every repaint.
                card.Paint += (s, pe) =>
                {
                    var g = pe.Graphics;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                    Color cardBg = Color.FromArgb(10, 10, 10);
                    // The shapes use width-1 and height-1 so the right and bottom edges of the 1
                    // px border stay inside the client area. The fill is drawn before the border
                    // so the outline sits on top.
                    using (SolidBrush cardBrush = new SolidBrush(cardBg))
                    using (var path = Gui.GetRoundedRectPath(new Rectangle(0, 0, card.Width - 1, card.Height - 1), 10))
                        g.FillPath(cardBrush, path);

                    using (Pen borderPen = new Pen(Color.FromArgb(22, 22, 22), 1))
                    using (var path = Gui.GetRoundedRectPath(new Rectangle(0, 0, card.Width - 1, card.Height - 1), 10))
                        g.DrawPath(borderPen, path);

                    // The accent bar is 3 px wide and inset 16 px at the top and bottom, so it is
                    // cardH - 32 tall, for example 144 px on a 176 px card.
                    using (SolidBrush accentBrush = new SolidBrush(Color.FromArgb(80, 80, 80)))
                    using (var path = Gui.GetRoundedRectPath(new Rectangle(0, 16, 3, cardH - 32), 2))
                        g.FillPath(accentBrush, path);

                    // The heading at y 16 and the date at y 40 both fit inside the 60 px that the
                    // height formula reserves above the first bullet.
                    using (var fTitle = new Font("Segoe UI", 12f, FontStyle.Bold))
                        TextRenderer.DrawText(g, log.Item1, fTitle, new Point(20, 16), Color.White);

                    using (var fDate = new Font("Segoe UI", 9f))
                        TextRenderer.DrawText(g, log.Item2, fDate, new Point(22, 40), Color.FromArgb(120, 120, 120));

                    using (var fBullet = new Font("Segoe UI", 9.5f))
                    {
                        // by advances 24 px per bullet, matching the per-bullet term in cardH.
                        // Changing one without the other would clip the last bullet or leave a gap
                        // below it.
                        int by = 70;
                        foreach (var item in log.Item3)
                        {
                            TextRenderer.DrawText(g, "• " + item, fBullet, new Point(22, by), Color.FromArgb(200, 200, 200));
                            by += 24;
                        }
                    }
                };

                panel.Controls.Add(card);
                // Consecutive cards are separated by a 20 px gap.
                y += cardH + 20;
            }

            // The final height covers the last card plus 40 px of padding. With the current eleven
            // entries and 48 bullets, y ends at 120 + 2032 + 220 = 2372, so the panel becomes 2412
            // px tall.
            panel.Height = y + 40;
        }
    }
}
