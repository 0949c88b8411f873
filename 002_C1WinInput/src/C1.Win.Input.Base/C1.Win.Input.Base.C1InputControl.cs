/*
 * Ties a control to its theme provider and to UI Automation. The constructor points the provider
 * at this control and subscribes to its PropertyChanged. Each theme change then re-applies the
 * style, re-runs auto-sizing and repaints. A UI Automation root request arrives as WM_GETOBJECT
 * and is answered with the provider from UiaElement, which is built on first use by
 * CreateUiaControl. ISupportInitialize brackets suspend auto-sizing until EndInit, and Dispose
 * detaches from the theme provider and disposes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;
using C1.Win.Themes.Shared;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// Shared base class for all core C1Input button control elements.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class C1InputControl : XViewLight, IC1ThemeControl, ISupportInitialize
    {
        private const int WM_GETOBJECT = 0x003D;
        /// <summary>
        /// Object id that UI Automation passes in lParam when it asks a window for its root
        /// provider.
        /// </summary>
        private const int UiaRootObjectId = -25;

        /// <summary>
        /// Built on first access to UiaElement and disposed with the control.
        /// </summary>
        private UiaControl UiaControl;

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected abstract UiaControl CreateUiaControl();

        /// <summary>
        /// Initializes a new instance of the <see cref="C1InputControl"/> class.
        /// </summary>
        protected C1InputControl(BaseThemeProvider provider)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            ThemeProvider = provider;
            // The control takes ownership of the provider: Dispose unsubscribes and disposes it,
            // so one provider instance must not be shared between controls.
            ThemeProvider.Control = this;
            ThemeProvider.PropertyChanged += OnThemeProviderPropertyChanged;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Guards against running the cleanup twice.
            if (IsDisposed)
                return;

            if (disposing)
            {
                // A provider already disposed elsewhere is neither unsubscribed nor disposed
                // again.
                if (!ThemeProvider.IsDisposed)
                {
                    ThemeProvider.PropertyChanged -= OnThemeProviderPropertyChanged;
                    ThemeProvider.Dispose();
                }

                UiaControl?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region ThemeProvider

        protected internal BaseThemeProvider ThemeProvider { get; }

        #endregion

        /// <summary>
        /// By the WinForms ShouldSerialize/Reset naming convention these pair with a property
        /// called Styles. It is written to designer code only when the current theme differs from
        /// its default.
        /// </summary>
        protected bool ShouldSerializeStyles()
        {
            return !ThemeProvider.CurrentTheme.IsDefault;
        }

        protected void ResetStyles()
        {
            ThemeProvider.CurrentTheme.Reset();
        }

        #region OnThemeProviderPropertyChanged

        private void OnThemeProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Order matters: the new style can change content metrics, so auto-size runs after it
            // and the repaint comes last.
            ApplyStyle();
            UpdateAutoSize();
            Invalidate();
        }

        #endregion
        #region ApplyStyle

        protected virtual void ApplyStyle()
        {
            // Re-applied here because a fresh theme style on the element would not carry the
            // control's background image.
            UpdateBackgroundImage();
        }

        #endregion
        #region ThemeChanged

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            ThemeProvider.ApplyTheme(newTheme);
        }

        #endregion

        #region OnBackgroundImageChanged

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            UpdateBackgroundImage();
        }

        protected override void OnBackgroundImageLayoutChanged(EventArgs e)
        {
            base.OnBackgroundImageLayoutChanged(e);
            UpdateBackgroundImage();
        }

        private void UpdateBackgroundImage()
        {
            var element = Element;
            // Element is assigned by derived constructors, so it can still be null while the base
            // constructor runs.
            if (element == null)
                return;
            StyleExtensions.ApplyBackImage(element.Style, BackgroundImage, BackgroundImageLayout);
        }

        #endregion

        #region RescaleConstantsForDpi

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // Re-applies the theme after DPI-dependent constants have been rescaled.
            ApplyStyle();
        }

        #endregion

        #region OnDpiChangedAfterParent

        /// <summary>
        /// Handles parent's Dpi change. This is called when e.g. PerMonitorV2 is used and window is moved across monitors with different Dpis.
        /// </summary>
        protected override void OnDpiChangedAfterParent(EventArgs e)
        {
            base.OnDpiChangedAfterParent(e);

            if (AutoSize)
            {
                // Only auto-sized controls need a new layout when the parent's DPI changes;
                // fixed-size ones keep their bounds.
                PerformLayout();
            }
        }

        #endregion
        #region BeginInit,EndInit, IsInitializing

        void ISupportInitialize.BeginInit()
        {
            // Explicit interface members forward to protected virtuals so derived classes can
            // extend initialization without re-implementing the interface.
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        protected bool IsInitializing { get; private set; }

        protected virtual void BeginInit()
        {
            IsInitializing = true;
        }

        protected virtual void EndInit()
        {
            IsInitializing = false;
            // Auto-size calls made during initialization are skipped, so this single call sizes
            // the control once every designer property is set.
            UpdateAutoSize();
        }

        #endregion

        internal bool ShouldShowFocusCues()
        {
            return ShowFocusCues;
        }

        internal virtual void UpdateAutoSize()
        {
            // DefaultSize is passed as the proposed size, though the auto-size branches of
            // GetPreferredSize ignore it.
            if (AutoSize && !IsInitializing)
                Size = GetPreferredSize(DefaultSize);
        }

        #region Padding

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Padding Padding
        {
            // This new property stores a value of its own and does not change the base
            // Control.Padding used by layout.
            get; set;
        }

        #endregion

        #region Margin

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Padding Margin
        {
            get; set;
        }

        internal void SetBaseMargin(Padding value)
        {
            // Route for writing the real Control.Margin, which the new Margin property hides.
            base.Margin = value;
        }

        #endregion
        #region WndProc

        protected override void WndProc(ref Message m)
        {
            // Requests with any other object id, and every request in design mode, fall through to
            // normal processing.
            if (SupportsUia && m.Msg == WM_GETOBJECT && m.LParam == (nint)UiaRootObjectId && !DesignMode)
            {
                m.Result = System.Windows.Automation.Provider.AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, UiaElement);
                return;
            }
            base.WndProc(ref m);
        }

        #endregion

        #region UiaElement

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Windows.Automation.Provider.IRawElementProviderSimple UiaElement
        {
            get
            {
                if (!SupportsUia) return null;
                if (UiaControl == null)
                    UiaControl = CreateUiaControl();
                // Initialize runs on every access, not only when the provider is first built.
                UiaControl.Initialize();
                return UiaControl;
            }
        }

        #endregion
        internal virtual bool SupportsUia => true;
        #region CreateAccessibilityInstance
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // When UI Automation is supported no legacy accessible object is created; clients are
            // served through WndProc instead.
            if (!SupportsUia) return base.CreateAccessibilityInstance();
            return null;
        }

        #endregion
    }
}
