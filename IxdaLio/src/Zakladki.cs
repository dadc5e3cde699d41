/*
 * Builds the content of six settings tabs on demand, each public Build method filling a given
 * container panel just once. Each tab gets a scrolling inner panel, some tabs add hand-painted
 * action cards, and every tab ends with a two-column grid of tweak cards made by
 * Gui.CreateTweakCard from TweakDef entries. Every tweak's Apply delegate extracts a named batch
 * resource with Gui.ExtractResource and hands the quoted path to Gui.RunCmd, using the
 * Revert-prefixed script when the switch goes off. Button state (hover, loading and done flags,
 * spin angles, timers) lives in locals captured by the closures of a single Build call. Waiting on
 * external tools, running the Ethernet script, applying DNS and pinging happen off the UI thread
 * and come back through Invoke to reset that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace IxdaLio
{
    /// <summary>
    /// The class has no fields, so all mutable state is local to one Build call and captured by its
    /// closures; views built into different containers never share flags or timers.
    /// </summary>
    public static class Zakladki
    {
        #region System View

        /// <summary>
        /// Fills container with the system tab: a quick-actions header, one card whose toggle runs
        /// a power plan import or revert script, and sixteen tweak cards in eight rows of two. The
        /// first control added is innerContent, so after one call the child count is never zero
        /// again and later calls return at once.
        /// </summary>
        public static void BuildSystemView(Gui gui, Panel container)
        {
            if (container.Controls.Count > 0) return; // Already built
            // Container and innerContent both get the tab background, so any area not covered by a
            // card matches it.
            container.BackColor = Gui.BgMain;
            // Layout is suspended while all headers and cards are added and resumed with a forced
            // pass at the end, so children are positioned once instead of after every Add.
            container.SuspendLayout();

            Panel innerContent = new Panel();
            innerContent.BackColor = Gui.BgMain;
            container.Controls.Add(innerContent);
            // The scroll helper receives both panels. Every header and card below is added to
            // innerContent rather than container, so their coordinates are relative to
            // innerContent.
            Gui.AttachCustomScroll(container, innerContent);

            // QUICK ACTIONS HEADER
            Label quickHeader = new Label();
            // The header sits at (20, 25), the same Y at which tabs without quick actions start
            // their tweak grid.
            quickHeader.Text = "QUICK ACTIONS";
            quickHeader.Font = new Font("Segoe UI Semibold", 8.5f, FontStyle.Bold);
            quickHeader.ForeColor = Color.FromArgb(90, 100, 115);
            quickHeader.AutoSize = true;
            quickHeader.Location = new Point(20, 25);
            innerContent.Controls.Add(quickHeader);

            // QUICK ACTIONS CARD (Selmera Power Plan)
            Panel quickCard = new Panel();
            // 478 by 75 matches the grid card width computed below, so this card lines up with the
            // left grid column at X 20.
            quickCard.Size = new Size(478, 75);
            quickCard.Location = new Point(20, 52);
            quickCard.BackColor = Gui.BgMain;
            Gui.EnableDoubleBuffer(quickCard);

            // Redraws the whole card on every paint: a filled and outlined rounded rectangle, an
            // icon tile, the image, then the title and wrapped description. Nothing is cached, so
            // each pass creates and disposes its own brushes, pens, fonts and image.
            quickCard.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                // Fill and border share one rounded path with radius 6.
                using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(10, 10, 10)))
                {
                    // The path uses Width - 1 and Height - 1 so the one-pixel outline stays inside
                    // the client area; for 478 by 75 it spans 0..477 by 0..74.
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, quickCard.Width - 1, quickCard.Height - 1), 6))
                    {
                        g.FillPath(bgBrush, path);
                        using (Pen borderPen = new Pen(Color.FromArgb(24, 24, 24), 1f))
                            g.DrawPath(borderPen, path);
                    }
                }

                using (SolidBrush iconBg = new SolidBrush(Color.FromArgb(24, 24, 24)))
                {
                    // The tile is 45 pixels square at (15, 15). The image below is 41 square at
                    // (17, 17), which leaves a 2-pixel inset on every side.
                    using (GraphicsPath iconPath = Gui.GetRoundedRectPath(new Rectangle(15, 15, 45, 45), 6))
                    {
                        g.FillPath(iconBg, iconPath);
                    }
                }

                // The image is loaded again on each paint and disposed by the using block; a null
                // result leaves the tile empty.
                using (Image icon = Gui.LoadIconPublic("Selmera-Card.png"))
                {
                    if (icon != null) g.DrawImage(icon, 17, 17, 41, 41);
                }

                using (Font font = new Font("Segoe UI", 10.5f, FontStyle.Bold))
                {
                    // The title box starts at X 75, just right of the 60-pixel icon column, and is
                    // 350 wide.
                    TextRenderer.DrawText(g, "Selmera PowerPlan", font, new Rectangle(75, 12, 350, 22), Color.FromArgb(195, 210, 230), TextFormatFlags.Default);
                }
                    
                using (Font smallFont = new Font("Segoe UI", 8.5f))
                {
                    // WordBreak wraps the description inside a 280 by 40 box at (75, 33); text
                    // that does not fit the box is clipped.
                    TextRenderer.DrawText(g, "Imports and activates a custom high-performance power plan created by Selrara.", smallFont, new Rectangle(75, 33, 280, 40), Color.FromArgb(110, 110, 110), TextFormatFlags.WordBreak);
                }
            };

            // Create toggle switch inside the quick card
            Panel toggleSwitch = gui.CreateToggleSwitch(
                false,
                (on) =>
                {
                    // Turning the switch on picks the import script, turning it off picks
                    // Revert.bat. The first argument passed to CreateToggleSwitch is false.
                    string scriptName = on ? "ImportSelmeraPowerPlan.bat" : "Revert.bat";
                    // A null path counts as failure: an error notification is shown and no process
                    // is started.
                    string externalScript = Gui.ExtractResource(scriptName, "");
                    if (externalScript == null)
                    {
                        Notification.ShowNotification("Error", "Failed to extract PowerPlan script.");
                        return;
                    }

                    try
                    {
                        // The path is quoted inside the /c argument so a folder with spaces
                        // reaches cmd as one token. CreateNoWindow only takes effect with shell
                        // execution off, which is why both are set.
                        var si = new ProcessStartInfo("cmd.exe", "/c \"" + externalScript + "\"")
                        {
                            CreateNoWindow = true,
                            UseShellExecute = false
                        };
                        // WaitForExit blocks whichever thread invoked this callback until cmd and
                        // the script finish. Any failure to start is swallowed by the empty catch,
                        // so nothing further is reported from here.
                        using (var p = Process.Start(si))
                        {
                            p.WaitForExit();
                        }
                    }
                    catch { }
                },
                (on) =>
                {
                    // The message depends only on the switch state passed in, not on whether the
                    // script callback succeeded.
                    Notification.ShowNotification(
                        "Power Plan",
                        on ? "The Selmera Power Plan has been successfully imported and activated." : "The Power Plan has been reverted to default."
                    );
                }
            );
            // quickCard.Width - 60 = 418 places the switch near the right edge of the 478-wide
            // card, at Y 23.
            toggleSwitch.Location = new Point(quickCard.Width - 60, 23);
            // Matches the card's painted fill rather than Gui.BgMain, because the switch sits on
            // top of the drawn rounded rectangle.
            toggleSwitch.BackColor = Color.FromArgb(10, 10, 10);
            quickCard.Controls.Add(toggleSwitch);

            // The quick card is added after its switch is attached, so it enters innerContent
            // fully assembled.
            innerContent.Controls.Add(quickCard);

            // SYSTEM TWEAKS
            List<TweakDef> tweaks = new List<TweakDef>()
            {
                new TweakDef()
                {
                    // Each entry pairs the card's title, description and badge labels with an
                    // Apply delegate that takes the new switch state. The entries in this list
                    // differ only in those texts and in the two script names.
                    Title = "Enable Game Mode",
                    Description = "Enables Windows Game Mode for better gaming performance and resource prioritization.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        // The on state selects the enabling script and the off state its
                        // Revert-prefixed twin; both go through the same extract-then-run steps.
                        string scriptName = on ? "EnableGameMode.bat" : "RevertEnableGameMode.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        // The path is quoted before reaching RunCmd so spaces in the extraction
                        // folder do not split it. A null path skips the run without any
                        // notification.
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Enable FSO (Full Screen Optimizations)",
                    Description = "Enables full screen optimizations for improved gaming performance.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "EnableFSO.bat" : "RevertEnableFSO.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable GameDVR",
                    Description = "Disables Game DVR recording and background capture to free up GPU and disk resources.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableGameDVR.bat" : "RevertDisableGameDVR.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Xbox Services",
                    Description = "Disables Xbox-related background services to reduce CPU and memory usage when not gaming on Xbox.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableXboxServices.bat" : "RevertDisableXboxServices.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Configure Process Grouping",
                    Description = "Configures svchost.exe process grouping threshold for better resource management and debugging.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ConfigureProcessGrouping.bat" : "RevertConfigureProcessGrouping.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Configure Process Priority",
                    Description = "Increases foreground application priority for better responsiveness and gaming performance.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ConfigureProcessPriority.bat" : "RevertConfigureProcessPriority.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Mitigations",
                    Description = "Disables CPU security mitigations for maximum performance (may reduce security).",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        // One of three entries in this list tagged MODERATE rather than SAFE. The
                        // badge is only passed on to the card, and Apply behaves the same as for
                        // SAFE entries.
                        string scriptName = on ? "DisableMitigations.bat" : "RevertDisableMitigations.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Configure Memory Management",
                    Description = "Optimizes system memory management settings for lower latency and better performance.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ConfigureMemoryManagement.bat" : "RevertConfigureMemoryManagement.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Kernel Optimization",
                    Description = "Applies kernel-level optimizations for improved system responsiveness.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        // The short name Kernel.bat still follows the rule of adding the Revert
                        // prefix for the off state.
                        string scriptName = on ? "Kernel.bat" : "RevertKernel.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable FTH (Fault Tolerant Heap)",
                    Description = "Disables the fault tolerant heap to reduce overhead and improve performance.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableFTH.bat" : "RevertDisableFTH.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Configure Boot Options",
                    Description = "Applies boot configuration optimizations for faster startup and better performance.",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        // The second MODERATE entry. Its script pair is resolved and run exactly
                        // like the SAFE ones.
                        string scriptName = on ? "ConfigureBootOptions.bat" : "RevertConfigureBootOptions.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Automatic Disk Checkup",
                    Description = "Disables automatic disk checking on startup to reduce boot time.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableAutoDiskCheckup.bat" : "RevertDisableAutoDiskCheckup.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "NTFS Optimization",
                    Description = "Optimizes NTFS filesystem settings for better performance and reduced overhead.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        // The short name NTFS.bat pairs with RevertNTFS.bat, following the same
                        // naming rule.
                        string scriptName = on ? "NTFS.bat" : "RevertNTFS.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Automatic Updates",
                    Description = "Disables automatic Windows updates and driver downloads to prevent unwanted restarts and background activity.",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        // The third MODERATE entry in this list.
                        string scriptName = on ? "DisableAutomaticUpdates.bat" : "RevertDisableAutomaticUpdates.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable CrossDeviceResume",
                    Description = "Disables CrossDeviceResume scheduled tasks that kill the process at boot and logon.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableCrossDeviceResume.bat" : "RevertDisableCrossDeviceResume.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Latency Tolerance",
                    Description = "Reduces power and graphics driver latency tolerances for lower input lag and better responsiveness.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "LatencyTolerance.bat" : "RevertLatencyTolerance.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
            };

            // Grid geometry: cardW = (1010 - 40 - 14) / 2 = 478. Column 1 starts at 20 + 478 + 14
            // = 512, which is the same X as the second quick card on the graphics tab.
            int cols = 2;
            // topY = 150 leaves room for the quick-actions header and card, which occupy Y 25
            // through 127.
            int leftM = 20, topY = 150, gap = 14, rowGap = 14;
            int cardW = (1010 - leftM * 2 - gap) / cols;

            // Entries fill the grid left to right, then down: index i goes to column i % 2 and row
            // i / 2. Each row advances by the fixed 130-pixel card height plus the 14-pixel gap,
            // 144 in all.
            for (int i = 0; i < tweaks.Count; i++)
            {
                int col = i % cols;
                int row = i / cols;
                Panel card = gui.CreateTweakCard(tweaks[i], cardW);
                // For the sixteenth entry (i = 15), column 1 and row 7 give X = 20 + 1 * (478 +
                // 14) = 512 and Y = 150 + 7 * 144 = 1158.
                card.Location = new Point(leftM + col * (cardW + gap), topY + row * (130 + rowGap));
                innerContent.Controls.Add(card);
            }

            // ResumeLayout(true) pairs with the SuspendLayout above and performs the pending
            // layout once, after every card is in place.
            container.ResumeLayout(true);
        }

        #endregion

        #region NVIDIA View

        /// <summary>
        /// Builds the GPU tab on the same pattern, but with two quick-action cards side by side.
        /// One card extracts and opens a bundled installer executable. The other extracts a profile
        /// tool and a profile into a temp folder and runs a silent import while a spinner turns.
        /// Eighteen tweak cards follow in nine rows.
        /// </summary>
        public static void BuildNvidiaView(Gui gui, Panel container)
        {
            // Same one-time build guard as the other views: a non-empty container means the tab
            // already exists.
            if (container.Controls.Count > 0) return;
            container.BackColor = Gui.BgMain;
            container.SuspendLayout();

            Panel innerContent = new Panel();
            innerContent.BackColor = Gui.BgMain;
            container.Controls.Add(innerContent);
            Gui.AttachCustomScroll(container, innerContent);

            Label quickHeader = new Label();
            quickHeader.Text = "QUICK ACTIONS";
            quickHeader.Font = new Font("Segoe UI Semibold", 8.5f, FontStyle.Bold);
            quickHeader.ForeColor = Color.FromArgb(90, 100, 115);
            quickHeader.AutoSize = true;
            quickHeader.Location = new Point(20, 25);
            innerContent.Controls.Add(quickHeader);

            // Custom driver card
            Panel cardInstall = new Panel();
            cardInstall.Size = new Size(478, 75);
            cardInstall.Location = new Point(20, 52);
            cardInstall.BackColor = Gui.BgMain;
            Gui.EnableDoubleBuffer(cardInstall);

            // Paints the same way as the system quick card, except that PixelOffsetMode is left at
            // its default here.
            cardInstall.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(10, 10, 10)))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, cardInstall.Width - 1, cardInstall.Height - 1), 6))
                    {
                        g.FillPath(bgBrush, path);
                        using (Pen borderPen = new Pen(Color.FromArgb(24, 24, 24), 1f))
                            g.DrawPath(borderPen, path);
                    }
                }

                using (SolidBrush iconBg = new SolidBrush(Color.FromArgb(24, 24, 24)))
                {
                    using (GraphicsPath iconPath = Gui.GetRoundedRectPath(new Rectangle(15, 15, 45, 45), 6))
                    {
                        g.FillPath(iconBg, iconPath);
                    }
                }

                using (Image icon = Gui.LoadIconPublic("Selmera-Card.png"))
                {
                    if (icon != null) g.DrawImage(icon, 17, 17, 41, 41);
                }

                using (Font font = new Font("Segoe UI", 10.5f, FontStyle.Bold))
                {
                    // The title box is 600 wide, wider than the 478-pixel card; the card's client
                    // area limits what actually shows.
                    TextRenderer.DrawText(g, "Install Custom Driver", font, new Rectangle(75, 12, 600, 22), Color.White, TextFormatFlags.Default);
                }
                
                using (Font smallFont = new Font("Segoe UI", 8.5f))
                {
                    TextRenderer.DrawText(g, "Launches NVCleanstall to install stripped and optimized NVIDIA drivers.", smallFont, new Rectangle(75, 33, 280, 40), Color.FromArgb(110, 110, 110), TextFormatFlags.WordBreak);
                }
            };

            // "Open" button
            Panel btnOpen = new Panel();
            btnOpen.Size = new Size(100, 28);
            // X = 478 - 115 = 363 leaves a 15-pixel right margin for the 100-wide button. Y 23
            // with height 28 leaves 23 pixels above and 24 below in the 75-tall card.
            btnOpen.Location = new Point(cardInstall.Width - 115, 23);
            btnOpen.Cursor = Cursors.Hand;
            Gui.EnableDoubleBuffer(btnOpen);
            // The hover flag is captured by the enter, leave and paint handlers. Each change calls
            // Invalidate, so Paint redraws with the matching background.
            bool btnOpenHover = false;
            btnOpen.MouseEnter += (s, e) => { btnOpenHover = true; btnOpen.Invalidate(); };
            btnOpen.MouseLeave += (s, e) => { btnOpenHover = false; btnOpen.Invalidate(); };
            btnOpen.Click += (s, e) =>
            {
                // The executable is extracted again on every click and started by path. A null
                // path means nothing is launched.
                string nvcs = Gui.ExtractResource("NVCleanstall.exe", "");
                if (nvcs != null) Process.Start(nvcs);
            };

            btnOpen.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // The fill is lighter while hovered and darker otherwise; the outline colour is
                // the same in both states.
                using (SolidBrush bBg = new SolidBrush(btnOpenHover ? Color.FromArgb(32, 32, 32) : Color.FromArgb(22, 22, 22)))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, btnOpen.Width - 1, btnOpen.Height - 1), 4))
                    {
                        g.FillPath(bBg, path);
                        using (Pen pen = new Pen(Color.FromArgb(40, 40, 40), 1f))
                            g.DrawPath(pen, path);
                    }
                }
                using (Font font = new Font("Segoe UI", 8.5f, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, "Open", font, new Rectangle(0, 0, btnOpen.Width, btnOpen.Height), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            };
            // The button is a child of the card, so its Location is relative to the card and not
            // to innerContent.
            cardInstall.Controls.Add(btnOpen);
            innerContent.Controls.Add(cardInstall);

            // Import profile card
            Panel cardImport = new Panel();
            cardImport.Size = new Size(478, 75);
            cardImport.Location = new Point(512, 52);
            cardImport.BackColor = Gui.BgMain;
            Gui.EnableDoubleBuffer(cardImport);

            // Same card painting as the install card; only the title and description strings
            // differ.
            cardImport.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(10, 10, 10)))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, cardImport.Width - 1, cardImport.Height - 1), 6))
                    {
                        g.FillPath(bgBrush, path);
                        using (Pen borderPen = new Pen(Color.FromArgb(24, 24, 24), 1f))
                            g.DrawPath(borderPen, path);
                    }
                }

                using (SolidBrush iconBg = new SolidBrush(Color.FromArgb(24, 24, 24)))
                {
                    using (GraphicsPath iconPath = Gui.GetRoundedRectPath(new Rectangle(15, 15, 45, 45), 6))
                    {
                        g.FillPath(iconBg, iconPath);
                    }
                }

                using (Image icon = Gui.LoadIconPublic("Selmera-Card.png"))
                {
                    if (icon != null) g.DrawImage(icon, 17, 17, 41, 41);
                }

                using (Font font = new Font("Segoe UI", 10.5f, FontStyle.Bold))
                {
                    // Like the install card, the title box is 600 wide and is clipped by the card.
                    TextRenderer.DrawText(g, "Import Optimized Profile", font, new Rectangle(75, 12, 600, 22), Color.White, TextFormatFlags.Default);
                }
                
                using (Font smallFont = new Font("Segoe UI", 8.5f))
                {
                    TextRenderer.DrawText(g, "Applies a custom NVIDIA Inspector profile.", smallFont, new Rectangle(75, 33, 280, 40), Color.FromArgb(110, 110, 110), TextFormatFlags.WordBreak);
                }
            };

            // "Import" button
            Panel btnImport = new Panel();
            btnImport.Size = new Size(100, 28);
            btnImport.Location = new Point(cardImport.Width - 115, 23);
            btnImport.Cursor = Cursors.Hand;
            Gui.EnableDoubleBuffer(btnImport);
            bool btnImportHover = false;
            btnImport.MouseEnter += (s, e) => { btnImportHover = true; btnImport.Invalidate(); };
            btnImport.MouseLeave += (s, e) => { btnImportHover = false; btnImport.Invalidate(); };

            // Loading flag, spinner angle and timer are shared by the click, tick,
            // worker-completion and paint handlers. nvLoading also guards against re-entry, so a
            // second click during an import returns at once.
            bool nvLoading = false;
            float nvAngle = 0;
            Timer nvSpinTimer = null;

            btnImport.Click += (s, e) =>
            {
                // Re-entry guard: while an import is in flight, clicks do nothing.
                if (nvLoading) return;
                nvLoading = true;
                nvAngle = 0;

                // A new timer is created for each import and disposed when the import ends; the
                // Network tab instead keeps its timers for the whole view.
                nvSpinTimer = new Timer { Interval = 16 };
                nvSpinTimer.Tick += (ss, ee) =>
                {
                    // At 12 degrees per 16 ms tick a full turn takes 30 ticks, about 480 ms; the
                    // modulo keeps the angle in 0..348.
                    nvAngle = (nvAngle + 12) % 360;
                    btnImport.Invalidate();
                };
                nvSpinTimer.Start();
                // The extraction below runs on the UI thread, so this repaint and the timer ticks
                // take effect only after the click handler returns.
                btnImport.Invalidate();

                // Extract the inspector and the profile to a temp folder
                try
                {
                    System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                    // Both files go into one fixed folder under the temp path, created if missing.
                    // Each import reuses and overwrites it.
                    string cacheDir = Path.Combine(Path.GetTempPath(), "SelmeraNvInspector");
                    if (!Directory.Exists(cacheDir)) Directory.CreateDirectory(cacheDir);

                    string exePath = Path.Combine(cacheDir, "nvidiaProfileInspector.exe");
                    string profilePath = Path.Combine(cacheDir, "profile.nip");

                    // FileMode.Create truncates any earlier copy. When the manifest stream is null
                    // the file is not written, so a copy left by an earlier run can still pass the
                    // existence check below.
                    using (System.IO.Stream stream = asm.GetManifestResourceStream("nvidiaProfileInspector.exe")) {
                        if (stream != null) using (FileStream fileStream = new FileStream(exePath, FileMode.Create)) stream.CopyTo(fileStream);
                    }
                    // The profile resource is copied the same way, to profile.nip in the same
                    // folder.
                    using (System.IO.Stream stream = asm.GetManifestResourceStream("global_profile_610.62_20260704_101206.nip")) {
                        if (stream != null) using (FileStream fileStream = new FileStream(profilePath, FileMode.Create)) stream.CopyTo(fileStream);
                    }

                    // Both files must exist before the tool is launched; otherwise the else branch
                    // clears the loading state at once without any message.
                    if (File.Exists(exePath) && File.Exists(profilePath))
                    {
                        // The profile path is quoted as the first argument so a temp path with
                        // spaces stays one argument, and the tool runs from the cache folder. With
                        // shell execution on, Process.Start may return null when no new process
                        // was started, which the worker checks.
                        Process proc = Process.Start(new ProcessStartInfo {
                            FileName = exePath,
                            Arguments = "\"" + profilePath + "\" -silentImport -replace",
                            WorkingDirectory = cacheDir,
                            UseShellExecute = true
                        });

                        // The worker thread waits for the tool so the UI thread stays free.
                        // IsBackground lets the application exit without waiting for this thread.
                        new System.Threading.Thread(() => {
                            try {
                                // The wait is capped at 10 seconds, and errors from waiting are
                                // ignored so the reset below still runs; the 1.5-second sleep then
                                // keeps the spinner showing a little longer.
                                if (proc != null) proc.WaitForExit(10000);
                            } catch {}
                            System.Threading.Thread.Sleep(1500);
                            // Invoke needs a live window handle, so the reset is skipped when the
                            // form is disposed or has no handle yet. The try around Invoke absorbs
                            // a form closing between this check and the call.
                            if (!gui.IsDisposed && gui.IsHandleCreated)
                            {
                                try {
                                    // Runs on the UI thread: it clears the flag, stops and
                                    // disposes the timer, repaints the button and shows the
                                    // notification. This happens once the wait ends, whether the
                                    // tool exited or the 10 seconds ran out.
                                    gui.Invoke(new MethodInvoker(() => {
                                        nvLoading = false;
                                        nvSpinTimer.Stop();
                                        nvSpinTimer.Dispose();
                                        nvSpinTimer = null;
                                        btnImport.Invalidate();
                                        Notification.ShowNotification("Profile Imported", "The optimized NVIDIA profile has been successfully imported.");
                                    }));
                                } catch {}
                            }
                        }) { IsBackground = true }.Start();
                    }
                    else
                    {
                        // Missing-file path: the same reset is done inline, because this path
                        // never reaches the worker thread.
                        nvLoading = false;
                        nvSpinTimer.Stop();
                        nvSpinTimer.Dispose();
                        nvSpinTimer = null;
                        btnImport.Invalidate();
                    }
                }
                catch
                {
                    // Any exception from creating the folder, copying or launching lands here and
                    // performs the same reset, so an exception does not leave the button in the
                    // loading state.
                    nvLoading = false;
                    nvSpinTimer.Stop();
                    nvSpinTimer.Dispose();
                    nvSpinTimer = null;
                    btnImport.Invalidate();
                }
            };

            btnImport.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (SolidBrush bBg = new SolidBrush(btnImportHover ? Color.FromArgb(32, 32, 32) : Color.FromArgb(22, 22, 22)))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, btnImport.Width - 1, btnImport.Height - 1), 4))
                    {
                        g.FillPath(bBg, path);
                        using (Pen pen = new Pen(Color.FromArgb(40, 40, 40), 1f))
                            g.DrawPath(pen, path);
                    }
                }

                // While loading, the label is replaced by a 270-degree arc of radius 7 centred at
                // (50, 14) and starting at nvAngle, so each tick rotates the 90-degree gap.
                if (nvLoading)
                {
                    float cx = btnImport.Width / 2f;
                    float cy = btnImport.Height / 2f;
                    float r = 7f;
                    using (Pen spinPen = new Pen(Color.FromArgb(100, 100, 100), 2.5f))
                    {
                        spinPen.StartCap = LineCap.Round;
                        spinPen.EndCap = LineCap.Round;
                        // The arc's bounding square is (43, 7) to (57, 21) for the 100 by 28
                        // button.
                        g.DrawArc(spinPen, cx - r, cy - r, r * 2, r * 2, nvAngle, 270);
                    }
                }
                else
                {
                    using (Font font = new Font("Segoe UI", 8.5f, FontStyle.Bold))
                    {
                        TextRenderer.DrawText(g, "Import", font, new Rectangle(0, 0, btnImport.Width, btnImport.Height), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            };
            cardImport.Controls.Add(btnImport);
            innerContent.Controls.Add(cardImport);

            // Entries here carry one or two badges. Four are tagged both MODERATE and PC ONLY, and
            // Apply ignores the badges in every case.
            List<TweakDef> tweaks = new List<TweakDef>()
            {
                new TweakDef()
                {
                    // The first of the four entries tagged both MODERATE and PC ONLY.
                    Title = "Disable Dynamic P-State",
                    Description = "Forces the GPU to stay in the highest performance state, reducing latency.",
                    Badges = new[] { "MODERATE", "PC ONLY" },
                    Apply = (on) =>
                    {
                        // Same on/off script selection as in every other list: the plain name when
                        // on, the Revert-prefixed name when off.
                        string scriptName = on ? "DisableDynamicPstate.bat" : "RevertDisableDynamicPstate.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Async P-States",
                    Description = "Disables asynchronous P-States to force consistent GPU power state transitions.",
                    Badges = new[] { "MODERATE", "PC ONLY" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableAsyncPStates.bat" : "RevertDisableAsyncPStates.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Prefer System Memory Contiguous",
                    Description = "Optimizes Nvidia memory allocation by preferring contiguous system memory.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "PreferSystemMemoryContiguous.bat" : "RevertPreferSystemMemoryContiguous.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Nvidia Logging",
                    Description = "Disables NVIDIA driver logging to reduce overhead and improve performance.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableLogging.bat" : "RevertDisableLogging.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Gating",
                    Description = "Disables NVIDIA power gating for better performance.",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableGating.bat" : "RevertDisableGating.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Additional Features",
                    Description = "Configures advanced GPU latency settings, power thresholds, and cache location for optimal performance.",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "AdditionalFeatures.bat" : "RevertAdditionalFeatures.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Advanced Error Reporting",
                    Description = "Disables NVIDIA Advanced Error Reporting (AERR) to reduce overhead.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableAdvancedErrorReporting.bat" : "RevertDisableAdvancedErrorReporting.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable ASPM",
                    Description = "Disables Active State Power Management on the GPU PCIe link for lower latency.",
                    Badges = new[] { "MODERATE", "PC ONLY" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableASPM.bat" : "RevertDisableASPM.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Display Power Savings",
                    Description = "Disables NVIDIA display power saving features to prevent brightness flickering.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableDisplayPowerSavings.bat" : "RevertDisableDisplayPowerSavings.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Hardware Fault Buffer",
                    Description = "Disables the hardware fault buffer to reduce GPU memory overhead.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableHardwareFaultBuffer.bat" : "RevertDisableHardwareFaultBuffer.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable HDCP",
                    Description = "Disables HDCP content protection to reduce latency and potential handshake issues.",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableHDCP.bat" : "RevertDisableHDCP.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Nvidia Latency Tolerance",
                    Description = "Overrides PCIe latency tolerance settings for lower GPU input lag.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableNvidiaLatencyTolerance.bat" : "RevertDisableNvidiaLatencyTolerance.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Configure Low Power Features",
                    Description = "Configures NVIDIA low power architecture for better power management behavior.",
                    Badges = new[] { "MODERATE", "PC ONLY" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ConfigureLowPowerFeatures.bat" : "RevertConfigureLowPowerFeatures.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Nvidia Overlays",
                    Description = "Disables NVIDIA overlay rendering to reduce GPU overhead in games.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableNvidiaOverlays.bat" : "RevertDisableNvidiaOverlays.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Enable GPU Performance Counters",
                    Description = "Unlocks GPU performance counters for profiling and monitoring tools.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "EnableGPUPerformanceCounters.bat" : "RevertEnableGPUPerformanceCounters.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Runtime Power Management",
                    Description = "Disables runtime power management to prevent GPU frequency downclocking.",
                    Badges = new[] { "MODERATE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableRuntimePowerManagement.bat" : "RevertDisableRuntimePowerManagement.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Nvidia Telemetry Data",
                    Description = "Disables NVIDIA telemetry data collection and reporting to reduce background activity.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableNvidiaTelemetryData.bat" : "RevertDisableNvidiaTelemetryData.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "nvcplui Context Menu",
                    Description = "Adds NVIDIA Control Panel entry to the desktop right-click context menu. Useful for newest drivers that removed the built-in Control Panel.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        // Here the on script starts with a lowercase n while its revert twin has a
                        // capital N after the prefix. Both names are passed to ExtractResource
                        // exactly as written.
                        string scriptName = on ? "nvcpluiContextMenu.bat" : "RevertNvcpluiContextMenu.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
            };

            // Same grid as the system tab. The 18 entries fill nine rows, and the last row (i = 16
            // and 17) sits at Y = 150 + 8 * 144 = 1302.
            int cols = 2;
            int leftM = 20, topY = 150, gap = 14, rowGap = 14;
            int cardW = (1010 - leftM * 2 - gap) / cols;

            // Placement is the same column and row arithmetic as the system tab, with a 144-pixel
            // row pitch.
            for (int i = 0; i < tweaks.Count; i++)
            {
                int col = i % cols;
                int row = i / cols;
                Panel card = gui.CreateTweakCard(tweaks[i], cardW);
                card.Location = new Point(leftM + col * (cardW + gap), topY + row * (130 + rowGap));
                innerContent.Controls.Add(card);
            }

            container.ResumeLayout(true);
        }

        #endregion

        #region Visuals View

        /// <summary>
        /// Builds a tab with no action cards: ten tweak cards in five rows, with the grid starting
        /// at Y 25, where other tabs put their header.
        /// </summary>
        public static void BuildVisualsView(Gui gui, Panel container)
        {
            if (container.Controls.Count > 0) return;
            container.BackColor = Gui.BgMain;
            container.SuspendLayout();

            Panel innerContent = new Panel();
            innerContent.BackColor = Gui.BgMain;
            container.Controls.Add(innerContent);
            Gui.AttachCustomScroll(container, innerContent);

            // Ten entries, all tagged SAFE, each running its script pair through the same
            // extract-then-run steps.
            List<TweakDef> tweaks = new List<TweakDef>()
            {
                new TweakDef()
                {
                    Title = "Classic Context Menu",
                    Description = "Restores the classic Windows 10 right-click context menu.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        // Script names need not match card titles; this pair is
                        // Win10ContextMenu.bat and its Revert twin.
                        string scriptName = on ? "Win10ContextMenu.bat" : "RevertWin10ContextMenu.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Transparency Effects",
                    Description = "Disables Windows transparency effects to reduce GPU overhead.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableTransparency.bat" : "RevertDisableTransparency.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Show Hidden Files and Folders",
                    Description = "Makes hidden files and folders visible in File Explorer.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ShowHiddenFiles.bat" : "RevertShowHiddenFiles.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Settings Home Page",
                    Description = "Disables the Windows Settings home page for faster settings access.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableSettingsHomePage.bat" : "RevertDisableSettingsHomePage.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Remove Gallery and Home",
                    Description = "Removes Gallery and Home from File Explorer navigation pane.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "RemoveGalleryHome.bat" : "RevertRemoveGalleryHome.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Show File Extensions",
                    Description = "Shows file extensions for all file types in File Explorer.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ShowFileExtensions.bat" : "RevertShowFileExtensions.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Enable Dark Mode",
                    Description = "Enables Windows dark mode system-wide.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "EnableDarkMode.bat" : "RevertEnableDarkMode.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Change Display for Performance",
                    Description = "Adjusts visual settings for best performance.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "PerformanceDisplay.bat" : "RevertPerformanceDisplay.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Enable Compact View",
                    Description = "Enables compact mode in File Explorer for a denser layout.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "EnableCompactView.bat" : "RevertEnableCompactView.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Lower MenuShowDelay",
                    Description = "Reduces the delay before menus appear, making the UI feel more responsive.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "MenuShowDelay.bat" : "RevertMenuShowDelay.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
            };

            int cols = 2;
            // topY is 25 because nothing sits above the grid. The tenth entry (i = 9) lands at
            // column 1, row 4, so Y = 25 + 4 * 144 = 601.
            int leftM = 20, topY = 25, gap = 14, rowGap = 14;
            int cardW = (1010 - leftM * 2 - gap) / cols;

            // Same placement loop as the other tabs.
            for (int i = 0; i < tweaks.Count; i++)
            {
                int col = i % cols;
                int row = i / cols;
                Panel card = gui.CreateTweakCard(tweaks[i], cardW);
                card.Location = new Point(leftM + col * (cardW + gap), topY + row * (130 + rowGap));
                innerContent.Controls.Add(card);
            }

            container.ResumeLayout(true);
        }

        #endregion

        #region Network View

        /// <summary>
        /// Builds the network tab: two 478 by 160 action cards in the top row, then four tweak
        /// cards below. The Ethernet card has one Apply button; the DNS card has Scan and Apply.
        /// DNS Apply stays disabled until a scan in this view completes, and the scan's faster
        /// provider decides which pair of resolvers Apply writes.
        /// </summary>
        public static void BuildNetworkView(Gui gui, Panel container)
        {
            if (container.Controls.Count > 0) return;
            container.BackColor = Gui.BgMain;
            container.SuspendLayout();

            Panel innerContent = new Panel();
            innerContent.BackColor = Gui.BgMain;
            container.Controls.Add(innerContent);
            // As in other tabs, the top cards and the grid below all go into innerContent.
            Gui.AttachCustomScroll(container, innerContent);

            // Two-column layout at top
            int cols2 = 2;
            int leftM2 = 20, topY2 = 25, gap2 = 14;
            // cardW2 = (1010 - 40 - 14) / 2 = 478, the same width as the grid cards below, so the
            // top cards line up with the columns.
            int cardW2 = (1010 - leftM2 * 2 - gap2) / cols2;
            // Both top cards are 160 tall, and the grid's topY of 199 further down is derived from
            // this height.
            int cardH2 = 160;

            // LEFT CARD: Configure Ethernet
            int leftX = leftM2;
            int leftY = topY2;

            Panel ethernetCard = new Panel();
            ethernetCard.Size = new Size(cardW2, cardH2);
            ethernetCard.Location = new Point(leftX, leftY);
            // BackColor equals the painted fill, so the area outside the rounded path keeps the
            // same dark colour.
            ethernetCard.BackColor = Color.FromArgb(10, 10, 10);
            Gui.EnableDoubleBuffer(ethernetCard);

            ethernetCard.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // Fill and outline each build their own rounded path from the same rectangle and
                // radius 10.
                using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(10, 10, 10)))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, ethernetCard.Width - 1, ethernetCard.Height - 1), 10))
                        g.FillPath(bgBrush, path);
                }
                using (Pen borderPen = new Pen(Color.FromArgb(30, 30, 30), 1f))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, ethernetCard.Width - 1, ethernetCard.Height - 1), 10))
                        g.DrawPath(borderPen, path);
                }

                // A 3-pixel accent bar runs down the left edge from Y 12 to Height - 12, fading
                // from partial alpha to fully transparent. For a 160-pixel card the bar is 136
                // tall.
                using (LinearGradientBrush lBrush = new LinearGradientBrush(
                    new Point(0, 12), new Point(0, ethernetCard.Height - 12),
                    Color.FromArgb(60, 96, 165, 250), Color.FromArgb(0, 96, 165, 250)))
                {
                    using (GraphicsPath lp = Gui.GetRoundedRectPath(new Rectangle(0, 12, 3, ethernetCard.Height - 24), 2))
                        g.FillPath(lBrush, lp);
                }

                // The icon tile is 40 pixels square at (20, 20), and the plug lines below are
                // drawn relative to that corner.
                int iSize = 40;
                int iX = 20, iY = 20;
                using (SolidBrush iconBg = new SolidBrush(Color.FromArgb(30, 30, 30)))
                {
                    using (GraphicsPath iconPath = Gui.GetRoundedRectPath(new Rectangle(iX, iY, iSize, iSize), 8))
                    {
                        g.FillPath(iconBg, iconPath);
                    }
                }
                using (Pen dPen = new Pen(Color.FromArgb(96, 165, 250), 2f))
                {
                    dPen.StartCap = LineCap.Round;
                    dPen.EndCap = LineCap.Round;
                    // Network/Ethernet icon: plug with cable
                    g.DrawRectangle(dPen, iX + 10, iY + 12, 20, 16); // plug body
                    g.DrawLine(dPen, iX + 15, iY + 28, iX + 15, iY + 35); // left prong
                    g.DrawLine(dPen, iX + 25, iY + 28, iX + 25, iY + 35); // right prong
                    g.DrawLine(dPen, iX + 10, iY + 35, iX + 30, iY + 35); // cable base
                }

                using (Font font = new Font("Segoe UI", 12f, FontStyle.Bold))
                {
                    // The title box starts at X 70 and spans Width - 90 = 388 pixels.
                    TextRenderer.DrawText(g, "Configure Ethernet", font, new Rectangle(70, 20, ethernetCard.Width - 90, 24), Color.FromArgb(195, 210, 230), TextFormatFlags.Default);
                }
                
                using (Font smallFont = new Font("Segoe UI", 9f))
                {
                    // The description width is Width - 180 = 298, so wrapped text ends at X 368,
                    // just left of the Apply button at X 372.
                    TextRenderer.DrawText(g, "Optimizes Ethernet adapter settings including buffer sizes, interrupt moderation, and power management for maximum throughput and minimal latency.", smallFont, new Rectangle(70, 48, ethernetCard.Width - 180, 60), Color.FromArgb(110, 110, 110), TextFormatFlags.WordBreak);
                }
            };

            // APPLY BUTTON
            Panel applyBtn = new Panel();
            applyBtn.Size = new Size(90, 36);
            // X = 478 - 106 = 372 and Y = 160 - 52 = 108 place the 90 by 36 button 16 pixels from
            // the card's right and bottom edges.
            applyBtn.Location = new Point(ethernetCard.Width - 106, ethernetCard.Height - 52);
            applyBtn.Cursor = Cursors.Hand;
            Gui.EnableDoubleBuffer(applyBtn);

            // The hover flag only affects the idle paint branch; the loading and done branches
            // ignore it.
            bool applyHover = false;
            applyBtn.MouseEnter += (s, e) => { applyHover = true; applyBtn.Invalidate(); };
            applyBtn.MouseLeave += (s, e) => { applyHover = false; applyBtn.Invalidate(); };

            // isLoading and isDone make a three-state button: idle, loading while the script runs,
            // and done for two seconds afterwards. Both flags gate clicks and select the paint
            // branch, and the worker changes them only through Invoke on the UI thread.
            bool isLoading = false;
            bool isDone = false;
            float spinAngle = 0f;
            // Both timers are created once per view and live as long as it does; spinTimer only
            // advances the angle and repaints.
            Timer spinTimer = new Timer { Interval = 16 };
            // doneTimer ends the done state after 2000 ms and stops itself in its Tick handler.
            Timer doneTimer = new Timer { Interval = 2000 };

            applyBtn.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // The paint branches are checked in order, so loading wins over done, and the
                // hover colour applies only when both flags are false.
                if (isLoading)
                {
                    using (SolidBrush loadBg = new SolidBrush(Color.FromArgb(40, 40, 40)))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, applyBtn.Width - 1, applyBtn.Height - 1), 6))
                            g.FillPath(loadBg, path);
                    }

                    // The integer centre of the 90 by 36 button is (45, 18), and a quarter arc of
                    // radius 8 is drawn from spinAngle.
                    int cx = applyBtn.Width / 2;
                    int cy = applyBtn.Height / 2;
                    int r = 8;
                    using (Pen spinPen = new Pen(Color.FromArgb(96, 165, 250), 2.5f))
                    {
                        spinPen.StartCap = LineCap.Round;
                        spinPen.EndCap = LineCap.Round;
                        g.DrawArc(spinPen, cx - r, cy - r, r * 2, r * 2, spinAngle, 90);
                    }
                }
                else if (isDone)
                {
                    using (SolidBrush doneBg = new SolidBrush(Color.FromArgb(50, 50, 50)))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, applyBtn.Width - 1, applyBtn.Height - 1), 6))
                            g.FillPath(doneBg, path);
                    }

                    using (Pen cPen = new Pen(Color.FromArgb(150, 150, 150), 2f))
                    {
                        cPen.StartCap = LineCap.Round;
                        cPen.EndCap = LineCap.Round;
                        // For the 90 by 36 button the check mark runs from (57, 18) down to (62,
                        // 23) and up to (70, 13).
                        int bx = applyBtn.Width - 28;
                        int by2 = applyBtn.Height / 2;
                        g.DrawLine(cPen, bx - 5, by2, bx, by2 + 5);
                        g.DrawLine(cPen, bx, by2 + 5, bx + 8, by2 - 5);
                    }

                    using (Font font = new Font("Segoe UI", 9f, FontStyle.Bold))
                    {
                        // The Done text is centred within the first 60 pixels so it stays left of
                        // the check mark.
                        TextRenderer.DrawText(g, "Done", font, new Rectangle(0, 0, applyBtn.Width - 30, applyBtn.Height), Color.FromArgb(150, 150, 150), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
                else
                {
                    // Idle colour is brighter while hovered; the same two colours are used by the
                    // DNS Scan and Apply buttons.
                    Color btnBg = applyHover ? Color.FromArgb(70, 140, 220) : Color.FromArgb(50, 120, 200);
                    using (SolidBrush bBg = new SolidBrush(btnBg))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, applyBtn.Width - 1, applyBtn.Height - 1), 6))
                            g.FillPath(bBg, path);
                    }
                    using (Font font = new Font("Segoe UI", 9f, FontStyle.Bold))
                    {
                        TextRenderer.DrawText(g, "Apply", font, new Rectangle(0, 0, applyBtn.Width, applyBtn.Height), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            };

            spinTimer.Tick += (s, e) =>
            {
                // 10 degrees per 16 ms tick gives a full turn every 36 ticks, about 576 ms; the
                // modulo keeps the angle in 0..350.
                spinAngle = (spinAngle + 10) % 360;
                applyBtn.Invalidate();
            };

            doneTimer.Tick += (s, e) =>
            {
                // Clearing isDone returns the button to idle, and Stop keeps the timer from firing
                // again until the next completed apply starts it.
                isDone = false;
                doneTimer.Stop();
                applyBtn.Invalidate();
            };

            applyBtn.Click += (s, e) =>
            {
                // Clicks are ignored while loading and during the two-second done display, so this
                // button cannot start the script twice at once.
                if (isLoading || isDone) return;
                isLoading = true;
                spinTimer.Start();
                applyBtn.Invalidate();

                // Extraction and the script run on a pool thread instead of the UI thread.
                System.Threading.ThreadPool.QueueUserWorkItem((_) =>
                {
                    try
                    {
                        // The Ethernet script runs only when extraction returns a path; a null
                        // path still shows the done state after the sleep.
                        string scriptPath = Gui.ExtractResource("ConfigureEthernet.bat", "");
                        if (scriptPath != null) Gui.RunCmd("\"" + scriptPath + "\"");
                        // The 2-second sleep keeps the spinner up even when the script returns
                        // quickly.
                        System.Threading.Thread.Sleep(2000);
                    }
                    finally
                    {
                        // finally queues the reset whether or not the body completed normally.
                        try
                        {
                            // Invoke marshals the reset onto the UI thread that owns the controls;
                            // the surrounding try absorbs the case where the card's handle no
                            // longer exists.
                            ethernetCard.Invoke(new MethodInvoker(() =>
                            {
                                isLoading = false;
                                isDone = true;
                                spinTimer.Stop();
                                doneTimer.Start();
                                applyBtn.Invalidate();
                            }));
                        }
                        catch { }
                    }
                });
            };

            ethernetCard.Controls.Add(applyBtn);
            innerContent.Controls.Add(ethernetCard);

            // RIGHT CARD: DNS Benchmark
            int rightX = leftM2 + cardW2 + gap2;
            // The DNS card sits at rightX = 20 + 478 + 14 = 512, the second column's X, on the
            // same row as the Ethernet card.
            Panel dnsCard = new Panel();
            dnsCard.Size = new Size(cardW2, cardH2);
            dnsCard.Location = new Point(rightX, leftY);
            dnsCard.BackColor = Color.FromArgb(10, 10, 10);
            Gui.EnableDoubleBuffer(dnsCard);

            // State shared by the DNS card's paint handler, both buttons and the scan worker.
            // dnsScanning blocks rescans and dnsScanComplete gates Apply. The two ping fields hold
            // the last measured averages, and scanResultText is the line painted at the card's
            // bottom.
            bool dnsScanning = false;
            bool dnsScanComplete = false;
            int cloudflarePing = 0;
            int googlePing = 0;
            // The provider chosen by a previous scan is read back from saved state, true meaning
            // Cloudflare. A completed scan overwrites it before Apply can run.
            string fasterDns = (Gui.LoadTweakState("DNSProvider")) ? "cloudflare" : "google";
            string scanResultText = "";
            // Created once per view like the Ethernet timers; its ticks repaint only the Scan
            // button.
            Timer dnsSpinTimer = new Timer { Interval = 16 };
            float dnsSpinAngle = 0f;

            // Paints like the Ethernet card, plus the scan result line when there is one.
            dnsCard.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(10, 10, 10)))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, dnsCard.Width - 1, dnsCard.Height - 1), 10))
                        g.FillPath(bgBrush, path);
                }
                using (Pen borderPen = new Pen(Color.FromArgb(30, 30, 30), 1f))
                {
                    using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, dnsCard.Width - 1, dnsCard.Height - 1), 10))
                        g.DrawPath(borderPen, path);
                }

                using (LinearGradientBrush lBrush = new LinearGradientBrush(
                    new Point(0, 12), new Point(0, dnsCard.Height - 12),
                    Color.FromArgb(60, 96, 165, 250), Color.FromArgb(0, 96, 165, 250)))
                {
                    using (GraphicsPath lp = Gui.GetRoundedRectPath(new Rectangle(0, 12, 3, dnsCard.Height - 24), 2))
                        g.FillPath(lBrush, lp);
                }

                int iSize = 40;
                int iX = 20, iY = 20;
                using (SolidBrush iconBg = new SolidBrush(Color.FromArgb(30, 30, 30)))
                {
                    using (GraphicsPath iconPath = Gui.GetRoundedRectPath(new Rectangle(iX, iY, iSize, iSize), 8))
                    {
                        g.FillPath(iconBg, iconPath);
                    }
                }
                using (Pen dPen = new Pen(Color.FromArgb(96, 165, 250), 2f))
                {
                    // A circle of diameter 24 centred at (40, 40), with a 12-pixel cross through
                    // its centre.
                    g.DrawEllipse(dPen, iX + 8, iY + 8, 24, 24);
                    g.DrawLine(dPen, iX + 20, iY + 14, iX + 20, iY + 26);
                    g.DrawLine(dPen, iX + 14, iY + 20, iX + 26, iY + 20);
                }

                using (Font font = new Font("Segoe UI", 12f, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, "DNS Benchmark", font, new Rectangle(70, 20, dnsCard.Width - 90, 24), Color.FromArgb(195, 210, 230), TextFormatFlags.Default);
                }
                
                using (Font smallFont = new Font("Segoe UI", 9f))
                {
                    TextRenderer.DrawText(g, "Benchmarks Cloudflare and Google DNS servers, then automatically applies the fastest one for lower latency browsing.", smallFont, new Rectangle(70, 48, dnsCard.Width - 180, 55), Color.FromArgb(110, 110, 110), TextFormatFlags.WordBreak);
                }

                // The result line is painted only after a scan has set the text, and it is cleared
                // when a new scan starts.
                if (!string.IsNullOrEmpty(scanResultText))
                {
                    using (Font resultFont = new Font("Segoe UI", 9f, FontStyle.Bold))
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Far;
                        // The rectangle starts 50 pixels above the bottom (Y 110) and is 40 tall;
                        // LineAlignment.Far bottom-aligns the text so it ends near Y 150. The text
                        // is drawn twice in the same rectangle, translucent first and then opaque.
                        RectangleF rectF = new RectangleF(20, dnsCard.Height - 50, dnsCard.Width - 40, 40);
                        using (SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(80, 255, 165, 0)))
                        {
                            g.DrawString(scanResultText, resultFont, shadowBrush, rectF, sf);
                        }
                        using (SolidBrush textBrush = new SolidBrush(Color.FromArgb(255, 165, 0)))
                        {
                            g.DrawString(scanResultText, resultFont, textBrush, rectF, sf);
                        }
                    }
                }
            };

            // SCAN BUTTON
            Panel scanBtn = new Panel();
            scanBtn.Size = new Size(90, 36);
            // X = 478 - 210 = 268 puts Scan 14 pixels left of the DNS Apply button at X 372 (268 +
            // 90 = 358); both buttons share Y 108.
            scanBtn.Location = new Point(dnsCard.Width - 210, dnsCard.Height - 52);
            scanBtn.Cursor = Cursors.Hand;
            Gui.EnableDoubleBuffer(scanBtn);

            bool scanHover = false;
            scanBtn.MouseEnter += (s, e) => { scanHover = true; scanBtn.Invalidate(); };
            scanBtn.MouseLeave += (s, e) => { scanHover = false; scanBtn.Invalidate(); };

            scanBtn.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // Scan has only two paint states, spinner or idle; unlike the Apply buttons it has
                // no done state.
                if (dnsScanning)
                {
                    using (SolidBrush loadBg = new SolidBrush(Color.FromArgb(40, 40, 40)))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, scanBtn.Width - 1, scanBtn.Height - 1), 6))
                            g.FillPath(loadBg, path);
                    }

                    int cx = scanBtn.Width / 2;
                    int cy = scanBtn.Height / 2;
                    int r = 8;
                    using (Pen spinPen = new Pen(Color.FromArgb(96, 165, 250), 2.5f))
                    {
                        spinPen.StartCap = LineCap.Round;
                        spinPen.EndCap = LineCap.Round;
                        g.DrawArc(spinPen, cx - r, cy - r, r * 2, r * 2, dnsSpinAngle, 90);
                    }
                }
                else
                {
                    Color btnBg = scanHover ? Color.FromArgb(70, 140, 220) : Color.FromArgb(50, 120, 200);
                    using (SolidBrush bBg = new SolidBrush(btnBg))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, scanBtn.Width - 1, scanBtn.Height - 1), 6))
                            g.FillPath(bBg, path);
                    }
                    using (Font font = new Font("Segoe UI", 9f, FontStyle.Bold))
                    {
                        TextRenderer.DrawText(g, "Scan", font, new Rectangle(0, 0, scanBtn.Width, scanBtn.Height), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            };

            // APPLY BUTTON FOR DNS
            float dnsApplySpinAngle = 0f;
            // An independent copy of the Ethernet button's loading and done state machine, used by
            // the DNS Apply button.
            bool dnsApplyIsLoading = false;
            bool dnsApplyIsDone = false;
            Timer dnsApplySpinTimer = new Timer { Interval = 16 };
            Timer dnsApplyDoneTimer = new Timer { Interval = 2000 };

            Panel dnsApplyBtn = new Panel();
            dnsApplyBtn.Size = new Size(90, 36);
            dnsApplyBtn.Location = new Point(dnsCard.Width - 106, dnsCard.Height - 52);
            dnsApplyBtn.Cursor = Cursors.Default;
            // The button starts disabled with the default cursor, and only a scan that finishes
            // successfully enables it and switches to the hand. A disabled control gets no clicks.
            dnsApplyBtn.Enabled = false;
            Gui.EnableDoubleBuffer(dnsApplyBtn);

            bool dnsApplyHover = false;
            dnsApplyBtn.MouseEnter += (s, e) => { dnsApplyHover = true; dnsApplyBtn.Invalidate(); };
            dnsApplyBtn.MouseLeave += (s, e) => { dnsApplyHover = false; dnsApplyBtn.Invalidate(); };

            // Same three paint branches and geometry as the Ethernet Apply button.
            dnsApplyBtn.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                if (dnsApplyIsLoading)
                {
                    using (SolidBrush loadBg = new SolidBrush(Color.FromArgb(40, 40, 40)))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, dnsApplyBtn.Width - 1, dnsApplyBtn.Height - 1), 6))
                            g.FillPath(loadBg, path);
                    }

                    int cx = dnsApplyBtn.Width / 2;
                    int cy = dnsApplyBtn.Height / 2;
                    int r = 8;
                    using (Pen spinPen = new Pen(Color.FromArgb(96, 165, 250), 2.5f))
                    {
                        spinPen.StartCap = LineCap.Round;
                        spinPen.EndCap = LineCap.Round;
                        g.DrawArc(spinPen, cx - r, cy - r, r * 2, r * 2, dnsApplySpinAngle, 90);
                    }
                }
                else if (dnsApplyIsDone)
                {
                    using (SolidBrush doneBg = new SolidBrush(Color.FromArgb(50, 50, 50)))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, dnsApplyBtn.Width - 1, dnsApplyBtn.Height - 1), 6))
                            g.FillPath(doneBg, path);
                    }

                    using (Pen cPen = new Pen(Color.FromArgb(150, 150, 150), 2f))
                    {
                        cPen.StartCap = LineCap.Round;
                        cPen.EndCap = LineCap.Round;
                        int bx = dnsApplyBtn.Width - 28;
                        int by2 = dnsApplyBtn.Height / 2;
                        g.DrawLine(cPen, bx - 5, by2, bx, by2 + 5);
                        g.DrawLine(cPen, bx, by2 + 5, bx + 8, by2 - 5);
                    }

                    using (Font font = new Font("Segoe UI", 9f, FontStyle.Bold))
                    {
                        TextRenderer.DrawText(g, "Done", font, new Rectangle(0, 0, dnsApplyBtn.Width - 30, dnsApplyBtn.Height), Color.FromArgb(150, 150, 150), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
                else
                {
                    Color btnBg = dnsApplyHover ? Color.FromArgb(70, 140, 220) : Color.FromArgb(50, 120, 200);
                    using (SolidBrush bBg = new SolidBrush(btnBg))
                    {
                        using (GraphicsPath path = Gui.GetRoundedRectPath(new Rectangle(0, 0, dnsApplyBtn.Width - 1, dnsApplyBtn.Height - 1), 6))
                            g.FillPath(bBg, path);
                    }
                    using (Font font = new Font("Segoe UI", 9f, FontStyle.Bold))
                    {
                        TextRenderer.DrawText(g, "Apply", font, new Rectangle(0, 0, dnsApplyBtn.Width, dnsApplyBtn.Height), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            };

            dnsApplyBtn.Click += (s, e) =>
            {
                // Besides the loading and done guards, Apply requires dnsScanComplete. A rescan
                // clears that flag, so clicks during a rescan are ignored even though the button
                // stays enabled.
                if (dnsApplyIsLoading || dnsApplyIsDone || !dnsScanComplete) return;
                dnsApplyIsLoading = true;
                dnsApplySpinTimer.Start();
                dnsApplyBtn.Invalidate();

                // The network commands and the pause run on a pool thread; the reset comes back
                // through Invoke in finally.
                System.Threading.ThreadPool.QueueUserWorkItem((_) =>
                {
                    try
                    {
                        // fasterDns holds the last scan's winner. Each branch sets a static
                        // primary and adds a secondary resolver on the adapter named Ethernet, in
                        // one RunCmd call.
                        if (fasterDns == "cloudflare")
                        {
                            Gui.RunCmd(@"netsh interface ip set dns name=""Ethernet"" static 1.1.1.1 primary && netsh interface ip add dns name=""Ethernet"" 1.0.0.1 index=2");
                        }
                        else
                        {
                            Gui.RunCmd(@"netsh interface ip set dns name=""Ethernet"" static 8.8.8.8 primary && netsh interface ip add dns name=""Ethernet"" 8.8.4.4 index=2");
                        }
                        // Saved after RunCmd returns; the command's own result is not consulted.
                        Gui.SaveTweakState("DNSOptimize", true);
                        // As with the Ethernet button, the 2-second sleep keeps the spinner
                        // visible after a fast command.
                        System.Threading.Thread.Sleep(2000);
                    }
                    finally
                    {
                        try
                        {
                            // The reset is marshalled to the UI thread, and the done state then
                            // lasts until dnsApplyDoneTimer fires after 2000 ms.
                            dnsCard.Invoke(new MethodInvoker(() =>
                            {
                                dnsApplyIsLoading = false;
                                dnsApplyIsDone = true;
                                dnsApplySpinTimer.Stop();
                                dnsApplyDoneTimer.Start();
                                dnsApplyBtn.Invalidate();
                            }));
                        }
                        catch { }
                    }
                });
            };

            // Same 10-degree step as the other spinners; it repaints only the Apply button.
            dnsApplySpinTimer.Tick += (s, e) =>
            {
                dnsApplySpinAngle = (dnsApplySpinAngle + 10) % 360;
                dnsApplyBtn.Invalidate();
            };

            dnsApplyDoneTimer.Tick += (s, e) =>
            {
                // Ends the two-second done display and stops the timer until the next apply
                // completes.
                dnsApplyIsDone = false;
                dnsApplyDoneTimer.Stop();
                dnsApplyBtn.Invalidate();
            };

            scanBtn.Click += (s, e) =>
            {
                // Rescans are blocked while a scan runs. A new scan clears the completion flag and
                // the old result text, then repaints both the button and the card.
                if (dnsScanning) return;
                dnsScanning = true;
                dnsScanComplete = false;
                scanResultText = "";
                dnsSpinTimer.Start();
                scanBtn.Invalidate();
                dnsCard.Invalidate();

                // Both pings run on one pool thread, one after the other, so a scan takes roughly
                // as long as the two ping commands combined.
                System.Threading.ThreadPool.QueueUserWorkItem((_) =>
                {
                    try
                    {
                        // A ping whose output cannot be parsed returns 9999, so it loses to any
                        // measured value.
                        cloudflarePing = RunPing("1.1.1.1");
                        googlePing = RunPing("8.8.8.8");

                        // Ties go to Cloudflare because of the <= test. If both pings fail, both
                        // are 9999 and the result reads Cloudflare: 9999ms.
                        fasterDns = (cloudflarePing <= googlePing) ? "cloudflare" : "google";
                        // Example: with 14 ms for Cloudflare and 22 ms for Google, the result shows
                        // "Cloudflare: 14ms" and true is saved.
                        int bestPing = Math.Min(cloudflarePing, googlePing);
                        string name = (fasterDns == "cloudflare") ? "Cloudflare" : "Google";
                        scanResultText = string.Format("{0}: {1}ms", name, bestPing);
                        // Stored as a bool, true for Cloudflare and false for Google, which is how
                        // fasterDns is restored when the view is built.
                        Gui.SaveTweakState("DNSProvider", fasterDns == "cloudflare");

                        // Set on the pool thread before Apply is enabled, so any click that
                        // reaches Apply already sees it true.
                        dnsScanComplete = true;
                        // Apply is unlocked on the UI thread, before the reset below.
                        dnsCard.Invoke(new MethodInvoker(() =>
                        {
                            dnsApplyBtn.Enabled = true;
                            dnsApplyBtn.Cursor = Cursors.Hand;
                        }));
                    }
                    catch
                    {
                        // If the pings or the save throw before the completion flag is set, the
                        // flag stays false from the start of this scan, Apply stays gated, and the
                        // card shows a fixed failure text.
                        scanResultText = "Scan failed";
                    }
                    finally
                    {
                        try
                        {
                            // The reset always runs via finally: it clears scanning, stops the
                            // spinner and repaints both the button and the card so the new result
                            // text appears.
                            dnsCard.Invoke(new MethodInvoker(() =>
                            {
                                dnsScanning = false;
                                dnsSpinTimer.Stop();
                                scanBtn.Invalidate();
                                dnsCard.Invalidate();
                            }));
                        }
                        catch { }
                    }
                });
            };

            // Advances the scan spinner by 10 degrees per tick and repaints only the Scan button.
            dnsSpinTimer.Tick += (s, e) =>
            {
                dnsSpinAngle = (dnsSpinAngle + 10) % 360;
                scanBtn.Invalidate();
            };

            // Both DNS buttons are children of the card, so their coordinates are relative to it.
            dnsCard.Controls.Add(scanBtn);
            dnsCard.Controls.Add(dnsApplyBtn);
            innerContent.Controls.Add(dnsCard);

            // BOTTOM TWEAK CARDS
            List<TweakDef> tweaks = new List<TweakDef>()
            {
                new TweakDef()
                {
                    // Four entries, all SAFE, using the same on/off script selection as the other
                    // tabs.
                    Title = "Configure RSS",
                    Description = "Configures Receive Side Scaling for better network packet distribution across CPU cores.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "ConfigureRSS.bat" : "RevertConfigureRSS.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Tracking",
                    Description = "Disables network tracking and diagnostic data collection to reduce overhead.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableTracking.bat" : "RevertDisableTracking.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Adapter Priority",
                    Description = "Sets network adapter priority for better traffic management and reduced latency.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "AdapterPriority.bat" : "RevertAdapterPriority.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "NetBIOS",
                    Description = "Disables NetBIOS over TCP/IP to reduce network overhead and improve security.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableNetBIOS.bat" : "RevertDisableNetBIOS.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
            };

            // topY 199 = 25 + 160 + 14: the top cards end at Y 185 and the grid starts one gap
            // below. The four entries fill two rows, at Y 199 and 343, and reuse cols2 for the
            // column count.
            int leftM = 20, topY = 199, gap = 14, rowGap = 14;
            int cardW = (1010 - leftM * 2 - gap) / cols2;

            // Same placement loop as elsewhere, driven by cols2 from the top-row layout.
            for (int i = 0; i < tweaks.Count; i++)
            {
                int col = i % cols2;
                int row = i / cols2;
                Panel card = gui.CreateTweakCard(tweaks[i], cardW);
                card.Location = new Point(leftM + col * (cardW + gap), topY + row * (130 + rowGap));
                innerContent.Controls.Add(card);
            }

            container.ResumeLayout(true);
        }

        /// <summary>
        /// Runs four echo requests to address through cmd, captures the text output and returns the
        /// reported average in milliseconds. It returns 9999 when no average line is found or
        /// anything throws. For example, output containing Average = 14ms yields 14.
        /// </summary>
        private static int RunPing(string address)
        {
            try
            {
                // No window is created and output is redirected, which requires shell execution to
                // be off.
                ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", "/c ping -n 4 " + address);
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                string output;
                using (Process p = Process.Start(psi))
                {
                    // Output is read to the end before waiting, so the child cannot stall on a
                    // full redirected pipe while this thread waits for it to exit.
                    output = p.StandardOutput.ReadToEnd();
                    // ReadToEnd returns only once the output stream closes, and this wait is
                    // capped at 10 seconds after that.
                    p.WaitForExit(10000);
                }

                // The pattern matches only the English summary wording, so output in other
                // languages also yields 9999.
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(output, @"Average = (\d+)ms");
                if (match.Success)
                {
                    return int.Parse(match.Groups[1].Value);
                }
                // 9999 is returned for an unmatched output, such as when every echo times out, so
                // the caller's comparison favours the other provider.
                return 9999;
            }
            catch
            {
                return 9999;
            }
        }

        #endregion

        #region Peripherals View

        /// <summary>
        /// Builds a tab with a single tweak card at (20, 25). The same grid code is used, so any
        /// added entries flow into column 1 and then into later rows.
        /// </summary>
        public static void BuildPeripheralsView(Gui gui, Panel container)
        {
            if (container.Controls.Count > 0) return;
            container.BackColor = Gui.BgMain;
            container.SuspendLayout();

            Panel innerContent = new Panel();
            innerContent.BackColor = Gui.BgMain;
            container.Controls.Add(innerContent);
            Gui.AttachCustomScroll(container, innerContent);

            // A single SAFE entry with the usual script pair.
            List<TweakDef> tweaks = new List<TweakDef>()
            {
                new TweakDef()
                {
                    Title = "DataQueueSize",
                    Description = "Reduces the mouse and keyboard input buffer queue size for lower input lag and more responsive peripherals.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DataQueueSize.bat" : "RevertDataQueueSize.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
            };

            // With one entry only i = 0 is placed: column 0, row 0, at (20, 25).
            int cols = 2;
            int leftM = 20, topY = 25, gap = 14, rowGap = 14;
            int cardW = (1010 - leftM * 2 - gap) / cols;

            for (int i = 0; i < tweaks.Count; i++)
            {
                int col = i % cols;
                int row = i / cols;
                Panel card = gui.CreateTweakCard(tweaks[i], cardW);
                card.Location = new Point(leftM + col * (cardW + gap), topY + row * (130 + rowGap));
                innerContent.Controls.Add(card);
            }

            container.ResumeLayout(true);
        }

        #endregion

        #region Telemetry View

        /// <summary>
        /// Builds a tab with two tweak cards side by side in one row at Y 25, at X 20 and 512.
        /// </summary>
        public static void BuildTelemetryView(Gui gui, Panel container)
        {
            if (container.Controls.Count > 0) return;
            container.BackColor = Gui.BgMain;
            container.SuspendLayout();

            Panel innerContent = new Panel();
            innerContent.BackColor = Gui.BgMain;
            container.Controls.Add(innerContent);
            Gui.AttachCustomScroll(container, innerContent);

            // Two SAFE entries with the usual on/off script selection.
            List<TweakDef> tweaks = new List<TweakDef>()
            {
                new TweakDef()
                {
                    Title = "Disable Telemetry Logging",
                    Description = "Disables Windows diagnostic data collection, typing insights and telemetry services.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableTelemetryLogging.bat" : "RevertDisableTelemetryLogging.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
                new TweakDef()
                {
                    Title = "Disable Energy Logging",
                    Description = "Disables Windows energy estimation and tagged energy telemetry to reduce background activity.",
                    Badges = new[] { "SAFE" },
                    Apply = (on) =>
                    {
                        string scriptName = on ? "DisableEnergyLogging.bat" : "RevertDisableEnergyLogging.bat";
                        string externalScript = Gui.ExtractResource(scriptName, "");
                        if (externalScript != null) Gui.RunCmd("\"" + externalScript + "\"");
                    }
                },
            };

            // Two entries give i = 0 and 1, both in row 0, at X 20 and 20 + 478 + 14 = 512.
            int cols = 2;
            int leftM = 20, topY = 25, gap = 14, rowGap = 14;
            int cardW = (1010 - leftM * 2 - gap) / cols;

            for (int i = 0; i < tweaks.Count; i++)
            {
                int col = i % cols;
                int row = i / cols;
                Panel card = gui.CreateTweakCard(tweaks[i], cardW);
                card.Location = new Point(leftM + col * (cardW + gap), topY + row * (130 + rowGap));
                innerContent.Controls.Add(card);
            }

            container.ResumeLayout(true);
        }

        #endregion
    }
}
