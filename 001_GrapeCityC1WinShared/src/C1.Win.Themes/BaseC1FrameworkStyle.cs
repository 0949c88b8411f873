using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using C1.Framework;

namespace C1.Win.Themes
{
    /// <summary>
    /// A style of a control's theme whose values are applied to the <see cref="Style"/> of the control's elements.
    /// </summary>
    public abstract class BaseC1FrameworkStyle : BaseStyle
    {
        private static readonly Dictionary<Type, List<KeyValuePair<PropertyInfo, PropertyInfo>>> _maps =
            new Dictionary<Type, List<KeyValuePair<PropertyInfo, PropertyInfo>>>();

        /// <summary>Creates a style.</summary>
        protected BaseC1FrameworkStyle() { }

        /// <summary>Creates the root style of a theme provider with the defaults of its properties.</summary>
        protected BaseC1FrameworkStyle(BaseThemeProvider provider, string name, StyledPropertyInfo[] properties)
        {
            Provider = provider;
            Name = name;
            foreach (StyledPropertyInfo p in properties)
                SetDefault(p.DefaultValue, p.Name);
        }

        /// <summary>Gets the theme provider of a root style.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        internal BaseThemeProvider Provider { get; }

        /// <summary>Gets or sets the path of the style in a theme.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        public string Root { get; set; }

        /// <summary>Gets or sets the brush that paints the background; when set it gives the background colour.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        public IBrushProvider BackBrushProvider { get; set; }

        /// <summary>
        /// Copies the values of this style to an element style: every property with the name and type of a
        /// <see cref="Style"/> property, and the background brush.
        /// </summary>
        public virtual bool ApplyToStyle(Style dst)
        {
            if (dst == null)
                return false;
            foreach (KeyValuePair<PropertyInfo, PropertyInfo> m in GetMap(GetType()))
            {
                object value = m.Key.GetValue(this, null);
                if (value != null)
                    m.Value.SetValue(dst, value, null);
            }
            if (BackBrushProvider != null)
                dst.BackBrushProvider = BackBrushProvider;
            return true;
        }

        private static List<KeyValuePair<PropertyInfo, PropertyInfo>> GetMap(Type type)
        {
            lock (_maps)
            {
                if (!_maps.TryGetValue(type, out List<KeyValuePair<PropertyInfo, PropertyInfo>> map))
                {
                    map = new List<KeyValuePair<PropertyInfo, PropertyInfo>>();
                    foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (!p.CanRead || p.GetIndexParameters().Length > 0 || p.IsDefined(typeof(ExcludeFromStyledPropertyAttribute), true))
                            continue;
                        PropertyInfo d = typeof(Style).GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                        if (d != null && d.CanWrite && d.PropertyType == p.PropertyType && d.DeclaringType == typeof(Style)
                            && d.PropertyType != typeof(Style) && p.Name != "Name")
                            map.Add(new KeyValuePair<PropertyInfo, PropertyInfo>(p, d));
                    }
                    _maps[type] = map;
                }
                return map;
            }
        }
    }

    /// <summary>
    /// Owns the styles (<see cref="CurrentTheme"/>) of one control and tells the control when they change.
    /// </summary>
    public abstract class BaseThemeProvider : IDisposable
    {
        private BaseStyle _theme;

        /// <summary>Gets or sets the styles of the control.</summary>
        public BaseStyle CurrentTheme
        {
            get => _theme;
            protected set
            {
                if (_theme != null)
                    _theme.Changed -= OnThemeChanged;
                _theme = value;
                if (_theme != null)
                {
                    _theme.Seal();
                    _theme.Changed += OnThemeChanged;
                }
            }
        }

        /// <summary>Gets or sets the control whose styles these are.</summary>
        public System.Windows.Forms.Control Control { get; set; }

        /// <summary>Gets whether the provider was disposed.</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>Occurs when a style property changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Applies a theme: a style of the same kind gives its values, null returns the styles to their defaults.
        /// </summary>
        public virtual void ApplyTheme(object theme)
        {
            if (theme == null)
                CurrentTheme.Reset();
            else if (theme is BaseStyle style && style.GetType() == CurrentTheme.GetType())
                CurrentTheme.Copy(style);
        }

        private void OnThemeChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>Releases the provider.</summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            CurrentTheme = null;
            Control = null;
            PropertyChanged = null;
        }
    }
}

namespace C1.Win.Themes.Shared
{
    /// <summary>
    /// A control that takes the theme applied by a theme controller.
    /// </summary>
    public interface IC1ThemeControl
    {
        /// <summary>Applies a new theme to the control.</summary>
        void ThemeChanged(object newTheme);
    }
}
