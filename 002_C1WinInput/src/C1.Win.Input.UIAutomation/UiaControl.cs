using System;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows;
using System.Windows.Forms;
using C1.Win.Accessibility;
using C1.Win.Input.Localization;

namespace C1.Win.Input.UIAutomation
{
    /// <summary>
    /// Acts as a base for UiaControl classes.
    /// </summary>
    public abstract class UiaControl : IRawElementProviderFragment
    {
        #region Fields

        /// <summary>
        /// Set once by the constructor, which rejects null, so it is never null after construction;
        /// the null checks below are defensive only.
        /// </summary>
        private Control owner;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="control">Owner Control.</param>
        public UiaControl(Control control)
        {
            if (control == null)
                throw new Exception(Strings.ExceptionMessages.NullParameter);

            this.owner = control;
        }

        #endregion

        #region IRawElementProviderFragment members

        /// <summary>
        /// Gets the bounding rectangle of this element.
        /// </summary>
        public virtual Rect BoundingRectangle
        {
            get
            {
                // A control with no parent has no coordinate space to convert from, so an empty
                // rectangle is reported instead of throwing.
                if (owner == null || owner.Parent == null)
                    return new Rect(0, 0, 0, 0);

                // Bounds are relative to the parent's client area. For example, Bounds (10, 20,
                // 100, 30) in a parent whose client origin is at screen (200, 300) gives (210,
                // 320, 100, 30).
                var screenBounds = owner.Parent.RectangleToScreen(owner.Bounds);
                return new Rect(screenBounds.X, screenBounds.Y, screenBounds.Width, screenBounds.Height);
            }
        }

        /// <summary>
        /// Returns a collection of child elements that have restricted content that can be
        /// accessible to automation clients. These child elements are sometimes referred
        /// to as host-owned elements, where elements generate slab content.
        /// </summary>
        public virtual IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return null;
        }

        /// <summary>
        /// Gets an array of integers that represent the identifier of the inner text
        /// range and is only provided if you are hosting a fragment.
        /// </summary>
        public virtual int[] GetRuntimeId()
        {
            return null;
        }

        /// <summary>
        ///  Gets the next or previous sibling element in the tree view.
        /// </summary>
        /// <param name="direction">A value that specifies next or previous.</param>
        /// <returns>The next or previous element, as specified by direction.</returns>
        public virtual IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            return null;
        }

        /// <summary>
        /// Gets the parent interface that is specific to UI Automation and the Window control.
        /// </summary>
        public virtual IRawElementProviderSimple HostRawElementProvider
        {
            // Reading Handle on a disposed control throws, and on a live one it forces the window
            // handle to be created, so disposal is checked first.
            get { return owner == null || owner.IsDisposed ? null : AutomationInteropProvider.HostProviderFromHandle(owner.Handle); }
        }

        /// <summary>
        /// Gets an interface that is specific to UI Automation and derives from the
        /// IRawElementProviderSimple interface and indicates the root element of a UI
        /// Automation fragment.
        /// </summary>
        public virtual IRawElementProviderFragmentRoot FragmentRoot { get { return null; } }

        #endregion

        #region IRawElementProviderSimple members

        /// <summary>
        /// Gets an object that represents the implementation of the Root control pattern on this element.
        /// </summary>
        public abstract object GetPatternProvider(int patternId);

        /// <summary>
        /// Gets property value by id.
        /// </summary>
        /// <param name="propertyId">Property id.</param>
        /// <returns>Property value.</returns>
        public virtual object GetPropertyValue(int propertyId)
        {
            // Returning null for an id not listed here leaves the value to the host provider from
            // HostRawElementProvider.
            if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
                return BoundingRectangle;
            if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
                return owner.GetType().ToString();
            if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id ||
                propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
                return true;
            if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
                return owner.Enabled;
            if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
                return owner.CanFocus;
            // Only Visible is considered; a visible control that is clipped or scrolled out of
            // view still reports on-screen.
            if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
                return !owner.Visible;
            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
                return owner.Name;
            return null;
        }

        /// <summary>
        /// Returns the automation focus.
        /// </summary>
        public virtual void SetFocus()
        {
            owner.Focus();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Raises UiaCore events.
        /// </summary>
        public virtual void Initialize()
        {
            // Without this guard a second call would attach every handler again and raise each
            // event twice.
            if (Initialized)
                return;

            Initialized = true;

            // One handler serves both focus events, so a focus-changed event is raised on gaining
            // and on losing focus.
            owner.LostFocus += owner_GotLostFocus;
            owner.GotFocus += owner_GotLostFocus;
            owner.VisibleChanged += owner_VisibleChanged;
            owner.EnabledChanged += owner_EnabledChanged;

            // Announces the initial name; there is no earlier value, so the old value is null.
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(
                AutomationElementIdentifiers.NameProperty, null, owner.Name));
        }

        /// <summary>
        /// Called when control is disposing.
        /// </summary>
        public virtual void Dispose()
        {
            // Initialized is not reset here, so Initialize after Dispose returns early and never
            // re-attaches the handlers.
            if (Disposed)
                return;

            owner.LostFocus -= owner_GotLostFocus;
            owner.GotFocus -= owner_GotLostFocus;
            owner.VisibleChanged -= owner_VisibleChanged;
            owner.EnabledChanged -= owner_EnabledChanged;


            Disposed = true;
        }
        #endregion

        #region Private members
        #region Events
        private void owner_EnabledChanged(object sender, EventArgs e)
        {
            // The event fires after the change, so the old value is taken as the inverse of the
            // current one.
            var enabled = (sender as Control).Enabled;
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(
                AutomationElementIdentifiers.IsEnabledProperty, !enabled, enabled));
        }

        private void owner_VisibleChanged(object sender, EventArgs e)
        {
            var visible = (sender as Control).Visible;
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(
                AutomationElementIdentifiers.IsOffscreenProperty, !visible, visible));
        }

        private void owner_GotLostFocus(object sender, EventArgs e)
        {
            this.RaiseUiaEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent);
        }
        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// Gets whether the element-provider has been initialized.
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// Gets whether the element-provider has been disposed.
        /// </summary>
        public bool Disposed { get; private set; }

        /// <summary>
        /// <see cref="IRawElementProviderSimple.ProviderOptions"/>
        /// </summary>
        public virtual ProviderOptions ProviderOptions { get { return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading; } }
        #endregion
    }
}
