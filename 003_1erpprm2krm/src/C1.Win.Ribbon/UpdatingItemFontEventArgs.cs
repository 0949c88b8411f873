using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for UpdatingItemFont event.
    /// </summary>
    public class UpdatingItemFontEventArgs : EventArgs
    {
        /// <summary>
        /// Private, and exposed only inside this assembly through SourceElement. Handlers see the
        /// font values but never the element they are applied to.
        /// </summary>
        readonly Element sourceElement;

        internal UpdatingItemFontEventArgs(RibbonItem item, C1.Framework.Element element)
        {
            this.RibbonItem = item;
            this.sourceElement = element;
            // Font and FontPadding are taken from the element's style at construction, so element
            // must be non-null. Later changes to that style are not reflected here. NewFont starts
            // null, and a handler sets it to request a different font while Font keeps the
            // captured value.
            Font = element.Style.Font;
            FontPadding = element.Style.FontPadding;
        }

        /// <summary>
        /// Item being updated right now.
        /// </summary>
        public RibbonItem RibbonItem { get; }

        /// <summary>
        /// Internal element which will be used to apply font style on.
        /// </summary>
        internal Element SourceElement => sourceElement;

        /// <summary>
        /// Entire font to be applied.
        /// </summary>
        public Font Font { get; internal set; }

        /// <summary>
        /// Sets font attribute of the item that will be applied.
        /// </summary>
        /// <remarks>
        /// Client should use this property with care because there'are conflicts when same setting is specified with <see cref="RibbonElement.Font"/> property.
        /// For example, setting font attribute to <see cref="System.Drawing.FontStyle.Strikeout"/> with <see cref="RibbonElement.Font"/> will result in Exception being thrown. 
        /// Also, the first processed <see cref="UpdatingItemFontEventArgs"/> argument remembers defaut font to go along. see <see cref="Font"/>.
        /// </remarks>
        public Font NewFont { get; set; }

        /// <summary>
        /// Indicates whether <see cref="RibbonElement.FontPadding"/> property to be true.
        /// </summary>
        public bool FontPadding { get; set; }

        /// <summary>
        /// Indicates whether the item state is to be hosted inside <see cref="C1Ribbon.Groups"/> item collection.
        /// </summary>
        public bool IsHostedInGroup { get; internal set; }

        /// <summary>
        /// Indicates whether the item state is to be hosted inside <see cref="C1Ribbon.TopToolbar"/> item collection.
        /// </summary>
        public bool IsHostedInToolBar { get; internal set; }

        /// <summary>
        /// Indicates whether the item state is to be hosted inside <see cref="C1Ribbon.Menu"/> item collection.
        /// </summary>
        public bool IsHostedInMenu { get; internal set; }

        /// <summary>
        /// Indicates whether the item state is to be hosted inside a combo box item collection.
        /// </summary>
        public bool IsHostedInComboBox { get; internal set; }
    }
}
