/*
 * Static helpers for the ribbon code: Windows version checks, color and font text conversion,
 * shortcut key text in both directions, nine- and three-slice image drawing, cropping frames out
 * of image strips, splitting a caption into two balanced parts, mnemonic handling, window focus
 * and z-order utilities, argument exceptions and a luminance test. The static constructor runs
 * once before first use. It records the Windows version and fills the key-name tables that
 * KeysToString and StringToKeys both read. DrawNineSlice hands off to the horizontal or vertical
 * three-slice method when one dimension of the target already matches the image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using C1.Util.Win;
using C1.Win.Localization;
using C1.Win.SuperTooltip;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal static class UiHelper
	{
		/// <summary>
		/// Set once by the static constructor; its Build part holds the OS build number, which the
		/// Windows 10 checks compare.
		/// </summary>
		static readonly Version _windowsVersion;
		private static TypeConverter colorConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));
		private static TypeConverter fontConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font));
		/// <summary>
		/// Key names in insertion order. KeysToString scans this list, so its order decides the
		/// order modifiers are written (Ctrl, then Alt, then Shift) and which name is used for a
		/// key.
		/// </summary>
		private static List<string> keyNames;
		/// <summary>
		/// Maps each key name to its Keys value; StringToKeys looks names up here by exact match
		/// before falling back to the enum names.
		/// </summary>
		private static IDictionary valuesMap;

		#region Windows version

		internal static bool IsWinXpOrLater
		{
			get
			{
				return _windowsVersion.Major > 5 || (_windowsVersion.Major == 5 && _windowsVersion.Minor >= 1 && _windowsVersion.MajorRevision >= 1);
			}
		}

		internal static bool IsVistaOrLater
		{
			get
			{
				return _windowsVersion.Major >= 6;
			}
		}

		internal static bool IsWindows7OrLater
		{
			get
			{
				return _windowsVersion.Major > 6 || (_windowsVersion.Major == 6 && _windowsVersion.Minor >= 1);
			}
		}

		internal static bool IsWindows8OrLater
		{
			get
			{
				return _windowsVersion.Major > 6 || (_windowsVersion.Major == 6 && _windowsVersion.Minor >= 2);
			}
		}

		// Check for:
		// Windows 10  1803 Update  (2018 April Updated)			10.0.17134
		// Check for all revisions of Windows 10 version
		internal static bool IsWindows10V1803OrLater
		{
			get
			{
				// Example: 10.0.17763 passes through Build and 10.0.16299 fails; any 10.x with
				// Minor above 0, or any Major above 10, also passes.
				return (_windowsVersion.Major == 10) && (_windowsVersion.Build >= 17134 || _windowsVersion.Minor > 0) || (_windowsVersion.Major > 10);
			}
		}

		// Windows 10  1607 Update	(Anniversary Update)		10.0.14393
		internal static bool IsWindows10V1607OrLater
		{
			get
			{
				return (_windowsVersion.Major == 10) && (_windowsVersion.Build >= 14393 || _windowsVersion.Minor > 0) || (_windowsVersion.Major > 10);
			}
		}

		#endregion Windows version

		internal static string ColorToString(Color color)
		{
			// Invariant culture makes the text independent of the current culture, so a string
			// written here reads back the same through StringToColor.
			return colorConverter.ConvertToString(null, CultureInfo.InvariantCulture, color);
		}

		internal static Color StringToColor(string colorString)
		{
			return (Color)colorConverter.ConvertFromString(null, CultureInfo.InvariantCulture, colorString);
		}

		internal static string FontToString(Font font)
		{
			// Uses the invariant culture, as the color methods do, so StringToFont can read the
			// text back independent of the current culture.
			return fontConverter.ConvertToString(null, CultureInfo.InvariantCulture, font);
		}

		internal static Font StringToFont(string fontString)
		{
			return (Font)fontConverter.ConvertFromString(null, CultureInfo.InvariantCulture, fontString);
		}

		#region Key utilities

		/// <summary>
		/// Registers a name in both tables: the list keeps the order and the map gives the value.
		/// </summary>
		private static void Add(string s, Keys k) 
		{ 
			valuesMap[s] = k; 
			keyNames.Add(s); 
		}
		
		static UiHelper()
		{
			Win32.OSVERSIONINFOEX versionInfo = new Win32.OSVERSIONINFOEX();
			versionInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(Win32.OSVERSIONINFOEX));
			// RtlGetVersion returns 0 on success and fills the structure with the version reported
			// by the system; any other status falls back to Environment.OSVersion.
			if (Win32.RtlGetVersion(ref versionInfo) == 0)
			{
				// The build number goes into the third field (Version.Build) and Revision is 0.
				_windowsVersion = new Version((int)versionInfo.dwMajorVersion, (int)versionInfo.dwMinorVersion, (int)versionInfo.dwBuildNumber, 0);
			}
			else
			{
				_windowsVersion = Environment.OSVersion.Version;
			}

			// Both tables must exist before the Add calls below fill them.
			valuesMap = new Hashtable(34);
			keyNames = new List<string>(34);
			
			Add("Enter", Keys.Enter);

			Add("F12",   Keys.F12);
			Add("F11",   Keys.F11);
			Add("F10",   Keys.F10);

			Add("End",   Keys.End);
			Add("Ctrl",  Keys.Control);
			Add("F8",    Keys.F8);
			Add("F9",    Keys.F9);

			Add("Alt",   Keys.Alt);
			Add("F4",    Keys.F4);
			Add("F5",    Keys.F5);
			Add("F6",    Keys.F6);

			Add("F7",    Keys.F7);
			Add("F1",    Keys.F1);
			Add("F2",    Keys.F2);
			Add("F3",    Keys.F3);

			Add("PgDn",  Keys.PageDown);
			Add("Ins",   Keys.Insert);
			Add("Home",  Keys.Home);
			Add("Del",   Keys.Delete);

			Add("Shift", Keys.Shift);
			Add("PgUp",  Keys.PageUp);
			Add("Back",  Keys.Back);
			Add("0",	 Keys.D0);

			Add("1",	 Keys.D1);
			Add("2",	 Keys.D2);
			Add("3",	 Keys.D3);
			Add("4",	 Keys.D4);
			
			Add("5",	 Keys.D5);
			Add("6",	 Keys.D6);
			Add("7",	 Keys.D7);
			Add("8",	 Keys.D8);

			Add("9",	 Keys.D9);
		}
		
		/// <summary>
		/// Returns string representation of a <see cref="Keys"/> value.
		/// </summary>
		/// <param name="k">The key value.</param>
		/// <returns>String representation of the key value.</returns>
		internal static string KeysToString(Keys k) 
		{
			StringBuilder sb = new StringBuilder(32);
			// Modifier bits and key code are handled separately: first the modifier names, then
			// one key name.
			Keys mod = k & Keys.Modifiers;
			bool several = false;
			List<string> names = keyNames;

			for (int i = 0; i < names.Count; i++)
			{
				string name = names[i];
				// Only the Ctrl, Alt and Shift entries carry modifier bits, so only they can match
				// here. Example: Control|Shift|F5 has produced "Ctrl+Shift" at this point.
				if (((Keys)valuesMap[name] & mod) != 0)
				{
					if (several) sb.Append('+');
					sb.Append(name);
					several = true;
				}
			}

			// The plus sign joins the modifiers to the key name that follows.
			if (several) sb.Append('+');

			Keys key = k & Keys.KeyCode;
			bool found = false;
			for (int i = 0; i < names.Count; i++)
			{
				string name = names[i];
				// The first table name whose value equals the key code wins, so D0 to D9 print as
				// bare digits and PageDown prints as "PgDn".
				if ((Keys)valuesMap[name] == key)
				{
					sb.Append(name);
					found = true;
					break;
				}
			}
			
			// Keys missing from the table fall back to the enum member name. Example: Control|A
			// gives "Ctrl+A".
			if (!found && System.Enum.IsDefined(typeof(Keys), (int)key))
				sb.Append(key.ToString());

			return sb.ToString();
		}

		/// <summary>
		/// Returns a <see cref="Keys"/> value from string representation.
		/// </summary>
		/// <param name="str">The string representation of the key value.</param>
		/// <returns>The key value.</returns>
		internal static Keys StringToKeys(string str)
		{
			// Empty text means no shortcut; str must not be null.
			if (str.Length == 0)
				return Keys.None;

			// Example: "Ctrl + F5" splits into "Ctrl " and " F5", which are trimmed and looked up
			// as Control and F5, giving Control|F5.
			string[] keys = str.Split(new char[] { '+' });
			Keys result = Keys.None;
			bool hasKey = false;
			for (int i = 0; i < keys.Length; i++)
			{
				string s = keys[i].Trim();
				object keyObj = valuesMap[s];
				if (keyObj == null)
				{
					// Names not in the table, such as "A" or "Tab", are parsed as Keys member
					// names.
					keyObj = Enum.Parse(typeof(Keys), s);
				}
				if (keyObj == null)
					throw new FormatException("Key name is not valid.");

				Keys key = (Keys)keyObj;
				// Only one non-modifier key is allowed, so "F5+F6" throws; modifiers are simply
				// ORed in.
				if ((key & Keys.KeyCode) != Keys.None)
				{
					if (hasKey)
						throw new FormatException("Key combination is not valid.");
					hasKey = true;
				}
				result |= key;
			}
			return result;
		}
		#endregion Key utilities

		#region Graphics utilities

		/// <summary>
		/// Makes the color opaque.
		/// </summary>
		/// <param name="color">The transparent color.</param>
		/// <returns>Opaque color.</returns>
		internal static Color EnsureOpaque(Color color)
		{
			if (color.A < 255)
			{
				// Keeps the red, green and blue values and sets alpha to 255.
				color = Color.FromArgb(255, color);
			}
			return color;
		}

		internal static DateTime MinDateWithCurrentTime
		{
			get
			{
				TimeSpan time = DateTime.Now.TimeOfDay;
				// Example: at 14:05:09.731 this keeps 14:05:09, which is then added to the
				// calendar's minimum date.
				time = new TimeSpan(time.Hours, time.Minutes, time.Seconds); // remove milliseconds
				return GetMinDateTime().Add(time);
			}
		}

		internal static DateTime GetMinDateTime()
		{
			// Uses the minimum of the current culture's calendar, which depends on the user's
			// calendar settings.
			return CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
		}

		internal static bool HasSerializableProperties(object component)
		{
			// Returns true at the first property that is not hidden from designer serialization
			// and whose ShouldSerializeValue reports a value to save; otherwise returns false.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
			foreach (PropertyDescriptor property in properties)
			{
				if (property.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
					property.ShouldSerializeValue(component))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Draws the image into the target rectangle. The corners keep their size, the edges
		/// stretch only along their length and the centre stretches both ways, so the borders keep
		/// their thickness at any target size.
		/// </summary>
		internal static void DrawNineSlice(Graphics graphics, Image image, int x, int y, int w, int h)
		{
			int imgW = image.Width;
			int imgH = image.Height;

			// A matching height needs no vertical stretch. Only the horizontal split is needed, or
			// a plain unscaled draw when the width also matches.
			if (imgH == h)
			{
				if (imgW != w)
					DrawHorizontalThreeSlice(graphics, image, x, y, w, h);
				else
					graphics.DrawImage(image, x, y);
				return;
			}

			if (imgW == w)
			{
				DrawVerticalThreeSlice(graphics, image, x, y, w, h);
				return;
			}

			// Border thickness is a third of the smaller of the image and the target, so opposite
			// borders never overlap. Example: a 30x30 image drawn into 100x60 gives x1 = y1 = 10,
			// and the 10x10 source centre stretches to 80x40.
			int x1 = Math.Min(imgW / 3, w / 3);
			int y1 = Math.Min(imgH / 3, h / 3);
			int x2 = x1 + x1;
			int y2 = y1 + y1;
			
			Rectangle r = new Rectangle(x + x1, y + y1, w - x2, h - y2);
			// The centre is drawn first; the edges and corners are drawn after it.
			graphics.DrawImage(image, r, x1, y1, imgW - x2, imgH - y2, GraphicsUnit.Pixel);

			if (x1 > 0 && y1 > 0)
			{
				r.X = x;
				r.Width = x1;
				graphics.DrawImage(image, r, 0, y1, x1, imgH - y2, GraphicsUnit.Pixel);
				r.X = x + w - x1;
				graphics.DrawImage(image, r, imgW - x1, y1, x1, imgH - y2, GraphicsUnit.Pixel);

				r.X = x + x1;
				r.Width = w - x2;

				r.Y = y;
				r.Height = y1;
				graphics.DrawImage(image, r, x1, 0, imgW - x2, y1, GraphicsUnit.Pixel);
				r.Y = y + h - y1;
				graphics.DrawImage(image, r, x1, imgH - y1, imgW - x2, y1, GraphicsUnit.Pixel);

				r.X = x;
				r.Width = x1;
				r.Y = y + h - y1;
				r.Height = y1;
				graphics.DrawImage(image, r, 0, imgH - y1, x1, y1, GraphicsUnit.Pixel);
				r.X = x + w - x1;
				graphics.DrawImage(image, r, imgW - x1, imgH - y1, x1, y1, GraphicsUnit.Pixel);

				r.Y = y;
				graphics.DrawImage(image, r, imgW - x1, 0, x1, y1, GraphicsUnit.Pixel);
				r.X = x;
				graphics.DrawImage(image, r, 0, 0, x1, y1, GraphicsUnit.Pixel);
			}
			else
			{
				// A target under 3 pixels in one direction makes that border 0. Then only the two
				// strips of the other direction are drawn beside the stretched centre, at full
				// height or full width.
				if (x1 > 0)
				{
					r.X = x;
					r.Width = x1;
					graphics.DrawImage(image, r, 0, 0, x1, imgH, GraphicsUnit.Pixel);
					r.X = x + w - x1;
					graphics.DrawImage(image, r, imgW - x1, 0, x1, imgH, GraphicsUnit.Pixel);
				} 
				else
				if (y1 > 0)
				{
					r.Y = y;
					r.Height = y1;
					graphics.DrawImage(image, r, 0, 0, imgW, y1, GraphicsUnit.Pixel);
					r.Y = y + h - y1;
					graphics.DrawImage(image, r, 0, imgH - y1, imgW, y1, GraphicsUnit.Pixel);
				}
			}
		}

		internal static void DrawHorizontalThreeSlice(Graphics graphics, Image image, int x, int y, int w, int h)
		{
			int imgW = image.Width;
			int imgH = image.Height;

			// Example: a 30 px wide image drawn into 100 px gives x1 = 10; the middle 10 px
			// stretches to 80 px and the two 10 px ends are copied unscaled.
			int x1 = Math.Min(imgW / 3, w / 3);

			Rectangle r = new Rectangle(x + x1, y, w - x1 - x1, h);

			graphics.DrawImage(image, r, x1, 0, imgW - x1 - x1, imgH, GraphicsUnit.Pixel);
			if (x1 > 0)
			{
				r.X = x;
				r.Width = x1;
				graphics.DrawImage(image, r, 0, 0, x1, imgH, GraphicsUnit.Pixel);

				r.X = x + w - x1;
				graphics.DrawImage(image, r, imgW - x1, 0, x1, imgH, GraphicsUnit.Pixel);
			}
		}

		internal static void DrawVerticalThreeSlice(Graphics graphics, Image image, int x, int y, int w, int h)
		{
			int imgW = image.Width;
			int imgH = image.Height;

			// Same split as the horizontal case, applied to rows: the middle stretches and the top
			// and bottom bands keep height y1.
			int y1 = Math.Min(imgH / 3, h / 3);

			Rectangle r = new Rectangle(x, y + y1, w, h - y1 - y1);

			graphics.DrawImage(image, r, 0, y1, imgW, imgH - y1 - y1, GraphicsUnit.Pixel);

			if (y1 > 0)
			{
				r.Y = y;
				r.Height = y1;
				graphics.DrawImage(image, r, 0, 0, imgW, y1, GraphicsUnit.Pixel);

				r.Y = y + h - y1;
				graphics.DrawImage(image, r, 0, imgH - y1, imgW, y1, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Gets a bitmap containing a part of original bitmap.
		/// </summary>
		/// <param name="image">Original image containing several equal-sized parts in a row.</param>
		/// <param name="index">The part of image to get (zero-based).</param>
		/// <param name="count">The number of parts in the bitmap.</param>
		internal static Image ExtractHorizontalFrame(Image image, int index, int count)
		{
			Bitmap cropped = null;
			// Returns null when image is null or index is not below count. The caller owns the new
			// bitmap.
			if (image != null && index < count)
			{
				int partHeight = image.Height;
				// Integer division drops leftover pixels on the right. Example: a 96 px wide strip
				// with count 4 gives 24 px frames, and index 2 starts at x = 48.
				int partWidth = image.Width / count;
				cropped = new Bitmap(partWidth, partHeight, PixelFormat.Format32bppPArgb);
				Graphics graphics = Graphics.FromImage(cropped);
				graphics.DrawImage(image, new Rectangle(0, 0, partWidth, partHeight),
					index * partWidth, 0, partWidth, partHeight,
					GraphicsUnit.Pixel);
				graphics.Dispose();
			}
			return cropped;
		}

		/// <summary>
		/// Gets a bitmap containing a part of original bitmap.
		/// </summary>
		/// <param name="image">Original image containing several equal-sized parts in a column.</param>
		/// <param name="index">The part of image to get (zero-based).</param>
		/// <param name="count">The number of parts in the bitmap.</param>
		internal static Image ExtractVerticalFrame(Image image, int index, int count)
		{
			Bitmap cropped = null;
			if (image != null && index < count)
			{
				// Leftover rows at the bottom are dropped by the integer division; frame index
				// starts at y = index * partHeight.
				int partHeight = image.Height / count;
				int partWidth = image.Width;
				cropped = new Bitmap(partWidth, partHeight, PixelFormat.Format32bppPArgb);
				Graphics graphics = Graphics.FromImage(cropped);
				graphics.DrawImage(image, new Rectangle(0, 0, partWidth, partHeight),
					0, index * partHeight, partWidth, partHeight,
					GraphicsUnit.Pixel);
				graphics.Dispose();
			}
			return cropped;
		}

		/// <summary>
		/// Gets a bitmap containing a part of original bitmap.
		/// </summary>
		/// <param name="image">Original image containing several equal-sized parts in two-dimmensional array.</param>
		/// <param name="xIndex">The part of image to get (zero-based).</param>
		/// <param name="xCount">The number of elements along OX axis.</param>
		/// <param name="yIndex">The part of image to get (zero-based).</param>
		/// <param name="yCount">The number of elements along OY axis.</param>
		internal static Image ExtractTile(Image image, int xIndex, int xCount, int yIndex, int yCount)
		{
			Bitmap cropped = null;
			if (image != null && xIndex < xCount && yIndex < yCount)
			{
				// Example: a 64x32 image with xCount 4 and yCount 2 gives 16x16 tiles; xIndex 3
				// and yIndex 1 copies from (48, 16).
				int partWidth = image.Width / xCount;
				int partHeight = image.Height / yCount;
				cropped = new Bitmap(partWidth, partHeight, PixelFormat.Format32bppPArgb);
				Graphics graphics = Graphics.FromImage(cropped);
				graphics.DrawImage(image, new Rectangle(0, 0, partWidth, partHeight),
					xIndex * partWidth, yIndex * partHeight, partWidth, partHeight,
					GraphicsUnit.Pixel);
				graphics.Dispose();
			}
			return cropped;
		}

		#endregion Graphics utilities

		#region String utilities

		internal static string MakeUniqueComponentName(IContainer container, string componentName)
		{
			// A null name gives null, and so does a name made only of whitespace.
			if (componentName == null)
				return null;

			StringBuilder ident = new StringBuilder(componentName.Length);
			// All whitespace is removed from the requested name before any uniqueness check.
			for (int i = 0; i < componentName.Length; i++)
			{
				char c = componentName[i];
				if (!(char.IsWhiteSpace(c)))
				{
					ident.Append(c);
				}
			}
			if (ident.Length == 0)
				return null;
			componentName = ident.ToString();

			string name = componentName;
			int digit = 0;
			bool changed;
			// Each clash bumps the numeric suffix and restarts the scan. Example: "my button" in a
			// container holding "mybutton" and "MyButton1" becomes "mybutton", then "mybutton1",
			// then "mybutton2".
			do
			{
				changed = false;
				foreach (object component in container.Components)
				{
					// Each component in the container must have a Site; names compare
					// case-insensitively.
					if (string.Compare(((IComponent)component).Site.Name, name, true) == 0)
					{
						digit++;
						name = componentName + digit.ToString();
						changed = true;
						break;
					}
				}
			} while(changed);

			return name;
		}

		#endregion String utilities

		#region String splitter utilities

		/// <summary>
		/// Used when breaking between CJK characters: a break is refused when the character after
		/// it is in this set.
		/// </summary>
		static readonly string wordSeparationImpossible = "!%),.:;>?]}¢¨°·ˇˉ―‖’”„‟†‡›∶、。〃〆〈《「『〕〗〞︵︹︽︿﹃﹘﹚﹜！＂％＇），．：；？］｀｜｝～·–— ’”•‥„‧╴ 、。〆〈《「『〕〞︰︱︲︳︵︷︹︻︽︿﹁﹃﹏﹐﹑﹒\uFE53﹔﹕﹖﹘﹚﹜！），．：；？］｜｝､｝〕〉》」』】〙〗〟’”｠»ヽヾーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻‐゠–〜 ?!‼⁇⁈⁉・、。°’”℃〆〈《「『〕！％），．：；？］｝";
		/// <summary>
		/// Checked against the character before a break; a character found in this set blocks the
		/// break.
		/// </summary>
		static readonly string wordBeginsWithPunctuation = "";

		private static bool IsCJKIdeograph(char c)
		{
			if (c >= 0x1100 && c <= 0x11ff) return true; // Hangul Jamo
			if (c >= 0x2e80 && c <= 0xd7ff) return true; // CJK, Kana and Hangul blocks
			if (c >= 0xf900 && c <= 0xfaff) return true; // CJK Compatibility Ideographs
			if (c >= 0xfe30 && c <= 0xfe4f) return true; // CJK Compatibility Forms
			return c >= 0xff00 && c <= 0xffef; // Halfwidth and Fullwidth Forms
		}

		/// <summary>
		/// True means a break may fall between ch1 and ch2.
		/// </summary>
		private static bool HasNoSeparation(char ch1, char ch2)
		{
			return (wordBeginsWithPunctuation.IndexOf(ch1) < 0) && (wordSeparationImpossible.IndexOf(ch2) < 0);
		}
			
		/// <summary>
		/// Splits string to two elements.
		/// </summary>
		/// <param name="graphics">Graphics to use when measuring strings.</param>
		/// <param name="s">String to split.</param>
		/// <param name="e1">The TextElement for the first part of the string.</param>
		/// <param name="e2">The TextElement for the second part of the string.</param>
		internal static void SplitTextIntoElements(Graphics graphics, string s, TextElement e1, TextElement e2)
		{
			Style style1 = e1.Style;
			Style style2 = e2.Style;
			if (s == null)
				s = string.Empty;
			// Any space turns off the CJK rule below, so text with spaces breaks only after a
			// space or hyphen.
			bool needSpleating = s.IndexOf(' ') >= 0;

			// Missing styles or fewer than two characters put all the text into e1.
			if ((style1 == null) || (style2 == null) || (s.Length < 2))
			{
			    e1.Text = s;
			    e2.Text = string.Empty;
				return;
			}

			int minWidth = int.MaxValue;
			int pos = -1;
			bool dontInclude = false;
			char ch1 = s[0];
			bool isLetter1 = !needSpleating && IsCJKIdeograph(ch1);
			for (int i = 1; i < s.Length; i++)
			{
				char ch2 = s[i];
				bool isLetter2 = !needSpleating && IsCJKIdeograph(ch2);
				// A break at index i falls after a space or hyphen at i - 1, or between two
				// characters where either one is CJK and HasNoSeparation allows the break.
				bool canSplit = ch1 == ' ' || ch1 == '-' ||
					((isLetter1 || isLetter2) && HasNoSeparation(ch1, ch2));
				if (canSplit)
				{
					// The score is the wider of the two measured parts, and the lowest score wins,
					// so the two parts come out as even as possible. A space before the break is
					// left out of the first part; a hyphen stays in it. Example: "Paste Special"
					// at i = 6 measures "Paste" and "Special".
					int width = Math.Max(e1.Measure(style1, graphics, s.Substring(0, ch1 != ' ' ? i : i - 1)).Width,
						e2.Measure(style2, graphics, s.Substring(i)).Width);
					if (width < minWidth)
					{
						dontInclude = ch1 == ' ';
						minWidth = width;
						pos = i;
					}
				}
				ch1 = ch2;
				isLetter1 = isLetter2;
			}

			if (pos >= 0)
			{
				e1.Text = s.Substring(0, dontInclude ? pos - 1 : pos);
				e2.Text = s.Substring(pos);
				return;
			}

			// When no break is found, a trailing space (the only one, in that case) is dropped and
			// all the text goes to e1.
			if (ch1 == ' ')
				s = s.Substring(0, s.Length - 1);
			e1.Text = s;
			e2.Text = string.Empty;
		}

		#endregion String splitter utilities

		#region Text utilities
		internal static string RemoveMnemonics(string text)
		{
			if (text == null)
				return string.Empty;

			int pos = 0;
			while (pos < text.Length)
			{
				// Each '&' is removed, and the character after it is skipped, so "&&" leaves one
				// '&'. Example: "a&&b" gives "a&b" and "&File" gives "File".
				pos = text.IndexOf('&', pos);
				if (pos < 0)
					break;
				text = text.Substring(0, pos) + text.Substring(pos + 1);
				pos ++;
			}
			return text;
		}

		internal static string EscapeMnemonics(string text)
		{
			if (text == null || text.Length == 0)
				return string.Empty;

			int pos = 0;
			while (true)
			{
				pos = text.IndexOf('&', pos);
				if (pos < 0)
					break;
				// Each '&' is doubled and the search resumes past both. Example: "R&D" gives
				// "R&&D".
				text = text.Substring(0, pos) + "&&" + text.Substring(pos + 1);
				pos += 2;
			}
			return text;
		}
		#endregion Text utilities

		#region Windows utilities
		internal static bool IsMouseOverWindow(IntPtr window)
		{
			// Finds the native window under the cursor. The Control bounds test is used only when
			// that call gives no window.
			IntPtr mouseWnd = Win32.WindowFromPoint(new Win32.POINT(Control.MousePosition));
			Control c = mouseWnd == IntPtr.Zero ? Control.FromHandle(window) : null;
			if (c != null) // no user32 (Mono) tells the window under the mouse: the window's bounds on the screen do
				return c.Visible && c.RectangleToScreen(c.ClientRectangle).Contains(Control.MousePosition);
			// Walks up the parent chain from the window under the cursor; the result is true when
			// window itself or one of its descendants is under the mouse.
			while (mouseWnd != IntPtr.Zero && mouseWnd != window)
				mouseWnd = Win32.GetParent(mouseWnd);
			return mouseWnd != IntPtr.Zero;
		}

		internal static bool RestorePreviousFocus(IRibbonControl ribbonControl)
		{
			Control c = ribbonControl.PreviousFocus;
			if (c != null)
			{
				// Cleared before the checks, so a stored control is restored at most once, even
				// when it can no longer take focus.
				ribbonControl.PreviousFocus = null;
				if (!c.IsDisposed && c.Visible && c.Enabled)
				{
					c.Focus();
					return true;
				}
			}
			return false;
		}

		internal static Control GetDeepestActiveControl(ContainerControl c)
		{
			// Follows ActiveControl through nested containers. Example: form, then UserControl,
			// then TextBox returns the TextBox; with no active control, c itself is returned.
			Control control = c.ActiveControl;
			ContainerControl container = control as ContainerControl;
			if (container != null)
				return GetDeepestActiveControl(container);
			return control ?? c;
		}

		internal static bool IsMouseDownInside(Control control)
		{
			bool result = false;
			// Counts only when the left button alone is down. The test uses client coordinates,
			// and x = Width or y = Height still counts as inside.
			if (Control.MouseButtons == MouseButtons.Left && control.Visible)
			{
				Point mousePoint = control.PointToClient(Control.MousePosition);
				if (mousePoint.X >= 0 && mousePoint.Y >= 0 &&
					mousePoint.X <= control.Width && mousePoint.Y <= control.Height)
					result = true;
			}
			return result;
		}

		internal static bool IsSameThreadAsForeground(IntPtr window)
		{
			// The ref argument of GetWindowThreadProcessId receives the process id, so the two
			// windows' process ids are compared; with no foreground window the result is true.
			bool result = true;
			int pid = 0;
			Win32.GetWindowThreadProcessId(window, ref pid);
			IntPtr foregroundWindow = Win32.GetForegroundWindow();
			if (foregroundWindow != IntPtr.Zero)
			{
				int fgPid = 0;
				Win32.GetWindowThreadProcessId(foregroundWindow, ref fgPid);
				if (fgPid != pid)
					result = false;
			}
			return result;
		}

		internal static bool IsFormMaximized(Form form)
		{
			// Before the handle exists, only the WindowState property is available. After that the
			// native style bits are read, so the answer follows the actual window.
			if (form.IsHandleCreated == false) return form.WindowState == FormWindowState.Maximized;

			var info = Win32.WINDOWINFO.CreateInitialized();
			Win32.GetWindowInfo(form.Handle, ref info);

			if ((info.dwStyle & (uint)Win32.WS.MAXIMIZE) == (uint)Win32.WS.MAXIMIZE)
				return true;
			else
				return false;

		}

		internal static bool IsFormMinimized(Form form)
		{
			if (form.IsHandleCreated == false) return form.WindowState == FormWindowState.Minimized;

			var info = Win32.WINDOWINFO.CreateInitialized();
			Win32.GetWindowInfo(form.Handle, ref info);

			if ((info.dwStyle & (uint)Win32.WS.MINIMIZE) == (uint)Win32.WS.MINIMIZE)
				return true;
			else
				return false;
		}

		internal static void RestackForms(Form[] forms)
		{
			// The first visible form's handle only serves as a starting point for walking the
			// top-level windows.
			IntPtr desktopHndl = IntPtr.Zero;
			for (int i = 0; i < forms.Length; i++)
			{
				Form f = forms[i];
				if (f.Visible)
				{
					desktopHndl = f.Handle;
					break;
				}
			}

			if (desktopHndl != IntPtr.Zero)
			{
				List<Form> shownForms = new List<Form>();
				// walk the top-level windows from the top of the z-order down
				desktopHndl = Win32.GetWindow(desktopHndl, (uint)Win32.GW.HWNDFIRST);
				for (; desktopHndl != IntPtr.Zero; desktopHndl = Win32.GetWindow(desktopHndl, (uint)Win32.GW.HWNDNEXT))
				{
					for (int n = 0; n < forms.Length; n++)
					{
						Form f = forms[n];
						if (f.IsHandleCreated && f.Handle == desktopHndl)
						{
							shownForms.Add(f);
							break;
						}
					}
				}

				// Goes from the lowest form to the highest, moving each one to the top (TOPMOST
				// for TopMost forms). The group ends up above other windows with its relative
				// order kept. Example: A above B raises B, then A, leaving A above B.
				for (int i = (shownForms.Count - 1); i >= 0; i--)
				{
					Form f = shownForms[i];
					// These flags keep the size, position, activation and owner z-order unchanged,
					// so only the stacking changes.
					Win32.SetWindowPos(f.Handle, f.TopMost ?
							new IntPtr((int)Win32.HWND.TOPMOST) : IntPtr.Zero,
							0, 0, 0, 0,
							(uint)(Win32.SWP.NOOWNERZORDER |
							Win32.SWP.NOSIZE |
							Win32.SWP.NOMOVE |
							Win32.SWP.NOACTIVATE));
				}
			}
		}

		/// <summary>
		/// Hides a tooltip shown in tracking mode and gives the activation back to the owning form.
		/// </summary>
		internal static void DismissTooltip(Control ctrl, C1SuperTooltipBase stip)
		{
			// Only tooltips in tracking mode are handled; otherwise nothing happens.
			if (stip != null && stip.TrackingMode == true)
			{
				stip.Hide();
				Form form = ctrl.FindForm();
				if (form != null)
				{
					if (form != Form.ActiveForm)
					{
						// WM_NCACTIVATE with wParam 1 makes the form draw its frame as active when
						// it is not the active form.
						Win32.SendMessage(form.Handle, (uint)Win32.WM.NCACTIVATE, (IntPtr)1, IntPtr.Zero);
					}
					if (form.CanFocus)
						form.Focus();
					// Forms with AllowTransparency are repainted after the tooltip hides.
					if (form.AllowTransparency)
						form.Invalidate();
				}
			}
		}

		#endregion Windows utilities

		#region Exceptions
		
		internal static void ThrowMustBeGreaterOrEqual(string argumentName, int minValue, int maxValue)
		{
			// Always throws. The localized format receives the minimum, the argument name and the
			// maximum as arguments 0, 1 and 2.
			throw new ArgumentException(string.Format(Localization.Strings.MiscStrings.MustBeGreaterOrEqual, minValue, argumentName, maxValue), argumentName);
		}

		internal static void ThrowDecimalMustBeGreaterOrEqual(string argumentName, decimal minValue, decimal maxValue)
		{
			throw new ArgumentException(string.Format(Localization.Strings.MiscStrings.MustBeGreaterOrEqual, minValue, argumentName, maxValue), argumentName);
		}

		internal static void ThrowMustBeLessOrEqual(string argumentName, int minValue, int maxValue)
		{
			throw new ArgumentException(string.Format(Localization.Strings.MiscStrings.MustBeLessOrEqual, minValue, argumentName, maxValue), argumentName);
		}

		internal static void ThrowDecimalMustBeLessOrEqual(string argumentName, decimal minValue, decimal maxValue)
		{
			throw new ArgumentException(string.Format(Localization.Strings.MiscStrings.MustBeLessOrEqual, minValue, argumentName, maxValue), argumentName);
		}

		internal static void ThrowValueMustBePositive(string argumentName)
		{
			// Always throws an ArgumentException naming the argument.
			throw new ArgumentException(string.Format(Localization.Strings.MiscStrings.ValueMustBePositive, argumentName), argumentName);
		}

		#endregion Exceptions

		internal static double ComputeLuminance(Color color)
		{
			// Weighted sum of the color channels. The integer division truncates before the result
			// becomes a double. Example: white gives 255000 / 1000 = 255.
			return (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
		}

		internal static bool IsLightColor(Color backColor)
		{
			// An empty color counts as light.
			if (backColor.IsEmpty)
				return true;

			double intensity = ComputeLuminance(backColor);
			// The comparison is strict. Example: (128, 128, 128) gives 128 and is not light, while
			// (129, 129, 129) is light.
			return intensity > 128d;
		}
	}
}
