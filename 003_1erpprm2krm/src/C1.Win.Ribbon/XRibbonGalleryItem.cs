using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The element of a gallery item: a button of the item's image (and text, when it has one) that is hot,
    /// pressed, and shown toggled while it is the gallery's selected item; a click selects and runs the item.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class XRibbonGalleryItem : XRibbonElement, IPopupLocator
    {
        private ItemContentButton _content;
        private IconElementWithStates _icon;
        private TextElement _text;
        private bool _toggled;

        internal XRibbonGalleryItem(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            _content = new ItemContentButton(this);
            _icon = new IconElementWithStates(RibbonItem);
            _text = new TextElement();
            _text.Visible = false;
            _content.Children.Add(_icon);
            _content.Children.Add(_text);
            Children.Add(_content);
        }

        /// <summary>Gets the button part (the keyboard navigation marks it hot).</summary>
        internal ItemContentButton ContentElement => _content;

        /// <summary>Gets or sets the name of the group the item is listed under in the drop-down (empty: none).</summary>
        internal string UserData { get; set; } = string.Empty;

        /// <summary>Gets or sets the text shown beside the image.</summary>
        internal string Text
        {
            get => _text.Text ?? string.Empty;
            set
            {
                _text.Text = value;
                _text.Visible = !string.IsNullOrEmpty(value);
                WidthLayoutIsDirty();
            }
        }

        /// <summary>Gets whether the item is the gallery's selected item.</summary>
        internal bool IsToggled => _toggled;

        /// <summary>Shows the item as the selected one, or not.</summary>
        internal void SetToggled(bool toggled)
        {
            if (_toggled != toggled)
            {
                _toggled = toggled;
                _content.Invalidate();
            }
        }

        internal override string GetPlainText() => Text.Length > 0 ? Text : base.GetPlainText();

        public override bool CanBeAddedToQat => false;

        public override bool SupportsImageProperty() => true;

        protected override AccessibleRole AccRole => AccessibleRole.ListItem;

        protected override AccessibleStates AccState => _toggled ? base.AccState | AccessibleStates.Selected : base.AccState;

        /// <summary>Selects the item in its gallery, then runs its click.</summary>
        internal override void ExecuteDefaultAction()
        {
            XRibbonGallery gallery = GetParent<XRibbonGallery>() ?? RibbonItem?.Owner?.ThisElement as XRibbonGallery;
            if (gallery != null)
                gallery.SelectedItem = this;
            base.ExecuteDefaultAction();
            RibbonControl?.RaiseRibbonEvent(RibbonItem, RibbonEventType.Click);
        }

        internal override void ApplyStyle(XStyleSet styleSet)
        {
            Style = styleSet[XGalleryStyles.ItemOuter];
            _content.Style = styleSet[XGalleryStyles.ItemInner];
            IconSet icons = GetIconSet();
            if (icons != null)
                _icon.SetIconSet(IconVisualState.Normal, icons);
            _icon.AllowImageScaling = AllowImageScaling;
            base.ApplyStyle(styleSet);
        }

        /// <summary>The button part's background and text follow its hot, pressed and toggled states.</summary>
        protected override bool UpdateStyle(DynamicStyle style, Element element)
        {
            if (element != _content)
                return false;
            RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
            StyleBrush brush = _content.IsPressed ? StyleBrush.GalleryItemPressed
                : _content.IsHot ? StyleBrush.GalleryItemHot
                : _toggled ? StyleBrush.GalleryItemToggled : StyleBrush.GalleryItem;
            style.BackBrushProvider = rs.BrushSet.CreateProvider(brush);
            style.ForeColor = rs.ColorSet[_content.IsPressed ? StyleColor.GalleryItemPressedText
                : _content.IsHot ? StyleColor.GalleryItemHotText : StyleColor.GalleryItemText];
            return true;
        }

        string IPopupLocator.GetDisplayName() => TextOfQATButton();

        Point IPopupLocator.ComputePopupLocation(Size size, Rectangle bounds) => GetGlyphLocation(size, bounds);

        IPopupManager IPopupLocator.GetOwner()
        {
            ExecuteDefaultAction();
            return null;
        }

        /// <summary>
        /// The button part of a gallery item: its click runs the item.
        /// </summary>
        internal class ItemContentButton : ButtonElement
        {
            private readonly XRibbonGalleryItem _owner;

            internal ItemContentButton(XRibbonGalleryItem owner)
            {
                _owner = owner;
            }

            protected override void OnClick()
            {
                base.OnClick();
                _owner.ExecuteDefaultAction();
            }
        }
    }
}
