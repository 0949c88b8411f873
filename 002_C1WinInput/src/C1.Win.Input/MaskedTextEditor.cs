using System;
using System.Windows.Forms;
using C1.Win.Input.Base.Editors;
using C1.Win.Input.Formating;
using C1.Win.Input.Validation;

namespace C1.Win.Input
{
	/// <summary>
	/// A text editor that types through the edit mask of its control, when the control has one: each typed
	/// character goes to the next position of the mask that accepts it, literals are kept, and the text is parsed
	/// from the mask's content.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class MaskedTextEditor : InputTextEditor
	{
		/// <summary>
		/// An empty mask is reported as null, so every caller treats a control with an empty mask
		/// as having no mask.
		/// </summary>
		private MaskInfo Mask
		{
			get
			{
				MaskInfo mask = (Core as ILabelHost)?.MaskInfo;
				return mask != null && !mask.IsEmpty ? mask : null;
			}
		}

		private IMaskedTextBoxHost Host
		{
			get { return Core as IMaskedTextBoxHost; }
		}

		/// <summary>
		/// Shows the value, laid into the mask when there is one.
		/// </summary>
		public override void UpdateText()
		{
			base.UpdateText();
			MaskInfo mask = Mask;
			// Only a text whose length differs from the mask is laid in again; a text of the
			// mask's length is taken as already laid in.
			if (mask != null && Text.Length != mask.Length)
			{
				// The flag is saved and restored rather than cleared, so a call made inside an
				// outer internal change leaves that outer change still marked.
				bool internalChanging = InternalTextChanging;
				InternalTextChanging = true;
				SetText(Text);
				InternalTextChanging = internalChanging;
			}
		}

		/// <summary>
		/// Sets the text, laid into the mask when there is one.
		/// </summary>
		public void SetText(string value)
		{
			MaskInfo mask = Mask;
			string text = value ?? string.Empty;
			if (mask != null)
			{
				try
				{
					text = mask.ApplyContent(text);
				}
				catch (ArgumentException ex)
				{
					// Content the mask rejects leaves its message for the next validation and
					// shows the empty mask instead.
					SetErrorMessage(ex.Message);
					text = mask.GetEmptyText();
				}
			}
			SetBaseText(text, true);
		}

		/// <summary>
		/// Sets the message shown for the next validation error.
		/// </summary>
		public void SetErrorMessage(string value)
		{
			Core.ErrorInfo.ErrorMessage = value;
		}

		/// <summary>
		/// Parses the content of the mask: an empty mask is an empty text, a mask with a required position
		/// empty is a parsing error.
		/// </summary>
		protected override ErrorReason ParseContent(string text, out object parsedValue, ErrorInfo errorInfo, bool raiseEvents = true)
		{
			MaskInfo mask = Mask;
			if (mask != null)
			{
				string content = mask.GetContent(text);
				// A mask with no content skips the check, so an untouched field parses as an empty
				// text rather than as a parsing error.
				if (content.Length > 0 && !mask.IsValid(text, out string message))
				{
					parsedValue = null;
					errorInfo.ErrorMessage = message;
					return ErrorReason.ParsingError;
				}
				text = content;
			}
			return base.ParseContent(text, out parsedValue, errorInfo, raiseEvents);
		}

		/// <summary>
		/// Types a character through the mask: a character the mask refuses is dropped.
		/// </summary>
		protected override void ProcessKeyPress(KeyPressEventArgs e)
		{
			MaskInfo mask = Mask;
			if (mask == null || ReadOnly || e.Handled)
			{
				base.ProcessKeyPress(e);
				return;
			}
			e.Handled = true;
			// A text of the wrong length is replaced by the empty mask, so every index below lines
			// up with a mask position.
			string text = Text.Length == mask.Length ? Text : mask.GetEmptyText();
			int caret = SelectionStart;
			if (e.KeyChar == '\b')
			{
				// Without a selection, Backspace starts left of the caret and walks left past
				// literals. For example, with the caret at 4 and a literal at 3, position 2 is
				// cleared. If it walks past the start, nothing changes.
				int from = SelectionLength > 0 ? SelectionStart : SelectionStart - 1;
				while (SelectionLength == 0 && from >= 0 && from < mask.Length && !mask.IsEditable(from))
					from--;
				if (from < 0)
					return;
				// At least one position is cleared even when nothing is selected.
				text = Clear(mask, text, from, Math.Max(1, SelectionLength));
				Put(text, from);
				return;
			}
			// Other control characters are dropped but still marked handled.
			if (char.IsControl(e.KeyChar))
				return;
			if (SelectionLength > 0)
				text = Clear(mask, text, caret, SelectionLength);
			// Put advances the caret past any literals it fills. On refusal the text is left
			// unchanged.
			if (!mask.Put(ref text, ref caret, e.KeyChar))
			{
				if (Core.ErrorInfo.BeepOnError)
					System.Media.SystemSounds.Beep.Play();
				return;
			}
			Put(text, caret);
			// Auto-tab happens only when the caret has reached the end and every required position
			// is filled.
			if (mask.AutoTabWhenFilled && caret >= mask.Length && mask.IsFilled(text))
			{
				if (Host != null)
					Host.TabToNextControl(true, false);
				else
					TabToNextControl(true, false);
			}
		}

		/// <summary>
		/// Deletes through the mask: the Delete key empties the editable positions instead of removing them.
		/// </summary>
		protected override void ProcessKeyDown(KeyEventArgs e)
		{
			MaskInfo mask = Mask;
			if (mask != null && !ReadOnly && e.KeyCode == Keys.Delete && !e.Handled)
			{
				e.Handled = true;
				string text = Text.Length == mask.Length ? Text : mask.GetEmptyText();
				if (SelectionStart < mask.Length)
					Put(Clear(mask, text, SelectionStart, Math.Max(1, SelectionLength)), SelectionStart);
				return;
			}
			base.ProcessKeyDown(e);
		}

		// Empties the editable positions of a range.
		private static string Clear(MaskInfo mask, string text, int start, int length)
		{
			char[] chars = text.ToCharArray();
			string empty = mask.GetEmptyText();
			// The range is cut at the text's end, so a selection running past it cannot index out
			// of bounds.
			for (int i = start; i < Math.Min(start + length, chars.Length); i++)
				if (mask.IsEditable(i))
					chars[i] = empty[i];
			return new string(chars);
		}

		private void Put(string text, int caret)
		{
			// Edit mode is entered before the text is set, so the change counts as an edit.
			if (!EditMode)
				StartEditing();
			SetBaseText(text, true);
			if (Host != null)
			{
				Host.Select(caret, 0);
				Host.UpdateUIState();
			}
			else
				Select(caret, 0);
		}
	}

	/// <summary>
	/// The text editor of a <see cref="TextBoxEditor"/> view: a masked editor, which types freely when its control has no mask.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class EditorTextBox2 : MaskedTextEditor
	{
	}

	/// <summary>
	/// The text editor of a numeric view: it takes only the characters of a number in its culture.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class NumericTextBox : InputTextEditor
	{
		/// <inheritdoc />
		protected override void ProcessKeyPress(KeyPressEventArgs e)
		{
			var nf = (CultureInfo ?? System.Globalization.CultureInfo.CurrentCulture).NumberFormat;
			string c = e.KeyChar.ToString();
			// Anything other than digits, the culture's signs and separators, and E in either case
			// is marked handled before the base runs, so the base sees it as already handled.
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && c != nf.NegativeSign && c != nf.PositiveSign
				&& c != nf.NumberDecimalSeparator && c != nf.NumberGroupSeparator && char.ToUpperInvariant(e.KeyChar) != 'E')
				e.Handled = true;
			base.ProcessKeyPress(e);
		}
	}
}
