using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Determines back button settings the <see cref="C1BackstageView"/> control.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class BackButtonSettings
    {
        private readonly C1BackstageView _belongTo;

        internal BackButtonSettings(C1BackstageView belongTo)
        {
            this._belongTo = belongTo;
        }

        /// <summary>
        /// Gets or sets a value indicating whether back button is enabled.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("BackButtonSettings.Enabled", "The value indicating whether the C1BackstageView back button is enabled.")]
        [DefaultValue(true)]
        public bool Enabled
        {
            // Enabled has no backing field of its own. It reads and writes AppButtonEnabled on the
            // owning ribbon's surface layer, so it always shows the current value there.
            get { return this.SurfaceLayer.AppButtonEnabled; }
            set { this.SurfaceLayer.AppButtonEnabled = value; }
        }

        private global::BackstageDropDown SurfaceLayer
        {
            // This is resolved on every access through RibbonParent, so the backstage view must
            // already be attached to a ribbon.
            get { return this._belongTo.RibbonParent.InternalSurfaceLayer; }
        }
    }
}
