using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace C1.Win.Input
{
	/// <summary>
	/// Shows a flags enum property as one bool sub-property per member, plus a filtered list of
	/// standard values. Each row of valueInfo is: enum value, FlagKind, bool for a parenthesized
	/// item, description, and an optional ItemRole. Row order sets display order.
	/// </summary>
	class FlagsConverter : EnumConverter
	{
		public FlagsConverter(Type type)
			: base(type)
		{
		}

		public FlagsConverter(Type type, object[,] valueInfo)
			: base(type)
		{
			_valueInfo = valueInfo;
		}

		private object[,] _valueInfo;
		private StandardValuesCollection _standardValues;

		/// <summary>
		/// The key is the instance hash code in invariant digits followed by the property name; for
		/// example, 1234 and "Flags" give "1234Flags".
		/// </summary>
		internal static string CalcHashKey(object instance, PropertyDescriptor pd)
		{
			return instance.GetHashCode().ToString(CultureInfo.InvariantCulture) + pd.Name;
		}

		/// <summary>
		/// Only properties that pass the FlagsAttribute filter are found. An unknown name throws
		/// instead of returning null.
		/// </summary>
		internal static IUpdateValidator NewUpdateValidator(FlagsHost instance, string propertyName)
		{
			PropertyDescriptor pd = TypeDescriptor.GetProperties(instance, new Attribute[] { new FlagsAttribute() }, false).Find(propertyName, false);
			if (pd != null)
				return new FlagsPropertyOwner(instance, pd);

			throw new Exception(string.Format(CultureInfo.InvariantCulture, "Property {0} is not found in the control.", propertyName));
		}

		/// <summary>
		/// Gets a value indicating whether this object supports properties.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>
		///   <c>true</c> if <see cref="GetProperties"/> should be called to find the properties of this object; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Without a context the result is always false. Without valueInfo every member is
			// shown. Otherwise at least one Visible or Read row is needed.
			if (context != null)
			{
				if (_valueInfo == null)
					return true;
				int length = _valueInfo.GetLength(0);
				for (int i = 0; i < length; i++)
				{
					FlagKind filter = (FlagKind)_valueInfo[i, 1];
					if (filter == FlagKind.Visible || filter == FlagKind.Read)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets a collection of properties for the type of object specified by the value parameter.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="value">An <see cref="object"/> that specifies the type of object to get the properties for.</param>
		/// <param name="attributes">An array of <see cref="Attribute"/> that is used as a filter.</param>		
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			if (context != null)
			{
				object instance = context.Instance;
				// A multiple selection gives an object[] instance; no sub-properties are offered
				// for it.
				if (instance != null && !(instance is object[]))
				{
					PropertyDescriptor pd = context.PropertyDescriptor;
					if (pd.Attributes.Contains(attributes))
					{
						FlagsHost host = instance as FlagsHost;
						if (host != null)
						{
							FlagsPropertyOwner handler = host.GetValidationRuleChangeHandler(pd.Name) as FlagsPropertyOwner;
							if (handler != null)
							{
								// Descriptors are filtered and ordered only once per handler. With
								// no _valueInfo, the unfiltered set built by the
								// FlagsPropertyOwner constructor is kept.
								if (!handler.IsInitialized)
								{
									if (_valueInfo != null)
									{
										handler.ValueInfo = _valueInfo;
										handler.RebuildDescriptors();
									}
									handler.IsInitialized = true;
								}
								return handler.PropertyDescriptors;
							}
						}
					}
				}
			}
			return PropertyDescriptorCollection.Empty;
		}

		/// <summary>
		/// Indicates whether this object supports a standard set of values that can be picked from a list.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>
		///   <c>true</c> if <see cref="GetStandardValues"/> should be called to find a common set of values the object supports; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// A dropdown is offered only if at least one row is Visible or Edit.
			if (context != null && _valueInfo != null)
			{
				int length = _valueInfo.GetLength(0);
				for (int i = 0; i < length; i++)
				{
					FlagKind filter = (FlagKind)_valueInfo[i, 1];
					if (filter == FlagKind.Visible || filter == FlagKind.Edit)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Indicates whether the value list from <see cref="GetStandardValues"/> is an exclusive list.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>
		///   <c>true</c> if the <see cref="StandardValuesCollection"/> returned from <see cref="GetStandardValues"/> is an exclusive list of possible values; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive, so values outside the list, such as combined flags, can still be
			// typed.
			return false; 
		}

		/// <summary>
		/// Gets a collection of standard values for the data type this type converter is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.
		///  This parameter or properties of this parameter can be null.
		/// </param>
		/// <returns>
		///   <see cref="StandardValuesCollection"/> that holds a standard set of valid values, or <c>null</c> if the data type does not support a standard set of values.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list is cached on the first call that has a context. This relies on the
			// converter always serving the same property type.
			if (_standardValues == null && context != null && _valueInfo != null)
			{
				Array values = Enum.GetValues(context.PropertyDescriptor.PropertyType);
				int length = values.Length;
				ArrayList ordered = new ArrayList(length);
				int[] orders = new int[length];
				int rows = _valueInfo.GetLength(0);
				for (int i = 0; i < length; i++)
				{
					object intValue = values.GetValue(i);
					for (int j = 0; j < rows; j++)
					{
						// Only the first row matching a value counts. Values with no row, or whose
						// row is neither Visible nor Edit, are left out.
						if (intValue.Equals(_valueInfo[j, 0]))
						{
							FlagKind filter = (FlagKind)_valueInfo[j, 1];
							if (filter == FlagKind.Visible || filter == FlagKind.Edit)
							{
								// orders[k] holds the table row of the k-th kept value, so row
								// order drives the list order.
								orders[ordered.Count] = j;
								ordered.Add(intValue);
							}
							break;
						}
					}
				}
				rows = ordered.Count;
				// Compare-and-swap passes with gaps from rows/2 down to 1 move values toward
				// ascending row order. ordered and orders are swapped together so they stay
				// paired. With fewer than two values, no pass runs.
				for (int gap = rows >> 1; gap > 0; gap--)
				{
					int p = 0;
					for (int i = gap; i < rows; i++, p++)
					{
						if (orders[p] > orders[i])
						{
							object tempOrdered = ordered[p];
							int tempOrders = orders[p];
							ordered[p] = ordered[i];
							orders[p] = orders[i];
							ordered[i] = tempOrdered;
							orders[i] = tempOrders;
						}
					}
				}
				_standardValues = new StandardValuesCollection(ordered);
			}
			return _standardValues;
		}
	}
}

/// <summary>
/// A bool sub-property for one enum member. Reads and writes go through basePropertyDescriptor on
/// the captured instance, and the instance arguments are ignored.
/// </summary>
sealed class FlagPropertyDescriptor : PropertyDescriptor
{
	object instance;
	PropertyDescriptor basePropertyDescriptor;
	internal string valueName;
	internal string displayNameText;
	internal string descriptionText;
	internal object value;
	internal object fallbackValue;

	long maskvalue;
	bool not;
	long notmaskvalue;

	FlagsPropertyOwner handler;

	internal FlagPropertyDescriptor(object instance, PropertyDescriptor basePropertyDescriptor, string name, object value, object unequalValue, Attribute[] attributes, FlagsPropertyOwner handler)
		: base(name, attributes)
	{
		this.instance = instance;
		this.basePropertyDescriptor = basePropertyDescriptor;
		this.valueName = name;
		this.value = value;
		// The member's bits as a long. A zero member is handled apart: it is true only when the
		// whole value is 0.
		maskvalue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
		this.handler = handler;
		// unequalValue is the property's DefaultValue. When one exists, `not` makes reset and
		// serialization depend on whether this flag differs from it.
		if (unequalValue != null)
		{
			notmaskvalue = Convert.ToInt64(unequalValue, CultureInfo.InvariantCulture);
			not = true;
		}
	}

	/// <summary>
	/// Null and DBNull count as no flags set.
	/// </summary>
	long GetMaskValue(object value)
	{
		if (value != null && !(value is DBNull))
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		return 0;
	}

	/// <summary>
	/// When overridden in a derived class, gets the type of the component this property is bound to.
	/// </summary>
	/// <returns>A <see cref="Type"/> that represents the type of component this property is bound to. When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)"/> methods are invoked, the object specified might be an instance of this type.
	/// </returns>
	public override Type ComponentType
	{
		get { return basePropertyDescriptor.ComponentType; }
	}

	/// <summary>
	/// Gets the description of the member, as specified in the <see cref="DescriptionAttribute"/>.
	/// </summary>
	/// <returns>The description of the member. If there is no <see cref="DescriptionAttribute"/>, the property value is set to the default, which is an empty string ("").
	/// </returns>
	public override string Description
	{
		get { return descriptionText; }
	}

	/// <summary>
	/// Gets whether this member should be set only at design time, as specified in the <see cref="DesignOnlyAttribute"/>.
	/// </summary>
	/// <returns>true if this member should be set only at design time; otherwise, false.
	/// </returns>
	public override bool DesignTimeOnly
	{
		get { return basePropertyDescriptor.DesignTimeOnly; }
	}

	/// <summary>
	/// Gets the name that can be displayed in a window, such as a Properties window.
	/// </summary>
	/// <returns>The name to display for the member.
	/// </returns>
	public override string DisplayName
	{
		get
		{
			// RebuildDescriptors sets displayNameText to "(Name)" for parenthesized rows;
			// otherwise the member name is shown.
			return (displayNameText == null) ? Name : displayNameText;
		}
	}

	/// <summary>
	/// Gets the name of the member.
	/// </summary>
	/// <returns>The name of the member.
	/// </returns>
	public override string Name
	{
		get
		{
			return this.valueName;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this property is read-only.
	/// </summary>
	/// <returns>true if the property is read-only; otherwise, false.
	/// </returns>
	public override bool IsReadOnly
	{
		get
		{
			// Read-only state follows the browsable property of the same name if the instance's
			// converter offers properties without a context. Otherwise the base property decides.
			TypeConverter converter = TypeDescriptor.GetConverter(instance.GetType());
			if (converter != null && converter.GetPropertiesSupported(null))
			{
				PropertyDescriptor current = converter.GetProperties(null, instance, new Attribute[] { BrowsableAttribute.Yes }).Find(basePropertyDescriptor.Name, false);
				if (current != null)
					return current.IsReadOnly;
			}
			return basePropertyDescriptor.IsReadOnly;
		}
	}

	/// <summary>
	/// When overridden in a derived class, gets the type of the property.
	/// </summary>
	/// <returns>A <see cref="Type"/> that represents the type of the property.
	/// </returns>
	public override Type PropertyType
	{
		get { return typeof(bool); }
	}

	/// <summary>
	/// True when this flag's state differs from the default. Example: mask 4, default 0, value 5
	/// gives true. For a zero member, it is true when exactly one of the value and the default is
	/// 0.
	/// </summary>
	bool IsValueChanged()
	{
		long value = GetMaskValue(basePropertyDescriptor.GetValue(instance));
		
		if (maskvalue == 0)
			return value != 0 && notmaskvalue == 0 || value == 0 && notmaskvalue != 0;
		
		return (value & maskvalue) == 0 && (notmaskvalue & maskvalue) == maskvalue ||
			(value & maskvalue) == maskvalue && (notmaskvalue & maskvalue) == 0;
	}

	/// <summary>
	///  When overridden in a derived class, returns whether resetting an object changes its value.
	/// </summary>
	/// <param name="instance">The <see cref="object"/> to test for reset capability.
	/// </param>
	/// <returns>true if resetting the component changes its value; otherwise, false.
	/// </returns>
	public override bool CanResetValue(object instance)
	{
		// With a default present, reset is offered only while this flag differs from it.
		bool ok = basePropertyDescriptor.CanResetValue(this.instance);
		if (ok && this.not)
			return IsValueChanged();
		return ok;
	}

	/// <summary>
	/// When overridden in a derived class, gets the current value of the property on a component.
	/// </summary>
	/// <param name="instance">The component with the property for which to retrieve the value.
	/// </param>
	/// <returns>The value of a property for a given component.
	/// </returns>
	public override object GetValue(object instance)
	{
		// Every mask bit must be set: with mask 6, value 7 gives true and value 2 gives false.
		long value = GetMaskValue(basePropertyDescriptor.GetValue(this.instance));
		if (maskvalue != 0)
			return (value & maskvalue) == maskvalue;
		else
			return (value == 0);
	}

	/// <summary>
	/// IsPendingCheck is cleared during the write, so notifications raised by the set itself are
	/// not suppressed. Afterwards LastValue and IsPendingCheck let ValueChanged skip one later echo
	/// of the old value.
	/// </summary>
	private void SetFlagsValue(long value, object oldValue)
	{
		handler.IsPendingCheck = false;
		// Parsing the decimal string rebuilds the enum, including combinations that have no name.
		basePropertyDescriptor.SetValue(this.instance, Enum.Parse(basePropertyDescriptor.PropertyType, value.ToString(CultureInfo.InvariantCulture)));
		handler.LastValue = oldValue;
		handler.IsPendingCheck = true;
	}

	/// <summary>
	/// When overridden in a derived class, resets the value for this property of the component.
	/// </summary>
	/// <param name="instance">The component with the property value that is to be reset to the default value.
	/// </param>
	public override void ResetValue(object instance)
	{
		// Flips this flag's bit. CanResetValue allows a reset only while the bit differs from the
		// default, so the flip lands on the default's bit. A zero member takes the whole default
		// value.
		if (not)
		{
			object oldValue = basePropertyDescriptor.GetValue(this.instance);
			if (maskvalue == 0)
			{
				SetFlagsValue(notmaskvalue, oldValue);
			}
			else
			{
				long value = GetMaskValue(oldValue);
				if ((value & maskvalue) == 0)
					value |= maskvalue;
				else
					value &= ~maskvalue;
				SetFlagsValue(value, oldValue);
			}
		}
		else
		{
			// Without a default, the whole enum property is reset, not just this flag.
			basePropertyDescriptor.ResetValue(this.instance);
		}
	}

	/// <summary>
	/// When overridden in a derived class, sets the value of the component to a different value.
	/// </summary>
	/// <param name="instance">The component with the property value that is to be set.
	/// </param>
	/// <param name="value">The new value.
	/// </param>
	public override void SetValue(object instance, object value)
	{
		object oldValue = basePropertyDescriptor.GetValue(this.instance);
		long oldLongvalue = GetMaskValue(oldValue);
		long targetLongvalue = oldLongvalue;
		// Example: old value 5 with mask 2 set to true gives 7; old value 5 with mask 4 set to
		// false gives 1.
		if (maskvalue != 0)
		{
			if ((bool)value)
				targetLongvalue |= maskvalue;
			else
				targetLongvalue &= ~maskvalue;
		}
		else
		{
			// For a zero member, true clears all flags. False restores fallbackValue if a Toggle
			// row supplied one; otherwise the value is left unchanged.
			if ((bool)value)
				targetLongvalue = 0;
			else if (fallbackValue != null)
				targetLongvalue = GetMaskValue(fallbackValue);
		}
		// Writing only on a real change keeps the LastValue bookkeeping from being armed for
		// nothing.
		if (targetLongvalue != oldLongvalue)
		{
			SetFlagsValue(targetLongvalue, oldValue);
		}
	}

	/// <summary>
	/// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
	/// </summary>
	/// <param name="instance">The component with the property to be examined for persistence.
	/// </param>
	/// <returns>true if the property should be persisted; otherwise, false.
	/// </returns>
	public override bool ShouldSerializeValue(object instance)
	{
		bool ok = basePropertyDescriptor.ShouldSerializeValue(this.instance);
		if (ok && this.not)
		{
			return IsValueChanged();
		}
		return ok;
	}
}

/// <summary>
/// Owns the sub-property descriptors of one flags property on one instance. It also filters
/// ValueChanged notifications that echo its own writes.
/// </summary>
class FlagsPropertyOwner : IUpdateValidator
{
	internal bool IsInitialized;
	internal PropertyDescriptorCollection PropertyDescriptors;
	internal object[,] ValueInfo;
	internal bool IsPendingCheck;
	internal object LastValue;

	PropertyDescriptor pd;
	object instance;

	internal FlagsPropertyOwner(object instance, PropertyDescriptor pd)
	{
		this.pd = pd;
		this.instance = instance;
		object defaultValue = null;
		Type type = pd.PropertyType;
		ArrayList attributes = new ArrayList();
		// Only these four attribute kinds reach the sub-properties. A DefaultValue counts only
		// when its value has exactly the property's enum type.
		foreach (Attribute attribute in pd.Attributes)
		{
			if (attribute is BrowsableAttribute ||
							attribute is CategoryAttribute ||
							attribute is CLSCompliantAttribute ||
							attribute is MergablePropertyAttribute)
				attributes.Add(attribute);
			else if (attribute is DefaultValueAttribute)
			{
				DefaultValueAttribute dv = (DefaultValueAttribute)attribute;
				if (dv.Value != null && dv.Value.GetType() == type)
					defaultValue = dv.Value;
			}
		}

		// Repaint lets the grid refresh sibling flags after one of them changes.
		attributes.Add(new RefreshPropertiesAttribute(RefreshProperties.Repaint));
		Attribute[] attrs = new Attribute[attributes.Count];
		attributes.CopyTo(attrs, 0);

		// GetNames and GetValues return the same member order, so names[i] pairs with values[i].
		string[] names = Enum.GetNames(type);
		Array values = Enum.GetValues(type);
		PropertyDescriptor[] subpds = new PropertyDescriptor[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			subpds[i] = new FlagPropertyDescriptor(instance, pd, names[i], values.GetValue(i), defaultValue, attrs, this);
		}
		PropertyDescriptors = new PropertyDescriptorCollection(subpds);
	}

	/// <summary>
	/// Rows marked Edit or None hide their member. Other matching rows set the order, the
	/// parenthesized name, the description and the Toggle fallback. Members without a row keep
	/// order 1000+i, after the table rows.
	/// </summary>
	internal void RebuildDescriptors()
	{
		int length = PropertyDescriptors.Count;
		ArrayList ordered = new ArrayList(length);
		bool[] visible = new bool[length];
		int[] orders = new int[length];
		int filters = ValueInfo.GetLength(0);
		for (int i = 0; i < PropertyDescriptors.Count; i++)
		{
			bool visibleFlag = true;
			// index is the slot in ordered, so visible and orders follow the kept descriptors, not
			// i. A hidden member's slot is overwritten by the next one.
			int index = ordered.Count;
			orders[index] = 1000 + i;
			visible[index] = false;
			FlagPropertyDescriptor rd = (FlagPropertyDescriptor)PropertyDescriptors[i];
			for (int j = 0; j < filters; j++)
			{
				if (rd.value.Equals(ValueInfo[j, 0]))
				{
					FlagKind filter = (FlagKind)ValueInfo[j, 1];
					if (filter == FlagKind.Edit || filter == FlagKind.None)
					{
						visibleFlag = false;
						break;
					}
					else
					{
						orders[index] = j;
						// Column 2 marks an item that is shown as "(Name)" and sorted ahead of the
						// others below.
						if ((bool)ValueInfo[j, 2])
						{
							visible[index] = true;
							rd.displayNameText = string.Format(CultureInfo.InvariantCulture, "({0})", rd.valueName);
						}
						rd.descriptionText = (string)ValueInfo[j, 3];
						// A Toggle row takes its fallback from the first Fallback row; SetValue
						// uses it when a zero member is set to false.
						if (GetFilter(j) == ItemRole.Toggle)
						{
							for (int k = 0; k < filters; k++)
							{
								if (GetFilter(k) == ItemRole.Fallback)
								{
									rd.fallbackValue = ValueInfo[k, 0];
									break;
								}
							}
						}
						break;
					}
				}
			}
			if (visibleFlag)
			{
				ordered.Add(rd);
			}
		}

		int count = ordered.Count;
		PropertyDescriptor[] pds = new PropertyDescriptor[count];
		ordered.CopyTo(pds);

		string[] names = new string[count];
		for (int i = 0; i < count; i++)
		{
			names[i] = pds[i].Name;
		}

		// Gap passes as in GetStandardValues, keyed on visible first (true first) and then order.
		// Only names is permuted; Sort(names) then applies it.
		for (int interval = count >> 1; interval > 0; interval--)
		{
			int x = 0;
			for (int i = interval; i < count; i++, x++)
			{
				if ((!visible[x] && visible[i]) || (visible[x] == visible[i] && orders[x] > orders[i]))
				{
					bool tempVisible = visible[x];
					int tempOrder = orders[x];
					string tempName = names[x];
					visible[x] = visible[i];
					orders[x] = orders[i];
					names[x] = names[i];
					visible[i] = tempVisible;
					orders[i] = tempOrder;
					names[i] = tempName;
				}
			}
		}
		// Sort(names) orders the descriptors by this name array, not alphabetically.
		PropertyDescriptors = new PropertyDescriptorCollection(pds).Sort(names);
	}

	bool IUpdateValidator.ValueChanged(object sender, object value)
	{
		bool result = true;
		// Returns false when the value is the sender, or when it equals the value from before a
		// SetFlagsValue write. Each call clears the pending check, so only the first notification
		// after a write can be skipped.
		if (value == sender || (IsPendingCheck && value.Equals(LastValue)))
			result = false;
		IsPendingCheck = false;
		return result;
	}

	private ItemRole GetFilter(int row)
	{
		// Column 4 is optional; a table with four columns or fewer, or a null cell, means Default.
		if (ValueInfo.GetLength(1) <= 4 || ValueInfo[row, 4] == null)
			return ItemRole.Default;
		return (ItemRole)ValueInfo[row, 4];
	}
}
