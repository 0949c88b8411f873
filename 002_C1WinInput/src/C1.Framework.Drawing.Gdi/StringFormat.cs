/*
 * Holds text layout settings: horizontal and line alignment, format flags, hotkey prefix handling,
 * trimming and tab stops. Constructors that don't take a setting leave it at its enum or numeric
 * default. The tab stop array is copied on the way in and on the way out, so no two instances or
 * callers share it.
 */
using System;
namespace C1.Framework.Drawing.Gdi
{
	public sealed class StringFormat : ICloneable
	{
		#region Fields
		private StringAlignment alignment;
		private StringAlignment lineAlignment;
		private StringFormatFlags formatFlags;
		private HotkeyPrefix hotkeyPrefix;
		private StringTrimming trimming;
		private int firstTabOffset;
		private TabUnit tabUnit;
		/// <summary>
		/// Starts as an empty array rather than null, so GetTabStops and the copy constructor can
		/// clone it without a null check.
		/// </summary>
		private int[] tabStops = new int[0];
		#endregion

		#region Constructors
		public StringFormat()
			: this(StringAlignment.Near, StringAlignment.Near, StringFormatFlags.Nothing)
		{
		}

		public StringFormat(StringFormatFlags formatFlags)
			: this(StringAlignment.Near, StringAlignment.Near, formatFlags)
		{
		}

		public StringFormat(StringAlignment alignment, StringAlignment lineAlignment,
			StringFormatFlags formatFlags)
		{
			this.alignment = alignment;
			this.lineAlignment = lineAlignment;
			this.formatFlags = formatFlags;
		}

		public StringFormat(StringFormat stringFormat)
		{
			alignment = stringFormat.alignment;
			lineAlignment = stringFormat.lineAlignment;
			formatFlags = stringFormat.formatFlags;
			hotkeyPrefix = stringFormat.hotkeyPrefix;
			trimming = stringFormat.trimming;
			firstTabOffset = stringFormat.firstTabOffset;
			tabUnit = stringFormat.tabUnit;
			// Clones the array so that later tab stop changes on either instance don't show up in
			// the other.
			tabStops = (int[])stringFormat.tabStops.Clone();
		}
		#endregion

		#region Properties
		public StringAlignment Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		public StringAlignment LineAlignment
		{
			get { return lineAlignment; }
			set { lineAlignment = value; }
		}

		public StringFormatFlags FormatFlags
		{
			get { return formatFlags; }
			set { formatFlags = value; }
		}

		public HotkeyPrefix HotkeyPrefix
		{
			get { return hotkeyPrefix; }
			set { hotkeyPrefix = value; }
		}

		public StringTrimming Trimming
		{
			get { return trimming; }
			set { trimming = value; }
		}

		public int[] GetTabStops(out int firstTabOffset, out TabUnit tabUnit)
		{
			firstTabOffset = this.firstTabOffset;
			tabUnit = this.tabUnit;

			return (int[])tabStops.Clone();
		}

		public void SetTabStops(int firstTabOffset,
			int[] tabStops, TabUnit tabUnit)
		{
			this.firstTabOffset = firstTabOffset;
			this.tabUnit = tabUnit;
			// A null argument is stored as an empty array, which keeps the field non-null for the
			// clones in GetTabStops and the copy constructor.
			this.tabStops = tabStops == null ? new int[0] : (int[])tabStops.Clone();
		}

		public object Clone()
		{
			return new StringFormat(this);
		}
		#endregion
	}
}
