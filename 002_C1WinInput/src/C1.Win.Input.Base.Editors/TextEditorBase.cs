using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Win.Input.Base.Editors;
using C1.Win.Input.Base.Views;
using C1.Util.Win;
using C1.Framework.Extension;

namespace C1.Win.Input.Base.Editors
{

	/// <summary>
	/// Represents the TextBox control that is used internally by the 
	/// <see cref="C1.Win.Input.Base.InputManagerBase"/>-derived controls.
	/// </summary>
	public class TextEditorBase : TextBox
	{
		/// <summary>
		/// Holds the place holder locally as well, so the getter never reads it back from the view
		/// in Tag.
		/// </summary>
		string _placeHolder = string.Empty;

		/// <summary>
		/// Specifies the color with which to draw the <see cref="PlaceHolder"/> text.
		/// </summary>
		public Color PlaceHolderColor { get; set; } = Color.Transparent;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextEditorBase"/> class 
		/// as an inner edit field of the <see cref="C1.Win.Input.Base.InputManagerBase"/>-derived controls.
		/// </summary>
		public TextEditorBase()
			: base()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		#region Properties

		/// <summary>
		/// Gets or sets text that is displayed in the text box
		/// when the text box receives no user input.
		/// </summary>
		public string PlaceHolder
		{
			get 
			{
				return _placeHolder;
			}
			set 
			{
				_placeHolder = value; 
				// The setter passes the value on to the ITextBoxBaseView stored in Tag, so Tag is
				// expected to hold that view when PlaceHolder is set.
				var tbView = Tag as ITextBoxBaseView;
				tbView.PlaceHolder = _placeHolder;
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Creates the handle for the <see cref="TextEditorBase"/> and updates its margins.
		/// </summary>
		/// <seealso cref="Control.IsMirrored"/>
		protected override void CreateHandle()
		{
			base.CreateHandle();
			// Runs on every handle creation, so the edit margins are set again whenever the handle
			// is recreated.
			if (IsHandleCreated)
				ValueHelpers.SetEditMargins(this, 2);
		}

		/// <summary>
		/// Raises the <see cref="Control.EnabledChanged"/> event. 
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		/// <remarks>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		/// </remarks>
		protected override void OnEnabledChanged(EventArgs e)
		{
			//Force to apply UserPaint style
			ApplyDisabledStyle();
			base.OnEnabledChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.GotFocus"/> event. 
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnGotFocus(EventArgs e)
		{
			//Force to apply UserPaint style
			ApplyDisabledStyle();
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Called when the control has lost input focus. Raises the <see cref="Control.LostFocus"/> event. 
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			//Force to apply UserPaint style
			ApplyDisabledStyle();
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.Paint"/> event. 
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			//Enforce the rendering of the text in disabled textbox due to the background.
			if (!Enabled)
			{
				string text = Text;
				// A non-zero PasswordChar masks the disabled text with one mask character per
				// input character, e.g. "abc" is drawn as three of them.
				if (PasswordChar != 0)
					text = new string(PasswordChar, Text.Length);

				TextBoxEx.DrawText(this, e.Graphics, text, ForeColor, BackColor);
			}
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The <see cref="Message"/> to process.</param>
		protected override void WndProc(ref Message m)
		{
			// _noPaint starts true, so the first WM_PAINT clears it and applies the disabled
			// style; until then ApplyDisabledStyle never changes the paint styles.
			if (m.Msg == NativeMethods.WM_PAINT && _noPaint)
			{
				_noPaint = false;
				ApplyDisabledStyle();
			}

			base.WndProc(ref m);

			// The place holder is drawn after the base handler has painted the native text box, so
			// it sits on top of the finished frame.
			if (m.Msg == NativeMethods.WM_PAINT)
				DrawOnPaint();
		}
		#endregion

		#region Private Stuffs
		private void DrawOnPaint()
        {
			// Shown only while unfocused, with empty text and a non-empty place holder.
			if(!Focused && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(PlaceHolder))
            {
				// Color.Transparent means no place holder colour was chosen, so the fore colour is
				// used.
				var color = PlaceHolderColor == Color.Transparent ? ForeColor : PlaceHolderColor;
				using (var g = CreateGraphics())
					TextBoxEx.DrawText(this, g, PlaceHolder, color, BackColor);
			}
		}

		//Workaround to resolve cross-threading issue due to the rendering in OnPaint
		//within background thread.
		private void ApplyDisabledStyle()
		{
			bool update = false;
			// User painting is wanted only while disabled and the fore colour is not already
			// GrayText; otherwise the native text box paints itself.
			bool value = !Enabled && ForeColor != SystemColors.GrayText;
			const ControlStyles mask = ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint;
			// Styles change only when they differ from the target and never before the first
			// WM_PAINT, so repeated focus or enable events cause no extra invalidation.
			if (GetStyle(mask) != value && !_noPaint)
			{
				SetStyle(mask, value);
				update = true;
			}

			if (update)
				Invalidate(true);
		}

		#region Privates
		private bool _noPaint = true;
		#endregion
		#endregion

		#region Designer
		/// <summary>
		/// Notifies this <see cref="H:C1.Win.Input.Base.Editors.TextEditorBase"/> about the change of the theme.
		/// </summary>
		/// <param name="newTheme">The new theme.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ThemeChanged(object newTheme)
		{
		}
		#endregion
	}
}
