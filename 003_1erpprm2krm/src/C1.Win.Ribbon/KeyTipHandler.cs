using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The key tips of a ribbon: Alt (released alone, or held for <see cref="C1Ribbon.AltKeyPressDelay"/>) or F10
    /// shows a key tip beside each item of the current level (tabs, QAT, then the groups' items of a tab, then a
    /// drop-down's items); typing a key tip runs its item or opens the next level; Escape goes back one level;
    /// a click or another key hides them.
    /// </summary>
    internal sealed class KeyTipHandler : IKeyInputHandler, IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_CHAR = 0x102;
        private const int WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105, WM_SYSCHAR = 0x106;
        private const int WM_LBUTTONDOWN = 0x201, WM_RBUTTONDOWN = 0x204, WM_NCLBUTTONDOWN = 0xA1;

        private readonly C1Ribbon _ribbon;
        private readonly Stack<IPopupManager> _levels = new Stack<IPopupManager>();
        private readonly List<KeyTipWindow> _tips = new List<KeyTipWindow>();
        private readonly Timer _altTimer = new Timer();
        private string _typed = string.Empty;
        private bool _altDown;
        private bool _otherKey;
        private bool _locked;
        private bool _disposed;

        internal KeyTipHandler(C1Ribbon ribbon)
        {
            _ribbon = ribbon;
            Host = ribbon;
            _altTimer.Interval = 800;
            _altTimer.Tick += OnAltTimerTick;
            Application.AddMessageFilter(this);
        }

        /// <summary>Gets whether the key tips are shown.</summary>
        public bool IsActive => _levels.Count > 0;

        /// <summary>Gets or sets the ribbon whose items get the key tips.</summary>
        public IRibbonKeyboardHost Host { get; set; }

        /// <summary>Gets whether the key tips stay (a key sequence is being typed).</summary>
        public bool IsLocked => _locked;

        /// <summary>Gets whether Alt belongs to the form's own menu bar rather than to the ribbon.</summary>
        public bool IsShellTab => _ribbon.FindForm() is Form f && f.MainMenuStrip != null && f.MainMenuStrip.Visible;

        /// <summary>Sets the time Alt must be held before the key tips show (the ribbon's AltKeyPressDelay).</summary>
        public void HandleKeyDown(int altKeyPressDelay)
        {
            _altTimer.Interval = Math.Max(1, altKeyPressDelay);
        }

        #region levels

        /// <summary>Shows the key tips of the ribbon's top level.</summary>
        public void ShowKeyTips()
        {
            HideWindows();
            _levels.Clear();
            if (Host == null || !Host.SupportsKeyTips || !_ribbon.Visible)
                return;
            _levels.Push(Host);
            ShowLevel();
        }

        /// <summary>Hides the key tips and leaves the key tip mode.</summary>
        public void HideKeyTips()
        {
            HideWindows();
            _levels.Clear();
            _typed = string.Empty;
            _locked = false;
        }

        public bool ToggleKeyTipMode()
        {
            if (IsActive)
                HideKeyTips();
            else
                ShowKeyTips();
            return true;
        }

        public bool TryStartKeySequence()
        {
            if (IsActive || Host == null || !Host.SupportsKeyTips)
                return false;
            ShowKeyTips();
            return IsActive;
        }

        /// <summary>Escape: closes the current level's drop-down and shows the level before, or leaves the mode.</summary>
        public void CancelKeySequence()
        {
            if (_levels.Count > 1)
            {
                _levels.Pop().ClosePopups();
                ShowLevel();
            }
            else
                HideKeyTips();
        }

        public void BeginKeySequence()
        {
            _typed = string.Empty;
            _locked = true;
        }

        public void EndKeySequence()
        {
            _typed = string.Empty;
            _locked = false;
        }

        // Lists the locators of the current level and shows a key tip beside each.
        private void ShowLevel()
        {
            HideWindows();
            _typed = string.Empty;
            if (!IsActive)
                return;
            List<IPopupLocator> locators = new List<IPopupLocator>();
            _levels.Peek().RegisterPopups(locators);
            Control focused = FocusedControl();
            RibbonStyle style = Host.RibbonStyle;
            Color back = style != null ? style.ColorSet[StyleColor.KeyTipBackground] : SystemColors.Info;
            Color fore = style != null ? style.ColorSet[StyleColor.KeyTipText] : SystemColors.InfoText;
            foreach (IPopupLocator locator in locators)
            {
                string key = locator.GetDisplayName();
                Element element = locator as Element;
                Control host = element?.HostControl;
                if (string.IsNullOrEmpty(key) || host == null || !host.Visible || !element.IsVisible)
                    continue;
                KeyTipWindow tip = new KeyTipWindow(locator, key.ToUpperInvariant(), _ribbon.Font, back, fore);
                tip.Location = locator.ComputePopupLocation(tip.Size, host.RectangleToScreen(element.Bounds));
                _tips.Add(tip);
                tip.Show();
            }
            if (focused != null && !focused.ContainsFocus)
                focused.Focus(); // (Mono gives the keyboard to a window as it shows, whatever ShowWithoutActivation says)
        }

        // The control with the keyboard focus, where one of the open forms has it.
        private static Control FocusedControl()
        {
            foreach (Form f in Application.OpenForms)
                if (f.ContainsFocus)
                {
                    Control c = f;
                    while (c is ContainerControl cc && cc.ActiveControl != null)
                        c = cc.ActiveControl;
                    return c;
                }
            return null;
        }

        private void HideWindows()
        {
            foreach (KeyTipWindow tip in _tips)
                tip.Dispose();
            _tips.Clear();
        }

        #endregion

        #region typing

        /// <summary>A character typed while the key tips show: it selects among them; returns whether it was used.</summary>
        public bool IsKeyTipChar(char keyChar)
        {
            if (!IsActive || char.IsControl(keyChar))
                return false;
            SendKeyChar(keyChar);
            return true;
        }

        /// <summary>Adds a typed character: the key tips that do not start so are hidden; a full match runs.</summary>
        public void SendKeyChar(char keyChar)
        {
            string typed = _typed + char.ToUpperInvariant(keyChar);
            bool any = false;
            foreach (KeyTipWindow tip in _tips)
                if (tip.Key.StartsWith(typed, StringComparison.Ordinal))
                    any = true;
            if (!any)
                return;
            _typed = typed;
            foreach (KeyTipWindow tip in _tips)
                tip.Visible = tip.Key.StartsWith(_typed, StringComparison.Ordinal);
            if (_tips.Exists(t => t.Key == _typed))
                CommitKeySequence();
        }

        /// <summary>Runs the item whose key tip was typed; goes on with its drop-down's items if it opened one.</summary>
        public void CommitKeySequence()
        {
            KeyTipWindow match = _tips.Find(t => t.Key == _typed);
            if (match == null)
                return;
            HideWindows();
            IPopupManager next = match.Locator.GetOwner();
            if (next != null && IsActive)
            {
                _levels.Push(next);
                // the drop-down lays out as it shows: list its items after that
                _ribbon.BeginInvoke(new MethodInvoker(ShowLevel));
            }
            else
                HideKeyTips();
        }

        /// <summary>Forgets the characters typed so far and shows all the key tips of the level again.</summary>
        public void ClearKeyTipFocus()
        {
            _typed = string.Empty;
            foreach (KeyTipWindow tip in _tips)
                tip.Visible = true;
        }

        /// <summary>The user turned to the mouse or to another command: the key tips go.</summary>
        public void MoveKeyTipFocus() => HideKeyTips();

        public void PropagateMouseMovement() => HideKeyTips();

        /// <summary>A drop-down scrolled: its key tips are placed again.</summary>
        public void DelayedMouseHover(bool refresh, bool reset)
        {
            if (IsActive && refresh)
                ShowLevel();
            if (reset)
                _typed = string.Empty;
        }

        /// <summary>Sets whether the key tips stay (<paramref name="locked"/>) and whether Alt is down.</summary>
        public void SetKeyTipFlags(bool locked, bool altDown)
        {
            _locked = locked;
            _altDown = altDown;
        }

        public void ResetKeyState()
        {
            HideKeyTips();
            _altDown = false;
            _otherKey = false;
            _altTimer.Stop();
        }

        /// <summary>The window lost the activation: the key tips go and no item stays hot.</summary>
        public void ResetHotState()
        {
            ResetKeyState();
            RibbonLayoutPanel root = _ribbon.Root;
            if (root != null)
                root.IsHot = false;
        }

        #endregion

        #region Alt, F10 and the keys while the key tips show

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg < WM_KEYDOWN || m.Msg > WM_SYSCHAR)
            {
                if (IsActive && (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_NCLBUTTONDOWN))
                    HideKeyTips();
                return false;
            }
            if (_ribbon.IsDisposed || !_ribbon.Visible || Host == null || !Host.SupportsKeyTips || !IsOurWindow(m.HWnd))
                return false;
            Keys key = (Keys)(int)(long)m.WParam & Keys.KeyCode;
            switch (m.Msg)
            {
                case WM_SYSKEYDOWN:
                case WM_KEYDOWN:
                    if (key == Keys.Menu)
                    {
                        if (!_altDown)
                        {
                            _altDown = true;
                            _otherKey = false;
                            if (!IsActive && (Host.CaptureAltKeyInTerminalSession || !SystemInformation.TerminalServerSession))
                                _altTimer.Start();
                        }
                        return false;
                    }
                    _otherKey = true;
                    _altTimer.Stop();
                    // the shortcut keys of the ribbon's buttons (C1Ribbon.ProcessShortcut, which nothing else calls)
                    if (!IsActive && _ribbon.ProcessShortcut(ref m, key | Control.ModifierKeys))
                        return true;
                    // and those of the items of the form's status bar (C1StatusBar.TryProcessShortcut)
                    if (!IsActive && _ribbon.FindForm() is Form form) // (none while the ribbon is on no form)
                        foreach (Control sc in form.Controls)
                            if (sc is C1StatusBar bar && bar.TryProcessShortcut(ref m, key | Control.ModifierKeys))
                                return true;
                    if (key == Keys.F10 && m.Msg == WM_SYSKEYDOWN && Host.CaptureF10Key && !IsShellTab)
                        return ToggleKeyTipMode();
                    if (IsActive && key == Keys.Escape)
                    {
                        CancelKeySequence();
                        return true;
                    }
                    if (IsActive && (key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || key == Keys.Tab))
                        HideKeyTips();
                    return false;
                case WM_SYSKEYUP:
                case WM_KEYUP:
                    if (key != Keys.Menu)
                        return false;
                    _altTimer.Stop();
                    bool alone = _altDown && !_otherKey;
                    _altDown = false;
                    if (!alone || IsShellTab)
                        return false;
                    if (_tipsShownByTimer)
                    {
                        _tipsShownByTimer = false;
                        return true;
                    }
                    return ToggleKeyTipMode();
                default:
                    char c = (char)(int)(long)m.WParam;
                    return IsActive && IsKeyTipChar(c);
            }
        }

        private bool _tipsShownByTimer;

        // Alt held down: the key tips show without waiting for its release.
        private void OnAltTimerTick(object sender, EventArgs e)
        {
            _altTimer.Stop();
            if (_altDown && !_otherKey && !IsActive)
            {
                ShowKeyTips();
                _tipsShownByTimer = IsActive;
            }
        }

        // A message for the ribbon's form, one of its controls, or one of the ribbon's drop-downs.
        private bool IsOurWindow(IntPtr hwnd)
        {
            Control c = Control.FromChildHandle(hwnd);
            if (c == null)
                return false;
            Form form = c.FindForm();
            if (form is DropDownForm dropDown && dropDown.OwnerDropDown.RibbonControl == _ribbon || form is KeyTipWindow tip && _tips.Contains(tip))
                return true; // (under Mono a key tip window takes the keyboard as it shows)
            return form != null && form == _ribbon.FindForm() && form.ContainsFocus;
        }

        #endregion

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Application.RemoveMessageFilter(this);
            HideKeyTips();
            _altTimer.Dispose();
        }

        /// <summary>
        /// The small window of one key tip: its letters on the theme's key tip colours, shown without taking
        /// the activation.
        /// </summary>
        private sealed class KeyTipWindow : Form
        {
            internal KeyTipWindow(IPopupLocator locator, string key, Font font, Color back, Color fore)
            {
                Locator = locator;
                Key = key;
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                TopMost = true;
                Font = font;
                BackColor = back;
                ForeColor = fore;
                Size text = TextRenderer.MeasureText(key, font);
                Size = new Size(text.Width + 6, text.Height + 2);
            }

            internal IPopupLocator Locator { get; }

            internal string Key { get; }

            protected override bool ShowWithoutActivation => true;

            protected override void OnPaint(PaintEventArgs e)
            {
                Rectangle r = ClientRectangle;
                TextRenderer.DrawText(e.Graphics, Key, Font, r, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
                using (Pen pen = new Pen(ForeColor))
                    e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }
    }
}
