using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace C1.Win.Themes
{
    /// <summary>
    /// A bag of named style properties. A property that is not set takes the default the theme provider gave it, then
    /// the value of <see cref="Parent"/>, then the default of its type. A property whose value is itself
    /// a collection (a sub-style) belongs to this collection and reports its changes through it.
    /// </summary>
    public abstract class StyledPropertyCollection
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _defaults = new Dictionary<string, object>();
        private bool _sealed;

        /// <summary>
        /// Marks a property that is not a styled property of the collection.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        public sealed class ExcludeFromStyledPropertyAttribute : Attribute { }

        /// <summary>Gets the collection that holds this one as a property.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        public StyledPropertyCollection Owner { get; private set; }

        /// <summary>Gets the name of the property under which <see cref="Owner"/> holds this collection.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        public string Name { get; internal set; }

        /// <summary>Gets the collection the values that are not set here come from.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        protected virtual StyledPropertyCollection Parent => null;

        /// <summary>Occurs when a property of this collection or of one of its sub-styles changes.</summary>
        internal event PropertyChangedEventHandler Changed;

        /// <summary>Gets the value of a property: set here, or from the parent, or the default.</summary>
        protected object GetProperty(string name)
        {
            if (TryGetProperty(out object value, name))
                return value;
            PropertyInfo p = GetType().GetProperty(name);
            return p != null && p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null;
        }

        /// <summary>Gets the value of a property set here, or its default here, or its value in the parent collection.</summary>
        public bool TryGetProperty(out object value, string name)
        {
            if (_values.TryGetValue(name, out value) || _defaults.TryGetValue(name, out value))
                return true;
            StyledPropertyCollection parent = Parent;
            return parent != null && parent != this && parent.TryGetProperty(out value, name);
        }

        /// <summary>
        /// Sets the value of a property. Until the collection belongs to an owner or a theme provider (while it is
        /// being built), a value that is not a sub-style is its default.
        /// </summary>
        protected void SetProperty(object value, string name)
        {
            if (!_sealed && !(value is StyledPropertyCollection))
            {
                SetDefault(value, name);
                return;
            }
            if (_values.TryGetValue(name, out object old) && Equals(old, value))
                return;
            Adopt(value, name);
            _values[name] = value;
            OnChanged(name);
        }

        /// <summary>Gets whether a property has no value of its own (a sub-style: has none set anywhere in it).</summary>
        protected bool IsDefaultProperty(string name)
        {
            if (_values.TryGetValue(name, out object value))
                return value is StyledPropertyCollection sub && sub.IsEmpty;
            return true;
        }

        /// <summary>Returns a property to its default value.</summary>
        protected void ResetProperty(string name)
        {
            if (_values.TryGetValue(name, out object value))
            {
                if (value is StyledPropertyCollection sub)
                    sub.ResetAll();
                else
                    _values.Remove(name);
                OnChanged(name);
            }
        }

        /// <summary>Sets the default value of a property, the value it has while it is not set.</summary>
        internal void SetDefault(object value, string name)
        {
            Adopt(value, name);
            _defaults[name] = value;
        }

        // Ends the building of a root collection: from now on set values are the user's.
        internal void Seal() => _sealed = true;

        internal bool IsEmpty
        {
            get
            {
                foreach (object v in _values.Values)
                    if (!(v is StyledPropertyCollection sub) || !sub.IsEmpty)
                        return false;
                return true;
            }
        }

        internal void ResetAll()
        {
            List<string> names = new List<string>(_values.Keys);
            foreach (string name in names)
                if (_values[name] is StyledPropertyCollection sub)
                    sub.ResetAll();
                else
                    _values.Remove(name);
            OnChanged(null);
        }

        // Copies the values set in 'source' (a collection of the same kind) into this one.
        internal void CopyFrom(StyledPropertyCollection source)
        {
            List<string> names = new List<string>(_values.Keys);
            foreach (string name in names)
                if (!(_values[name] is StyledPropertyCollection) && !source._values.ContainsKey(name))
                    _values.Remove(name);
            foreach (KeyValuePair<string, object> kv in source._values)
            {
                if (kv.Value is StyledPropertyCollection sub)
                {
                    if (_values.TryGetValue(kv.Key, out object mine) && mine is StyledPropertyCollection target)
                        target.CopyFrom(sub);
                }
                else
                    _values[kv.Key] = kv.Value;
            }
            OnChanged(null);
        }

        private void Adopt(object value, string name)
        {
            if (value is StyledPropertyCollection sub && sub.Owner != this)
            {
                sub.Owner = this;
                sub.Name = name;
                sub._sealed = true;
            }
        }

        private void OnChanged(string name)
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(name);
            for (StyledPropertyCollection c = this; c != null; c = c.Owner)
                c.Changed?.Invoke(c, e);
        }
    }

    /// <summary>
    /// Gives the parent style of a style (see <see cref="StyledPropertyCollection"/>).
    /// </summary>
    public interface IStyledOwner
    {
        /// <summary>Gets the collection the style's unset values come from.</summary>
        StyledPropertyCollection GetParent();
    }

    /// <summary>
    /// Describes a styled property and its default value.
    /// </summary>
    public class StyledPropertyInfo
    {
        /// <summary>Creates the description of a property.</summary>
        public StyledPropertyInfo(string name, object defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        /// <summary>Gets the property name.</summary>
        public string Name { get; }

        /// <summary>Gets the default value.</summary>
        public object DefaultValue { get; }
    }

    /// <summary>
    /// The root of a control's styles (its theme): it can tell whether anything was changed, go back to the
    /// defaults, and take the values of another theme.
    /// </summary>
    public abstract class BaseStyle : StyledPropertyCollection
    {
        /// <summary>Gets whether no property of the style or its sub-styles is set.</summary>
        [Browsable(false), ExcludeFromStyledProperty]
        public bool IsDefault => IsEmpty;

        /// <summary>Returns every property to its default.</summary>
        public void Reset() => ResetAll();

        /// <summary>Takes the values set in another style of the same kind.</summary>
        public void Copy(BaseStyle source)
        {
            if (source != null && source != this)
                CopyFrom(source);
        }
    }
}
