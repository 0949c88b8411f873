using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using C1.Win.Input.Localization;
using C1.Win.Input.Validation;

namespace C1.Win.Input.Formating
{
	/// <summary>
	/// An edit mask and its engine: which characters each position of the text accepts, the text shown with
	/// prompts, and the content stored from it.
	/// </summary>
	/// <remarks>
	/// Mask characters: 0 digit; 9 digit or space, optional; # digit, space, + or -, optional; L letter; ? letter,
	/// optional; A letter or digit; a letter or digit, optional; &amp; any character; C any character, optional;
	/// &lt; and &gt; convert the following letters to lower or upper case, | stops converting; \ makes the next
	/// character a literal. A <see cref="CustomPlaceholder"/> redefines its character. Every other character is a literal.
	/// </remarks>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class MaskInfo
	{
		private const string Standard = "09#L?Aa&C";

		private struct Place
		{
			public char Char;          // the literal, or the placeholder character
			public bool Editable;
			public bool Optional;
			public int Case;           // 0 as typed, 1 lower, 2 upper
			public CustomPlaceholder Custom;
		}

		private readonly Control _owner;
		private readonly bool _defaultSaveLiterals;
		private string _editMask;
		private char _promptChar = '_';
		private Place[] _places;

		internal MaskInfo(Control owner, bool saveLiterals)
		{
			_owner = owner;
			_defaultSaveLiterals = SaveLiterals = saveLiterals;
			CustomPlaceholders = new CustomPlaceholderCollection(this);
		}

		/// <summary>
		/// Gets or sets the edit mask; null or empty for none.
		/// </summary>
		[C1Description("MaskInfo.EditMask", "The edit mask string restricting user input.")]
		[DefaultValue(null)]
		public string EditMask
		{
			get { return _editMask; }
			set { _editMask = value; _places = null; }
		}

		/// <summary>
		/// Gets or sets the character shown in the empty positions.
		/// </summary>
		[C1Description("MaskInfo.PromptChar", "The character shown in the empty positions of the mask.")]
		[DefaultValue('_')]
		public char PromptChar
		{
			get { return _promptChar; }
			set
			{
				// Prompts must be printable and not whitespace, because the stored content uses a
				// space for an empty position.
				if (char.IsControl(value) || char.IsWhiteSpace(value))
					throw new ArgumentException(Strings.ExceptionMessages.NonPrintablePromptChar);
				_promptChar = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the stored content keeps the literals of the mask.
		/// </summary>
		[C1Description("MaskInfo.SaveLiterals", "Indicates whether literals are stored with the content.")]
		public bool SaveLiterals { get; set; }

		private bool ShouldSerializeSaveLiterals() { return SaveLiterals != _defaultSaveLiterals; }
		private void ResetSaveLiterals() { SaveLiterals = _defaultSaveLiterals; }

		/// <summary>
		/// Gets or sets whether the focus moves to the next control when the last position is typed.
		/// </summary>
		[C1Description("MaskInfo.AutoTabWhenFilled", "Indicates whether the focus moves to the next control when the mask is filled.")]
		[DefaultValue(false)]
		public bool AutoTabWhenFilled { get; set; }

		/// <summary>
		/// Gets the user-defined placeholders of the mask.
		/// </summary>
		[C1Description("MaskInfo.CustomPlaceholders", "The user-defined placeholders of the mask.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CustomPlaceholderCollection CustomPlaceholders { get; }

		private bool ShouldSerializeCustomPlaceholders() { return CustomPlaceholders.Count > 0; }

		/// <summary>
		/// Gets whether there is no mask.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(_editMask); }
		}

		/// <summary>
		/// Returns every setting to its default.
		/// </summary>
		public void Reset()
		{
			EditMask = null;
			_promptChar = '_';
			SaveLiterals = _defaultSaveLiterals;
			AutoTabWhenFilled = false;
			CustomPlaceholders.Clear();
		}

		/// <summary>
		/// Shows the owner's value again after its data type changed.
		/// </summary>
		internal void ObjectDataTypeChanged()
		{
			(_owner as IMaskedTextBoxHost)?.Update();
		}

		internal void Invalidate()
		{
			_places = null;
		}

		private Place[] Places
		{
			get
			{
				if (_places == null)
				{
					var list = new List<Place>();
					string mask = _editMask ?? string.Empty;
					int casing = 0;
					for (int i = 0; i < mask.Length; i++)
					{
						char m = mask[i];
						// Custom placeholders are looked up first, so one can redefine a standard
						// character such as 0. They cannot use \ < > or |, so escapes and case
						// markers always work. Example: ">LL-00" gives five places: L, L (both
						// upper case), literal '-', 0, 0.
						CustomPlaceholder custom = CustomPlaceholders.Find(m);
						if (custom != null)
							list.Add(new Place { Char = m, Editable = true, Optional = custom.Optional, Case = casing, Custom = custom });
						else if (m == '\\' && i + 1 < mask.Length)
							list.Add(new Place { Char = mask[++i] });
						else if (m == '<' || m == '>' || m == '|')
							casing = m == '<' ? 1 : m == '>' ? 2 : 0;
						else if (Standard.IndexOf(m) >= 0)
							list.Add(new Place { Char = m, Editable = true, Optional = "9#?aC".IndexOf(m) >= 0, Case = casing });
						else
							list.Add(new Place { Char = m });
					}
					_places = list.ToArray();
				}
				return _places;
			}
		}

		/// <summary>
		/// Gets the number of positions of the text.
		/// </summary>
		internal int Length
		{
			get { return Places.Length; }
		}

		internal bool IsEditable(int index)
		{
			return Places[index].Editable;
		}

		/// <summary>
		/// Gets whether a position accepts a character, converting its case as the mask says.
		/// </summary>
		internal bool Accepts(int index, ref char c)
		{
			Place place = Places[index];
			if (!place.Editable)
				return false;
			bool ok;
			if (place.Custom != null)
			{
				string lookup = place.Custom.LookupChars ?? string.Empty;
				// A case-insensitive match compares invariant upper-case forms. Excluding inverts
				// the result, so the lookup lists the refused characters.
				ok = (place.Custom.CaseSensitive ? lookup.IndexOf(c) : lookup.ToUpperInvariant().IndexOf(char.ToUpperInvariant(c))) >= 0;
				ok ^= place.Custom.Excluding;
			}
			else
			{
				bool digit = c >= '0' && c <= '9';
				switch (place.Char)
				{
					case '0': ok = digit; break;
					case '9': ok = digit || c == ' '; break;
					case '#': ok = digit || c == ' ' || c == '+' || c == '-'; break;
					case 'L':
					case '?': ok = char.IsLetter(c); break;
					case 'A':
					case 'a': ok = char.IsLetterOrDigit(c); break;
					// & and C accept any non-control character.
					default: ok = !char.IsControl(c); break;
				}
			}
			if (ok && place.Case != 0)
				c = place.Case == 1 ? char.ToLower(c) : char.ToUpper(c);
			return ok;
		}

		/// <summary>
		/// Gets the text of an empty mask: its literals and a prompt in each editable position.
		/// </summary>
		internal string GetEmptyText()
		{
			var sb = new StringBuilder(Length);
			foreach (Place place in Places)
				sb.Append(place.Editable ? _promptChar : place.Char);
			return sb.ToString();
		}

		/// <summary>
		/// Lays a stored content, with or without literals, into the mask. A space leaves its position empty;
		/// a character a position refuses leaves it empty too.
		/// </summary>
		/// <exception cref="ArgumentException">The content has more characters than the mask has positions.</exception>
		internal string ApplyContent(string content)
		{
			content = content ?? string.Empty;
			char[] text = GetEmptyText().ToCharArray();
			// Content counts as holding literals when its length equals the mask length, or when
			// SaveLiterals is set and it is shorter (GetContent trims trailing spaces). Each
			// literal position it covers must also match. Example, mask "00-00": "12-34" has
			// literals; "1234" does not and fills positions 0, 1, 3, 4; "12345" matches no literal
			// and throws after four characters.
			bool withLiterals = content.Length == Length || SaveLiterals && content.Length < Length;
			for (int i = 0; withLiterals && i < content.Length; i++)
				withLiterals = Places[i].Editable || content[i] == Places[i].Char;
			int k = 0;
			for (int i = 0; i < Length && k < content.Length; i++)
			{
				// Without literals, literal positions consume no content. With literals, the
				// content character there is read but the mask's literal is kept.
				if (!Places[i].Editable && !withLiterals)
					continue;
				char c = content[k++];
				if (Places[i].Editable && c != ' ' && Accepts(i, ref c))
					text[i] = c;
			}
			if (k < content.Length)
				throw new ArgumentException(string.Format(Strings.ExceptionMessages.LongContentError, content, _editMask));
			return new string(text);
		}

		/// <summary>
		/// Gets the content stored from a text: each empty position as a space, trailing spaces removed, the literals
		/// kept when <see cref="SaveLiterals"/> is set.
		/// </summary>
		internal string GetContent(string text)
		{
			var sb = new StringBuilder(Length);
			for (int i = 0; i < Length; i++)
			{
				// A text shorter than the mask reads as prompts, and a prompt reads as empty
				// (space). ApplyContent maps that space back to an empty position.
				char c = i < text.Length ? text[i] : _promptChar;
				if (Places[i].Editable)
					sb.Append(c == _promptChar ? ' ' : c);
				else if (SaveLiterals)
					sb.Append(Places[i].Char);
			}
			return sb.ToString().TrimEnd();
		}

		/// <summary>
		/// Types a character at the caret: a literal typed over itself moves past it; otherwise the character goes
		/// to the next editable position if that position accepts it.
		/// </summary>
		/// <returns>False when the character is refused.</returns>
		internal bool Put(ref string text, ref int caret, char c)
		{
			int i = caret;
			// Literals between the caret and the next editable position are scanned. Typing one of
			// them only moves the caret past it.
			for (; i < Length && !Places[i].Editable; i++)
			{
				if (Places[i].Char == c)
				{
					caret = i + 1;
					return true;
				}
			}
			if (i >= Length || !Accepts(i, ref c))
				return false;
			// The text must be at least as long as the mask; the character replaces the one at i.
			// The caret then skips the literals that follow.
			text = text.Substring(0, i) + c + text.Substring(i + 1);
			for (caret = i + 1; caret < Length && !Places[caret].Editable; caret++)
			{
			}
			return true;
		}

		/// <summary>
		/// Gets whether every editable position is filled.
		/// </summary>
		internal bool IsFilled(string text)
		{
			for (int i = 0; i < Length; i++)
				if (Places[i].Editable && (i >= text.Length || text[i] == _promptChar))
					return false;
			return true;
		}

		/// <summary>
		/// Gets whether every required position of a text is filled with a character it accepts.
		/// </summary>
		internal bool IsValid(string text, out string errorMessage)
		{
			errorMessage = null;
			for (int i = 0; i < Length; i++)
			{
				char c = i < text.Length ? text[i] : _promptChar;
				// An empty optional position passes; a filled one must still be accepted. Accepts
				// works on the local copy, so the text is never changed.
				if (Places[i].Editable && (c == _promptChar ? !Places[i].Optional : !Accepts(i, ref c)))
				{
					errorMessage = string.Format(Strings.ExceptionMessages.EditMaskError, text, _editMask);
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// The custom placeholders of a <see cref="MaskInfo"/>: each redefines one mask character.
	/// </summary>
	public class CustomPlaceholderCollection : Collection<CustomPlaceholder>
	{
		private readonly MaskInfo _owner;

		internal CustomPlaceholderCollection(MaskInfo owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Adds a placeholder that accepts the characters of <paramref name="lookupChars"/>.
		/// </summary>
		public CustomPlaceholder Add(char placeholder, bool optionalPlace, string lookupChars, bool caseSensitive)
		{
			var item = new CustomPlaceholder(placeholder, optionalPlace, lookupChars, caseSensitive, false);
			Add(item);
			return item;
		}

		internal CustomPlaceholder Find(char placeholder)
		{
			foreach (CustomPlaceholder item in this)
				if (item.Placeholder == placeholder)
					return item;
			return null;
		}

		protected override void InsertItem(int index, CustomPlaceholder item)
		{
			// Every change to the collection invalidates the parsed places, so the next access
			// re-parses the mask.
			Check(item, null);
			base.InsertItem(index, item);
			_owner.Invalidate();
		}

		protected override void SetItem(int index, CustomPlaceholder item)
		{
			Check(item, this[index]);
			base.SetItem(index, item);
			_owner.Invalidate();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			_owner.Invalidate();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			_owner.Invalidate();
		}

		private void Check(CustomPlaceholder item, CustomPlaceholder replaced)
		{
			if (item.Placeholder == '\0')
				throw new ArgumentException(Strings.ExceptionMessages.EmptyPlaceholder);
			if (Reserved.IndexOf(item.Placeholder) >= 0)
				throw new ArgumentException(string.Format(Strings.ExceptionMessages.ReservedPlaceholder, item.Placeholder));
			if (string.IsNullOrEmpty(item.LookupChars))
				throw new ArgumentException(Strings.ExceptionMessages.LookupCharsWanted);
			CustomPlaceholder same = Find(item.Placeholder);
			// Replacing an item with one of the same placeholder is allowed; any other duplicate
			// throws.
			if (same != null && same != replaced)
				throw new ArgumentException(Strings.ExceptionMessages.DuplicatePlaceholder);
		}

		private const string Reserved = "\\<>|";
	}
}
