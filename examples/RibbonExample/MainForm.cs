using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;

namespace RibbonExample
{
    // A ribbon form: a Home tab with a Clipboard group (Paste, Copy) and a Font group (Bold toggle), a text area,
    // and a status bar with a message on the left and the line count on the right. Alt shows the key tips
    // (H for the tab, then V, C or B), and each button has a tooltip.
    class MainForm : C1RibbonForm
    {
        private readonly TextBox _text;
        private readonly RibbonLabel _message;
        private readonly RibbonLabel _lines;

        public MainForm()
        {
            Text = "C1.Win.Ribbon example";
            ClientSize = new Size(640, 400);

            var ribbon = new C1Ribbon();
            RibbonTab home = ribbon.Tabs.Add("Home");
            home.KeyTip = "H";
            RibbonGroup clipboard = home.Groups.Add("Clipboard");
            var paste = new RibbonButton { Text = "Paste", KeyTip = "V", ToolTip = "Paste the clipboard's text" };
            var copy = new RibbonButton { Text = "Copy", KeyTip = "C", ToolTip = "Copy the selected text" };
            clipboard.Items.Add(paste);
            clipboard.Items.Add(copy);
            RibbonGroup font = home.Groups.Add("Font");
            var bold = new RibbonToggleButton { Text = "Bold", KeyTip = "B", ToolTip = "Show the text in bold" };
            font.Items.Add(bold);
            ChartForm.AddButtons(home);

            var statusBar = new C1StatusBar();
            _message = new RibbonLabel { Text = "Ready" };
            _lines = new RibbonLabel();
            statusBar.LeftPaneItems.Add(_message);
            statusBar.RightPaneItems.Add(_lines);

            _text = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            _text.TextChanged += (s, e) => _lines.Text = _text.Lines.Length + " line(s)";

            paste.Click += (s, e) =>
            {
                _text.Paste();
                _message.Text = "Pasted";
            };
            copy.Click += (s, e) =>
            {
                _text.Copy();
                _message.Text = "Copied";
            };
            bold.PressedChanged += (s, e) =>
            {
                _text.Font = new Font(_text.Font, bold.Pressed ? FontStyle.Bold : FontStyle.Regular);
                PerformLayout(); // Mono lays out only the text box on a font change, and a multiline one takes back its first height
                _message.Text = bold.Pressed ? "Bold" : "Regular";
            };

            Controls.Add(_text);
            Controls.Add(statusBar);
            Controls.Add(ribbon);
            _lines.Text = "0 line(s)";
        }
    }
}
