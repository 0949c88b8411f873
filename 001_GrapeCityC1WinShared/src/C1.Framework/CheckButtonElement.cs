using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Framework
{
    /// <summary>
    /// A button with a checked state: a click toggles it. Its <see cref="CheckboxImageElement"/> child shows the glyph that
    /// <see cref="GetCheckboxImage()"/> gives; it is hidden where a subclass gives none (none here: the ribbon's toggle
    /// buttons, backstage tabs and colour swatches show their state through their styles).
    /// </summary>
    public class CheckButtonElement : ButtonElement
    {
        private readonly Element _checkImage = new Element();
        private CheckState _checkState;

        /// <summary>Creates an unchecked button with its check box glyph as first child.</summary>
        public CheckButtonElement()
        {
            _checkImage.Size = new Size(13, 13);
            Children.Add(_checkImage);
        }

        /// <summary>Occurs when <see cref="CheckState"/> changes.</summary>
        public event EventHandler CheckedChanged;

        /// <summary>Gets or sets whether the button is checked (or indeterminate).</summary>
        public bool Checked
        {
            get => _checkState != CheckState.Unchecked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>Gets or sets the check state.</summary>
        public CheckState CheckState
        {
            get => _checkState;
            set
            {
                if (_checkState != value)
                {
                    _checkState = value;
                    OnCheckedChanged();
                    Invalidate();
                }
            }
        }

        /// <summary>Raises <see cref="CheckedChanged"/>.</summary>
        protected virtual void OnCheckedChanged() => CheckedChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Gets the child that shows the check box glyph.</summary>
        public Element CheckboxImageElement => _checkImage;

        /// <summary>Gets or sets the place of the check box glyph among the children.</summary>
        public int CheckBoxIndex
        {
            get => Children.IndexOf(_checkImage);
            set
            {
                Children.Remove(_checkImage);
                Children.Insert(Math.Max(0, Math.Min(value, Children.Count)), _checkImage);
            }
        }

        /// <summary>A click toggles the state, then raises Click.</summary>
        protected override void OnClick()
        {
            Checked = !Checked;
            base.OnClick();
        }

        /// <summary>Raises Click without changing the state.</summary>
        protected void RaiseClick() => base.OnClick();

        /// <summary>Gets the check box glyph for the current state, or null for none.</summary>
        protected virtual Image GetCheckboxImage() => GetCheckboxImage(GetCheckBoxState());

        /// <summary>Gets a check box glyph for a state: none here.</summary>
        public virtual Image GetCheckboxImage(CheckBoxState state) => null;

        /// <summary>Gets the system state of the glyph from the check state and the hot, pressed and enabled states.</summary>
        protected CheckBoxState GetCheckBoxState()
        {
            int part = !IsEnabled ? 3 : IsPressed ? 2 : IsHot ? 1 : 0;
            switch (_checkState)
            {
                case CheckState.Checked: return CheckBoxState.CheckedNormal + part;
                case CheckState.Indeterminate: return CheckBoxState.MixedNormal + part;
                default: return CheckBoxState.UncheckedNormal + part;
            }
        }

        /// <summary>Hides the glyph's child where there is no glyph and no style to show the state, then lays out.</summary>
        public override void Layout(Graphics g)
        {
            using (Image img = GetCheckboxImage())
                _checkImage.Visible = img != null || _checkImage.Style != null;
            base.Layout(g);
        }

        /// <summary>Draws the content, then the check box glyph in its child.</summary>
        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            base.RenderContent(g, clipRect);
            if (!_checkImage.Visible)
                return;
            using (Image img = GetCheckboxImage())
                if (img != null)
                {
                    Rectangle r = _checkImage.ContentBounds;
                    g.DrawImage(img, r.X + (r.Width - img.Width) / 2, r.Y + (r.Height - img.Height) / 2, img.Width, img.Height);
                }
        }
    }

    /// <summary>
    /// A check button of a group where one is checked: a click checks it and unchecks the radio buttons beside it.
    /// </summary>
    public class RadioButtonElement : CheckButtonElement
    {
        /// <summary>A click checks the button (it stays checked) and unchecks its siblings, then raises Click.</summary>
        protected override void OnClick()
        {
            if (!Checked)
            {
                Checked = true;
                if (Parent != null)
                    foreach (Element e in Parent.Children)
                        if (e != this && e is RadioButtonElement r)
                            r.Checked = false;
            }
            RaiseClick();
        }
    }
}
