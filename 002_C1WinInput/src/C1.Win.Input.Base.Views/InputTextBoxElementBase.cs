/*
 * Hosts a real WinForms TextBox inside a drawn element tree and keeps that control in step with
 * the element's layout, style and read-only state. The constructor takes the control built by
 * CreateTextBoxControl, tags it with the owner view and forces single-line input.
 * UpdateControlBounds first runs Validate, which parents, hides, parks or moves the control to
 * match the element's bounds in the host view. It then runs ApplyStyle, which copies colors, font,
 * read-only state and alignment from the element's resolved style onto the control. Last, it hands
 * native focus to the TextBox when the host has focus but the TextBox does not. Read-only state is
 * held on the element and copied to the control only while the owner is enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Base.Editors;
using C1.Win.Themes;
using C1.Win.Input;
using Win32 = C1.Util.Win.Win32;

namespace C1.Win.Input.Base.Views
{
    /// <summary>
    /// Base element class intended to use as element that allow user input some text.
    /// </summary>
    public abstract class InputTextBoxElementBase<T> : TextBoxElement where T : IInputEditorViewBase
    {
        /// <summary>
        /// This is the element's own read-only flag, kept apart from the control because a disabled
        /// owner makes the control read-only whatever this flag says.
        /// </summary>
        private bool _readOnly;
        private TextBox _textBox;

        /// <summary>
        /// Set when the control had to be parked off screen while it held focus, so the next
        /// visible pass reapplies its bounds.
        /// </summary>
        private bool _controlSettingsDirty;
        /// <summary>
        /// These two fields cache the last applied bounds, so Validate can skip setting Bounds when
        /// nothing moved.
        /// </summary>
        private Rectangle _parentRelativeBounds;
        private Rectangle _bounds;

        /// <summary>
        /// Creates an instance of <see cref="InputTextBoxElementBase{T}"/>.
        /// </summary>
        public InputTextBoxElementBase(T owner)
        {
            Style = new Style {Cursor = Cursors.IBeam};
            Owner = owner;

            // The cast requires every CreateTextBoxControl override to return a TextBox.
            _textBox = (TextBox)Control;
            // The Tag points back to the owner view, so code that holds only the control can reach
            // it.
            _textBox.Tag = owner;
            _textBox.Multiline = false;
            _textBox.AcceptsReturn = false;
            HitTestable = true;
        }

        /// <summary>
        /// Create control that will be used.
        /// </summary>
        /// <returns></returns>
        protected override TextBox CreateTextBoxControl()
        {
            return new TextEditorBase();
        }

        /// <summary>
        /// Gets <typeparamref name="T"/> value specifying associate element of an owner.
        /// </summary>
        public T Owner { get; }
        public Color PlaceHolderColor { get; set; }

        /// <summary>
        /// Gets or sets whether the <see cref="InputTextBoxElement"/> is ReadOnly.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    // While the owner is disabled the control is left alone, and ApplyStyle later
                    // sets the control from both the owner's enabled state and this flag.
                    if (Owner.IsEnabled) _textBox.ReadOnly = value;
                }
            }
        }

        public bool IsReadOnlyStyle
        {
            get
            {
                // A disabled owner also counts as read-only for styling.
                return (!this.Owner.IsEnabled || this._readOnly);
            }
        }

        public Element GetElement()
        {
            return this;
        }

        /// <summary>
        /// Prepares this element for rendering.
        /// </summary>
        /// <param name="g">Graphics object to use for rendering.</param>
        public override void Layout(Graphics g)
        {
            if (IsDirty)
            {
                // With AutoSize, the size comes from measuring a sample of eight digits in the
                // render style and then inflating it by that style.
                if (AutoSize)
                {
                    // measure the control and add borders...
                    Style st = RenderStyle;
                    Rectangle rc = Rectangle.Empty;
                    rc.Size = Measure(st, g, "00000000");
                    rc = st.Inflate(rc);

                    // set new element size...
                    SetSize(rc.Size);
                }

                // done with layout
                SetDirty(false);
            }
        }

        /// <summary>
        /// Updates position of the underlying control
        /// based on control's Bounds and VisibleBounds properties.
        /// </summary>
        public override void UpdateControlBounds()
        {
            Validate();
            ApplyStyle();
            // Native focus moves into the TextBox only when the host control has focus and the
            // TextBox does not.
            if (HostControl != null && HostControl.Focused && !Control.Focused)
            {
                Win32.SetFocus(Control.Handle);
            }
        }

        /// <summary>
        /// Applies style of owner to the element.
        /// </summary>
        public override void ApplyStyle()
        {
            TextBox textBox = _textBox;

            // init font to element's font
            if (Owner != null && textBox != null)
            {
                // The control is read-only if the owner is disabled or the element flag is set.
                textBox.ReadOnly = !this.Owner.IsEnabled || this._readOnly;
                // Alpha is forced to 255 because a standard TextBox does not accept a transparent
                // BackColor.
                textBox.ForeColor = Color.FromArgb(
                    255,
                    Element.GetForeColor(this, false));
                textBox.BackColor = Color.FromArgb(255, Element.GetBackColor(this));
                // Validate returns at once while SettingFont is set, so a call that re-enters
                // during the font change does not reposition the control.
                if (!SettingFont)
                {
                    SettingFont = true;
                    textBox.Font = Element.GetFont(this);
                    SettingFont = false;
                }

                UpdateAlignment();
            }
        }
        /// <summary>
        /// Left empty, so the base element's focus handling does not run.
        /// </summary>
        public override void OnGotFocus(EventArgs e)
        {
        }

        public override void OnLostFocus(EventArgs e)
        {
        }

        public override void OnMouseLeave(EventArgs e)
        {
            IsHot = false;
        }

        private void Validate()
        {
            // no further calls while setting font
            if (SettingFont)
                return;

            Control iH = HostControl;
            Control control = Control;
            if (control == null || TextBox == null)
            {
                return;
            }

            // If the host is not a view or the element is hidden, the control is detached from its
            // parent.
            var view = iH as IView;
            if (view == null || !IsVisible)
            {
                control.Parent = null;
                return;
            }

            Rectangle controlBounds = view.GetBounds(this, true, true),
                relBounds = view.GetBounds(this, true, false),
                visibleBounds = controlBounds;
            // Walks up the ancestors, shifting the bounds into each parent's space and clipping to
            // it. For an MDI child the caption is removed, for example a Bounds height of 300 and
            // a client height of 270 shift Y by 30 and leave a height of 270.
            for (Control child = iH; child.Parent != null; child = child.Parent)
            {
                Rectangle parentBounds = child.Bounds;
                if (child is Form && (child as Form).IsMdiChild)
                {
                    var caption = child.Bounds.Height - child.ClientRectangle.Height;
                    parentBounds.Y += caption;
                    parentBounds.Height -= caption;
                }
                visibleBounds.Offset(parentBounds.X, parentBounds.Y);
                visibleBounds.Intersect(parentBounds);
            }

            // Under 2 px the control is detached, unless it holds focus. In that case it is parked
            // once at -32000 with zero size so it keeps focus.
            if (visibleBounds.Width < 2 || visibleBounds.Height < 2)
            {
                if (!control.ContainsFocus)
                {
                    control.Parent = null;
                }
                else if (!_controlSettingsDirty)
                {
                    control.Bounds = new Rectangle(-32000, -32000, 0, 0);
                    _controlSettingsDirty = true;
                }
            }
            else
            {
                if (control.Parent != iH)
                {
                    IntPtr handle = IntPtr.Zero;
                    try
                    {
                        // Reading Handle can throw a Win32Exception. The element is then
                        // invalidated and reparenting waits for a later pass.
                        handle = control.Handle;
                    }
                    catch (Win32Exception)
                    {
                        base.Invalidate();
                    }
                    if (handle != IntPtr.Zero)
                    {
                        control.Parent = iH;
                        // Clearing the cache forces the bounds to be applied below.
                        _parentRelativeBounds = Rectangle.Empty;
                    }
                }

                // position vertically
                if (!this._textBox.Multiline)
                {
                    // Example with a height of 30 and a font height of 13: the text height is 15
                    // and 15 px remain. Center shifts the control down 7 and sets the height to
                    // 23, and Far shifts it down 15 and sets the height to 15. Other alignments
                    // leave the bounds as they are.
                    switch (RenderStyle.VerticalAlignment)
                    {
                        case Alignment.Center:
                        case Alignment.Far:
                            int textHeight =
                                TextBox.Font.Height + 2;
                            int remainingHeight = controlBounds.Height - textHeight;
                            if (remainingHeight < 0)
                                remainingHeight = 0;
                            switch (RenderStyle.VerticalAlignment)
                            {
                                case Alignment.Far:
                                    controlBounds.Offset(0, remainingHeight);
                                    controlBounds.Height -= remainingHeight;
                                    break;
                                case Alignment.Center:
                                    {
                                        remainingHeight = remainingHeight / 2;
                                        controlBounds.Offset(0, remainingHeight);
                                        controlBounds.Height -= remainingHeight;
                                        break;
                                    }
                            }
                            break;
                    }
                }

                // Bounds and visibility are written only when a cached value changed, a park is
                // pending or the control is hidden.
                if (!(_parentRelativeBounds == relBounds &&
                    _bounds == controlBounds &&
                    !_controlSettingsDirty &&
                    control.Visible))
                {
                    _parentRelativeBounds = relBounds;
                    _bounds = controlBounds;
                    _controlSettingsDirty = false;
                    control.Bounds = controlBounds;
                    control.Visible = true;
                }
            }
        }
    }
}
