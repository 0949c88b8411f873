/*
 * Forwards most members of a property descriptor to an inner descriptor, so subclasses override
 * only what they change. The base constructor is given the inner descriptor, and Inner then
 * receives the forwarded calls.
 */
using System;
using System.ComponentModel;

internal class WrappedPropertyDescriptor : PropertyDescriptor
{
	private PropertyDescriptor _inner;

	protected PropertyDescriptor Inner
	{
		get
		{
			return _inner;
		}
		private set
		{
			_inner = value;
		}
	}

	public override AttributeCollection Attributes => Inner.Attributes;

	public override string Category => Inner.Category;

	public override Type ComponentType => Inner.ComponentType;

	public override TypeConverter Converter => Inner.Converter;

	public override string Description => Inner.Description;

	public override bool DesignTimeOnly => Inner.DesignTimeOnly;

	public override string DisplayName => Inner.DisplayName;

	public override bool IsBrowsable => Inner.IsBrowsable;

	public override bool IsLocalizable => Inner.IsLocalizable;

	public override bool IsReadOnly => Inner.IsReadOnly;

	public override string Name => Inner.Name;

	public override Type PropertyType => Inner.PropertyType;

	/// <summary>
	/// Declared with new, not override, so callers holding a PropertyDescriptor reference get the
	/// base value, not the inner one.
	/// </summary>
	public new DesignerSerializationVisibility SerializationVisibility => Inner.SerializationVisibility;

	/// <summary>
	/// Always true, whatever the inner descriptor reports.
	/// </summary>
	public override bool SupportsChangeEvents => true;

	internal WrappedPropertyDescriptor(PropertyDescriptor inner)
		: base(inner)
	{
		Inner = inner;
	}

	public override void AddValueChanged(object component, EventHandler handler)
	{
		Inner.AddValueChanged(component, handler);
	}

	public override bool CanResetValue(object component)
	{
		return Inner.CanResetValue(component);
	}

	public override object GetEditor(Type editorBaseType)
	{
		return Inner.GetEditor(editorBaseType);
	}

	public override object GetValue(object component)
	{
		return Inner.GetValue(component);
	}

	public override void RemoveValueChanged(object component, EventHandler handler)
	{
		Inner.RemoveValueChanged(component, handler);
	}

	public override void ResetValue(object component)
	{
		Inner.ResetValue(component);
	}

	public override void SetValue(object component, object value)
	{
		Inner.SetValue(component, value);
	}

	public override bool ShouldSerializeValue(object component)
	{
		return Inner.ShouldSerializeValue(component);
	}
}
