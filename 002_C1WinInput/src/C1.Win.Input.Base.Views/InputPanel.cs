using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input;
using C1.Win.Themes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.Input.Base.Views
{
    /// <summary>
    /// Base class that managed appearance of editors and provide basic style.
    /// </summary>
    public abstract class InputPanel : DockPanel, IDisposableElement, IDisposable
    {
        /// <summary>
        /// The panel owns these styles and disposes them in Dispose.
        /// </summary>
        private readonly Dictionary<string, Style> _styles = new Dictionary<string, Style>();

        /// <summary>
        /// Creates InputPanel.
        /// </summary>
        protected InputPanel()
        {
        }

        /// <summary>
        /// Gets whether view disposed or not.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">If true than resources will be disposed explicitly otherwise by garbage collector.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (this.IsDisposed)
                return;

            // When disposing is false, only the flag is set. Styles and children are left
            // untouched.
            if (disposing)
            {
                foreach (Style style in _styles.Values)
                {
                    style.Dispose();
                }
                _styles.Clear();
                Children.Clear();
                // Style is null if ApplyStyle was never called.
                Style?.Dispose();
            }

            this.IsDisposed = true;
        }

        /// <summary>
        /// Shows whether to display the dotted line around an editor with the input focus or not.
        /// </summary>
        protected bool ShowFocusCues
        {
            get
            {
                // This is false whenever the host is not a C1InputControl.
                return HostControl is C1InputControl editor && editor.ShouldShowFocusCues();
            }
        }

        /// <summary>
        /// Applies the specified Visual Theme to this editor.
        /// </summary>
        /// <param name="currentStyle">Style that should be applied.</param>
        public virtual void ApplyStyle(BaseStyle currentStyle)
        {
            // The panel style is created once and reused on later theme changes. SetDirty then
            // marks the panel to be updated.
            Style ??= new Style(this);
            SetDirty(true);
        }

        /// <summary>
        /// Gets the actual style of the specified element.
        /// </summary>
        /// <param name="ownerName">The name of the owner.</param>
        /// <returns>Instance of the <see cref="Style"/> class specifies the actual style.</returns>
        protected virtual Style GetActualStyle(string ownerName)
        {
            // Null means no override. Derived views supply the real styles.
            return null;
        }

        /// <summary>
        /// Gets the actual style of the specified element.
        /// </summary>
        /// <param name="ownerName">The name of the owner.</param>
        /// <param name="targetElement">Element which will use returned style.</param>
        /// <returns>Instance of the <see cref="Style"/> class specifies the actual style.</returns>
        protected virtual Style GetActualStyle(string ownerName, Element targetElement)
        {
            // By default the target element is ignored.
            return GetActualStyle(ownerName);
        }

        /// <summary>
        /// Gets the instance of the Style class of the InputPanel.
        /// </summary>
        /// <param name="name">Name of the style that needs to find.</param>
        /// <returns>Instance of the <see cref="Style"/> class.</returns>
        protected Style GetStyle(string name)
        {
            // This throws KeyNotFoundException for a name that CreateStyle has not created yet.
            return _styles[name];
        }

        /// <summary>
        /// Creates <see cref="Style"/> class instance of the InputPanel.
        /// </summary>
        /// <param name="name">Name of the style that needs to create.</param>
        /// <returns>Instance of the <see cref="Style"/> class.</returns>
        protected Style CreateStyle(string name)
        {
            // An existing name returns the same instance, so reapplying a theme updates the styles
            // in place. Calling Add with a duplicate would throw.
            if (_styles.ContainsKey(name))
                return _styles[name];

            _styles.Add(name, new Style(name));
            return _styles[name];
        }
    }
}
