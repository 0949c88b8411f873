/*
 * Wraps the tab area in a horizontal scroller whose previous and next buttons show arrow glyphs
 * instead of text. ApplyStyle sizes the buttons and their images from constants of the current
 * ribbon style and scales them to device units. When those styles are evaluated, UpdateStyle
 * supplies borders, hot brushes and arrow colours that follow each button's hot state. A separate
 * one-shot flag lets a caller request scrolling, and a later call then brings a given element into
 * view.
 */
using System.Drawing;
using System.Windows.Forms;

using C1.Win.Ribbon;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class StackScrollPanel : ScrollableStackPanel
    {
        /// <summary>
        /// Image elements of the scroll buttons, kept so ApplyStyle can restyle and resize them.
        /// </summary>
        ImageElement _btnNextImg;
        ImageElement _btnPrevImg;
        /// <summary>
        /// Flag set by RequestScrollIntoView and consumed by ScrollIntoViewIfRequested.
        /// </summary>
        bool _ctxMouseDown;
        /// <summary>
        /// Converts logical sizes to device units for borders and button sizes.
        /// </summary>
        IRibbonControl _riControl;

        public StackScrollPanel(RibbonTabAreaPanel content, IRibbonControl riControl)
        {
            _riControl = riControl;

            this.Orientation = Orientation.Horizontal;
            // With ForceScrollButtons off, the base panel decides whether the buttons appear.
            this.ForceScrollButtons = false;
            this.ContentElement = content;

            this.ButtonNext.Text = string.Empty;
            this.ButtonPrevious.Text = string.Empty;

            this._btnNextImg = this.ButtonNext.GetImageElement(true);
            this._btnPrevImg = this.ButtonPrevious.GetImageElement(true);
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element e)
        {
            RibbonStyle rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
            StyleColorSet csm = rs.ColorSet;

            switch (ds.Name)
            {
                case nameof(XMenuStyles.StackScrollButton):
                    // The border is one logical unit, scaled to device units.
                    ds.Border = _riControl.LogicalToDeviceUnits(1);
                    // A button that is not hot keeps whatever BackBrushProvider it already has;
                    // only its border brush changes.
                    if (e.IsHot)
                    {
                        ds.BorderBrush = csm.GetBrush(StyleColor.ButtonBoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
                    }
                    else
                    {
                        ds.BorderBrush = csm.GetBrush(StyleColor.ButtonBoxBorder); 
                    }
                    return true;

                case nameof(XMenuStyles.StackScrollArrowHPrev):
                    // Each arrow takes the hot icon colour while its own button is hot and the
                    // normal text colour otherwise.
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowLeft, csm[this.ButtonPrevious.IsHot ? StyleColor.IconHotFill : StyleColor.TextNormal], false);
                    return true;

                case nameof(XMenuStyles.StackScrollArrowHNext):
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowRight, csm[this.ButtonNext.IsHot ? StyleColor.IconHotFill : StyleColor.TextNormal], false);
                    return true;
            }
            return false;
        }

        internal void ApplyStyle(XStyleSet ss)
        {
            RibbonStyle rs = ss.CurrentRibbonStyle;

            // Both buttons share one style instance, and UpdateStyle tells them apart by the
            // element passed in.
            Style xss = ss[XMenuStyles.StackScrollButton];
            this.ButtonPrevious.Style = xss;
            this.ButtonNext.Style = xss;                
            this.ButtonSize = this._riControl.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StackScrollButtonHeight]);
            // Buttons take the full tab area height, while ButtonSize comes from the separate
            // StackScrollButtonHeight constant.
            this.ButtonPrevious.Height = this.ButtonNext.Height = this._riControl.LogicalToDeviceUnits(rs.ConstSet[StyleConst.TabAreaHeight]);

            this._btnPrevImg.Style = ss[XMenuStyles.StackScrollArrowHPrev];
            // The image size is the glyph size inflated by the style, so borders and padding fit
            // around the glyph.
            this._btnPrevImg.Size = this._btnPrevImg.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));

            this._btnNextImg.Style = ss[XMenuStyles.StackScrollArrowHNext];
            this._btnNextImg.Size = this._btnNextImg.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
        }

        internal void RequestScrollIntoView()
        {
            this._ctxMouseDown = true;
        }

        internal void ScrollIntoViewIfRequested(Element ri)
        {
            // The request is honoured once; later calls do nothing until RequestScrollIntoView is
            // called again.
            if (this._ctxMouseDown)
            {
                this._ctxMouseDown = false;
                this.ScrollablePanel.ScrollIntoView(ri);
            }
        }
    }
}
