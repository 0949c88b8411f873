/*
 * Static helpers for the input controls: a null/DBNull test, a value comparison that matches
 * numbers of different types by value, HTML-encoded template formatting from a data row or an
 * object's properties, mapping ContentAlignment to a pair of visual-style alignments, and setting
 * an edit control's margins through a window message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal static class ValueHelpers
{
	internal static bool IsNullOrDbNull(object value)
	{
		if (value != null)
		{
			return value is DBNull;
		}
		return true;
	}

	/// <summary>
	/// Both null gives false and exactly one null gives true. Two numbers compare by value, so int
	/// 1 and double 1.0 are equal, and NaN equals NaN. Any other pair uses object.Equals.
	/// </summary>
	internal static bool AreValuesDifferent(object first, object second)
	{
		bool hasFirst = first != null;
		bool hasSecond = second != null;
		if (hasFirst && hasSecond)
		{
			if (TypeExtensions.IsNumericType(second.GetType()) && TypeExtensions.IsNumericType(first.GetType()))
			{
				double firstNumber = Convert.ToDouble(first);
				double secondNumber = Convert.ToDouble(second);
				bool firstIsNaN = double.IsNaN(firstNumber);
				bool secondIsNaN = double.IsNaN(secondNumber);
				if (secondIsNaN && firstIsNaN)
				{
					return false;
				}
				if (secondIsNaN || firstIsNaN)
				{
					return true;
				}
				// These are the decimal limits as doubles; a value outside them cannot be
				// converted to decimal, so such a pair is compared as doubles.
				double minDecimal = Convert.ToDouble(-79228162514264337593543950335m);
				double maxDecimal = Convert.ToDouble(79228162514264337593543950335m);
				if (firstNumber < minDecimal || firstNumber > maxDecimal || secondNumber < minDecimal || secondNumber > maxDecimal)
				{
					return Math.Abs(firstNumber - secondNumber) > 0.0;
				}
				return Convert.ToDecimal(second) != Convert.ToDecimal(first);
			}
			return !object.Equals(second, first);
		}
		return !(hasFirst == hasSecond);
	}

	/// <summary>
	/// "{0}" receives the encoded text. Each column or property name found in the template is
	/// replaced by the next argument index, e.g. "{0} - {Name}" becomes "{0} - {1}". Without "{0}",
	/// the first matched field takes index 0.
	/// </summary>
	internal static string FormatTemplate(object item, string text, string template)
	{
		List<object> args = new List<object>();
		if (template.Contains("{0}"))
		{
			args.Add(WebUtility.HtmlEncode(Convert.ToString(text)));
		}
		string format = template;
		if (item is DataRow dataRow)
		{
			foreach (DataColumn column in dataRow.Table.Columns)
			{
				string columnName = column.ColumnName ?? "";
				if (template.Contains(columnName))
				{
					format = format.Replace(columnName, $"{args.Count}");
					args.Add(WebUtility.HtmlEncode(Convert.ToString(dataRow[column.ColumnName])));
				}
			}
		}
		else
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
			foreach (PropertyDescriptor property in properties)
			{
				string propertyName = property.Name ?? "";
				if (template.Contains(propertyName))
				{
					format = format.Replace(propertyName, $"{args.Count}");
					args.Add(WebUtility.HtmlEncode(Convert.ToString(property.GetValue(item))));
				}
			}
		}
		return string.Format(format, args.ToArray());
	}

	internal static string FormatSingle(string value, string format)
	{
		return string.Format(format, value);
	}

	/// <summary>
	/// MiddleLeft and any value not listed fall to the default (Left, Center).
	/// </summary>
	internal static (HorizontalAlignment, VerticalAlignment) ToAlignments(System.Drawing.ContentAlignment alignment)
	{
		return alignment switch
		{
			System.Drawing.ContentAlignment.MiddleCenter => (HorizontalAlignment.Center, VerticalAlignment.Center), 
			System.Drawing.ContentAlignment.MiddleRight => (HorizontalAlignment.Right, VerticalAlignment.Center), 
			System.Drawing.ContentAlignment.TopLeft => (HorizontalAlignment.Left, VerticalAlignment.Top), 
			System.Drawing.ContentAlignment.BottomCenter => (HorizontalAlignment.Center, VerticalAlignment.Bottom), 
			System.Drawing.ContentAlignment.BottomRight => (HorizontalAlignment.Right, VerticalAlignment.Bottom), 
			System.Drawing.ContentAlignment.BottomLeft => (HorizontalAlignment.Left, VerticalAlignment.Bottom), 
			System.Drawing.ContentAlignment.TopCenter => (HorizontalAlignment.Center, VerticalAlignment.Top), 
			System.Drawing.ContentAlignment.TopRight => (HorizontalAlignment.Right, VerticalAlignment.Top), 
			_ => (HorizontalAlignment.Left, VerticalAlignment.Center), 
		};
	}

	internal static void SetEditMargins(Control control, int margin)
	{
		// The same margin is packed into the high and low 16 bits, e.g. 4 becomes 0x00040004.
		C1.Util.Win.Win32.SendMessage(control.Handle, 211, (nint)3, (nint)(margin << 16 | margin));
	}
}
