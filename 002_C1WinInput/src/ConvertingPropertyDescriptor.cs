/*
 * Wraps a property descriptor so that reads pass the inner value through the second converter and
 * writes pass through the first, with the property exposed as type object.
 */
using System;
using System.ComponentModel;

internal class ConvertingPropertyDescriptor : WrappedPropertyDescriptor
{
	private ValueConverter _convert;

	private ValueConverter _convertBack;

	public override Type PropertyType => typeof(object);

	internal ConvertingPropertyDescriptor(PropertyDescriptor inner, ValueConverter convert, ValueConverter convertBack)
		: base(inner)
	{
		_convert = convert;
		_convertBack = convertBack;
	}

	public override object GetValue(object component)
	{
		return _convertBack.Invoke(Inner.GetValue(component));
	}

	public override void SetValue(object component, object value)
	{
		object currentValue = Inner.GetValue(component);
		// Writing null or DBNull over a current null or DBNull is ignored, so no conversion runs
		// and the inner setter is not called.
		if (currentValue == null || currentValue is DBNull)
		{
			if (value == null || value is DBNull)
			{
				return;
			}
		}
		object convertedValue = _convert.Invoke(value);
		Inner.SetValue(component, convertedValue);
	}
}
