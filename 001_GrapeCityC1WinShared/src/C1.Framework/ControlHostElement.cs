using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A host control that gives the bounds of its elements, as a hosted control is placed over them.
    /// </summary>
    public interface IView
    {
        /// <summary>Gets the bounds of an element in the client area of the view.</summary>
        Rectangle GetBounds(Element element, bool includeMargins, bool includeBorder);

        /// <summary>Gets whether a key pressed in a hosted control is one the view handles.</summary>
        bool IsInputKey(Control control, Keys keyData);
    }

    /// <summary>
    /// An element that shows a Windows Forms control: the control is made a child of the host control and is kept
    /// over the element's bounds, with the element's font and colours.
    /// </summary>
    public class ControlHostElement : Element
    {
        private Control _control;

        /// <summary>Creates the element; its control is set later.</summary>
        public ControlHostElement() { }

        /// <summary>Creates the element of a control.</summary>
        public ControlHostElement(Control control)
        {
            _control = control;
        }

        /// <summary>Gets the hosted control.</summary>
        public Control Control
        {
            get => _control;
            set => _control = value;
        }

        /// <summary>Places the element and the control over it.</summary>
        public override void SetBounds(Graphics g, Rectangle bounds)
        {
            base.SetBounds(g, bounds);
            UpdateControlBounds();
        }

        /// <summary>Gets a panel put in the host over the element, that holds the control (none by default).</summary>
        protected virtual Control HostPanel => null;

        /// <summary>Puts the control in the host control (or in <see cref="HostPanel"/>), over the element's content area.</summary>
        public virtual void UpdateControlBounds()
        {
            Control host = HostControl;
            if (_control == null || host == null)
                return;
            Control panel = HostPanel;
            Rectangle r = GetBounds(null, false, false);
            // the tree places the control: the host does not lay the tree out again for that (it may be laying it out)
            host.SuspendLayout();
            try
            {
                if (panel != null)
                {
                    if (panel.Parent != host)
                        panel.Parent = host;
                    panel.Bounds = r;
                    panel.Visible = IsVisible;
                    r.Location = Point.Empty;
                }
                if (_control.Parent != (panel ?? host))
                    _control.Parent = panel ?? host;
                _control.Bounds = r;
                _control.Visible = IsVisible;
            }
            finally
            {
                host.ResumeLayout(false);
            }
            ApplyStyle();
        }

        /// <summary>Hides the control with the element or an ancestor (a panel hidden is not laid out, so its controls stayed).</summary>
        protected override void OnIsVisibleChanged()
        {
            if (_control != null && _control.Parent != null)
                _control.Visible = IsVisible && HostControl != null;
        }

        /// <summary>Hides the control (and its panel) when the element is taken out of the tree, e.g. a backstage tab's page.</summary>
        protected override void FinalizeUI()
        {
            if (_control != null && _control.Parent != null)
                (HostPanel ?? _control).Visible = false;
        }

        /// <summary>Gives the control the element's font and colours.</summary>
        public virtual void ApplyStyle()
        {
            if (_control == null)
                return;
            _control.Font = GetFont(this);
            _control.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
            _control.BackColor = Color.FromArgb(255, GetBackColor(this));
        }

        public override void OnGotFocus(EventArgs e)
        {
            if (_control != null && _control.CanFocus && !_control.Focused)
                _control.Focus();
            base.OnGotFocus(e);
        }
    }

    /// <summary>
    /// An element that shows a single-line text box.
    /// </summary>
    public class TextBoxElement : ControlHostElement
    {
        /// <summary>Creates the element and its borderless text box (the element draws the border).</summary>
        public TextBoxElement() : base(null)
        {
            Control = CreateTextBoxControl();
            TextBox.BorderStyle = BorderStyle.None;
            Control.TextChanged += (s, e) => OnTextChanged(e);
            Control.GotFocus += (s, e) => OnGotFocus(e);
            Control.LostFocus += (s, e) => OnLostFocus(e);
        }

        /// <summary>Creates the text box that the element shows.</summary>
        protected virtual TextBox CreateTextBoxControl()
        {
            return new TextBox();
        }

        /// <summary>Gets the text box.</summary>
        public TextBox TextBox => Control as TextBox;

        /// <summary>Gets or sets whether the font of the text box is being set (no relayout meanwhile).</summary>
        protected bool SettingFont { get; set; }

        /// <summary>Measures a single line of text as the text box shows it.</summary>
        protected new Size Measure(Style style, Graphics g, string text)
        {
            Font font = style.Font ?? TextBox?.Font ?? System.Windows.Forms.Control.DefaultFont;
            Size s = TextRenderer.MeasureText(g, text, font);
            return new Size(s.Width, Math.Max(s.Height, font.Height + 2));
        }

        /// <summary>Gets the height of a line of the text box's text (the width comes from the layout).</summary>
        protected override Size MeasureContent(Graphics g) => new Size(0, Measure(RenderStyle, g, "Wg").Height);

        /// <summary>Aligns the text of the text box as the style aligns it.</summary>
        protected void UpdateAlignment()
        {
            if (TextBox == null || Style == null)
                return;
            switch (Style.HorizontalAlignment)
            {
                case Alignment.Far: TextBox.TextAlign = HorizontalAlignment.Right; break;
                case Alignment.Center: TextBox.TextAlign = HorizontalAlignment.Center; break;
                default: TextBox.TextAlign = HorizontalAlignment.Left; break;
            }
        }

        /// <summary>Called when the text of the text box changed.</summary>
        public virtual void OnTextChanged(EventArgs e)
        {
        }
    }
}
