/*
 * Contract for the ribbon host control. It combines DPI scaling and deserialization events with
 * initializing, suppressed-update, design, right-to-left and selectable flags. It also holds font,
 * style, three image lists by size, tooltip access, shortcut registration, update requests and
 * event raising for items.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonControl : ISupportDpi, ISupportDeserialization
    {
        bool Initializing { get; }

        bool UpdatingSuppressed { get; }

        bool DesignMode { get; }

        bool Rtl { get; }

        bool Selectable { get; }

        Font Font { get; }

        RibbonStyle RibbonStyle { get; }

        XStyleSet XStyleSet { get; }

        ImageList SmallImageList { get; }

        ImageList MediumImageList { get; }

        ImageList LargeImageList { get; }

        IRibbonClientDesigner ClientDesigner { get; }

        bool IsExternalTooltip { get; }

        C1.Win.SuperTooltip.C1SuperTooltipBase EffectiveTooltip { get; }

        ToolTipSettings ToolTipSettings { get; }

        bool PermanentIDs { get; }

        Control PreviousFocus { get; set; }

        /// <summary>
        /// A key is tied to a SharedItem here, while RemoveShortcut takes only the item, not the
        /// key.
        /// </summary>
        void AddShortcut(SharedItem item, Keys key);

        void RemoveShortcut(SharedItem item);

        /// <summary>
        /// One overload can force the theme to be reapplied; the other takes separate appearance
        /// and layout flags.
        /// </summary>
        void Update(bool forceReapplyTheme);

        void Update(bool updateAppearance, bool updateLayout);

        void UpdateState();

        /// <summary>
        /// Items report events through the control by passing themselves and a RibbonEventType.
        /// </summary>
        void RaiseRibbonEvent(IRibbonItem item, RibbonEventType eventType);

        void RaiseLinkClickedEvent(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e);

        /// <summary>
        /// Paired with EnsureMouseLeaved for mouse enter and leave handling.
        /// </summary>
        void EnsureMouseEntered();

        void EnsureMouseLeaved();

        void RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e);

        void RaiseUpdatingItemFont(UpdatingItemFontEventArgs e);
    }
}
