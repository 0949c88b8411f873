/*
 * Shared drawing and state logic for a two-state input element that shows either a glyph beside
 * its text or a push button. The constructor docks a padded content panel for the glyph, SetIcon
 * fills that panel, CheckAlign moves it, and Appearance hides it in button mode. ApplyStyle builds
 * a set of named styles from a CheckBoxBaseStyles theme. GetActualStyle picks one of those styles
 * from the enabled, pressed, hot, focus and checked state, and UpdateStyle copies its colors and
 * borders into the dynamic styles used for drawing. Subclasses supply Checked and may override
 * IsEllipse and GetChildBounds.
 */
using System;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

/// <summary>
/// Implements the base check box functionality.
/// </summary>
internal abstract class CheckBoxBase : InputEditorPanel, IAppearanceHost, IPressableElement, IImageTextContent, IDisposableElement, IDisposable
{
	#region fields

	/// <summary>
	/// Current glyph placement; setting it through CheckAlign docks and aligns the content panel
	/// again.
	/// </summary>
	private ContentAlignment _checkAlign;
	/// <summary>
	/// Drawing mode: Normal shows the glyph panel, Button hides it and switches the main style name
	/// to Button.
	/// </summary>
	private System.Windows.Forms.Appearance _appearance;
	/// <summary>
	/// Panel that holds the glyph icon; it is created once here and its children and style are
	/// disposed with this element.
	/// </summary>
	private readonly StackPanel _contentPanel;

	#endregion

	#region ctor

	protected CheckBoxBase()
	{
		// The padding is a fixed 2 until RescaleConstantsForDpi replaces it; index 0 places the
		// glyph panel before the other children, and it stays docked left until CheckAlign is set.
		_contentPanel = new StackPanel() { Style = new Style() { Padding = new Thickness(2) } };
		Children.Insert(0, ContentPanel);
		SetDock(ContentPanel, System.Windows.Forms.DockStyle.Left);
	}

	#endregion

	#region protected members

	/// <summary>
	/// Gets whether the element is in the checked state.
	/// </summary>
	protected abstract bool Checked { get; }

	/// <summary>
	/// Gets the panel that holds the check glyph.
	/// </summary>
	protected StackPanel ContentPanel
	{
		get { return _contentPanel; }
	}

	/// <summary>
	/// Gets whether the element is drawn as an ellipse.
	/// </summary>
	protected virtual bool IsEllipse
	{
		get { return false; }
	}

	/// <summary>
	/// The early return keeps the glyph children and panel style from being disposed twice; managed
	/// parts are released only when disposing is true, and the base then cleans up the rest.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (IsDisposed)
			return;
		if (disposing)
		{
			ElementExtensions.DisposeChildren(ContentPanel);
			ContentPanel.Style?.Dispose();
		}
		base.Dispose(disposing);
	}

	protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
	{
		base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		// The padding is rebuilt from the unscaled constant of 2 instead of scaling the current
		// value, so repeated DPI changes do not compound.
		ContentPanel.Style.Padding = ScaleToDeviceDPI(new Thickness(2));
	}

	/// <summary>
	/// In button mode the base focus rectangle is used. With no text, the focus cue wraps the glyph
	/// through GetChildBounds. Otherwise it surrounds the content element, grown by one scaled
	/// pixel on every side.
	/// </summary>
	protected override Rectangle GetFocusRectangle()
	{
		if (Appearance == System.Windows.Forms.Appearance.Button)
			return base.GetFocusRectangle();
		if (string.IsNullOrEmpty(Text))
			return GetChildBounds();
		Rectangle bounds = ContentElement.GetBounds(this, true, true);
		int inflate = ScaleToDeviceDPI(1);
		bounds.Inflate(inflate, inflate);
		return bounds;
	}

	/// <summary>
	/// Maps a dynamic style name and the current state to a named style created in ApplyStyle. For
	/// Button the priority is: disabled, then pressed or checked (HotPressed when also hot), then
	/// hot, then focus cue shown, then default, so a checked button stays drawn as pressed. Icon
	/// names follow the same order without the focus step, and the Unchecked prefix is added when
	/// not checked; for example unchecked, hot and not pressed gives UncheckedGlyphHot. Any other
	/// name returns null.
	/// </summary>
	protected override Style GetActualStyle(string name)
	{
		if (name == "Button")
		{
			if (!IsEnabled)
				return GetStyle("Disabled");
			if (IsPressed || Checked)
				return GetStyle(IsHot ? "HotPressed" : "Pressed");
			if (IsHot)
				return GetStyle("Hot");
			if (FocusRectVisible)
				return GetStyle("IsDefault");
			return GetStyle("Default");
		}
		if (name == "Normal")
			return GetStyle(IsEnabled ? "Text" : "TextDisabled");
		if (name == "BackIcon" || name == "FrontIcon" || name == "BorderIcon")
		{
			// An empty prefix selects the checked glyph styles.
			string prefix = Checked ? "" : "Unchecked";
			if (!IsEnabled)
				return GetStyle(prefix + "GlyphDisabled");
			if (IsPressed && IsHot)
				return GetStyle(prefix + "GlyphHotPressed");
			if (IsPressed)
				return GetStyle(prefix + "GlyphPressed");
			if (IsHot)
				return GetStyle(prefix + "GlyphHot");
			return GetStyle(prefix + "Glyph");
		}
		return null;
	}

	/// <summary>
	/// Copies colors from the state style chosen by GetActualStyle into the dynamic style before
	/// drawing, and returns true when the name was handled. The three icon layers each take a
	/// single color into ForeColor: the back layer takes BackColor, the front layer ForeColor and
	/// the border layer BorderColor. Any other name goes to the base.
	/// </summary>
	protected override bool UpdateStyle(DynamicStyle style, Element element)
	{
		if (style.Name == "Button" || style.Name == "Normal")
		{
			Style actual = GetActualStyle(style.Name);
			// While the focus rectangle is shown, the border comes from FocusedBorder instead of
			// the state style.
			Style border = ShowFocusRectangle ? GetStyle("FocusedBorder") : actual;
			style.BackBrushProvider = actual.BackBrushProvider;
			style.Border = border.Border;
			style.BorderBrush = border.BorderBrush;
			style.ForeColor = actual.ForeColor;
			// BackImage follows the host control's background image, or is null when there is no
			// host.
			style.BackImage = HostControl?.BackgroundImage;
			return true;
		}
		if (style.Name == "BackIcon")
		{
			Style actual = GetActualStyle(style.Name);
			style.ForeColor = actual.BackColor;
			return true;
		}
		if (style.Name == "FrontIcon")
		{
			Style actual = GetActualStyle(style.Name);
			style.ForeColor = actual.ForeColor;
			return true;
		}
		if (style.Name == "BorderIcon")
		{
			Style actual = GetActualStyle(style.Name);
			style.ForeColor = actual.BorderColor;
			return true;
		}
		return base.UpdateStyle(style, element);
	}

	/// <summary>
	/// Replaces the glyph shown in the content panel.
	/// </summary>
	protected void SetIcon(C1Icon icon)
	{
		// The previous glyph elements are disposed before the new icon element is added.
		ElementExtensions.DisposeChildren(ContentPanel);
		IconElement element = IconExtensions.ToIconElement(icon);
		ContentPanel.Children.Add(element);
	}

	/// <summary>
	/// Gets the bounds of the glyph.
	/// </summary>
	protected virtual Rectangle GetChildBounds()
	{
		if (ContentPanel.HasChildren)
		{
			// Uses the first child's bounds relative to Root, shrunk by two scaled pixels on each
			// side through the negative inflate; without a glyph the result is Rectangle.Empty.
			Rectangle bounds = ContentPanel.Children[0].GetBounds(Root, true, true);
			int inflate = ScaleToDeviceDPI(-2);
			bounds.Inflate(inflate, inflate);
			return bounds;
		}
		return Rectangle.Empty;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the alignment of the glyph.
	/// </summary>
	public ContentAlignment CheckAlign
	{
		get { return _checkAlign; }
		set
		{
			// Assigning the current value does nothing; otherwise the panel is docked and aligned
			// again and layout is marked dirty.
			if (_checkAlign != value)
			{
				_checkAlign = value;
				UpdateContentAlignment(value);
				SetDirty(true, true);
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the element is drawn as a check box or as a button.
	/// </summary>
	public System.Windows.Forms.Appearance Appearance
	{
		get { return _appearance; }
		set
		{
			// Unlike CheckAlign, this runs even when the value is unchanged. The style name
			// chooses the Button or Normal path in GetActualStyle and UpdateStyle; if Style does
			// not exist yet, ApplyStyle later sets the name from Appearance.
			_appearance = value;
			ContentPanel.Visible = _appearance == System.Windows.Forms.Appearance.Normal;
			if (Style != null)
			{
				Style.Name = Appearance == System.Windows.Forms.Appearance.Button ? "Button" : "Normal";
				Invalidate();
			}
		}
	}

	#endregion

	#region Styles

	/// <summary>
	/// Creates every named state style that GetActualStyle can return, so it has to run before
	/// state-driven drawing. The argument is used as a CheckBoxBaseStyles. Button mode disposes the
	/// content panel style. Normal mode keeps one named Content.
	/// </summary>
	public override void ApplyStyle(BaseStyle style)
	{
		base.ApplyStyle(style);
		CheckBoxBaseStyles styles = style as CheckBoxBaseStyles;
		Style.Padding = styles.Padding;
		Style.Margins = styles.Margins;
		Style.Font = styles.Font;
		Style.Corners = styles.Corners;
		// Ellipse comes from the virtual IsEllipse, so a subclass can draw a round shape.
		Style.Ellipse = IsEllipse;
		if (Appearance == System.Windows.Forms.Appearance.Button)
		{
			Style.Name = "Button";
			Style.Border = styles.Button.Border;
			Style.Corners = styles.Button.Corners;
			PanelStyle?.Dispose();
			PanelStyle = null;
		}
		else
		{
			Style.Name = "Normal";
			Style.Border = styles.Normal.Border;
			if (PanelStyle == null)
				PanelStyle = new Style();
			PanelStyle.Name = "Content";
			// A left padding of 2 separates the glyph from the text; with empty text it is 0.
			PanelStyle.Padding = new Thickness(string.IsNullOrEmpty(Text) ? 0 : 2, 0, 0, 0);
			ScaleToDeviceDPI(PanelStyle);
		}
		ScaleToDeviceDPI(Style);

		Style defaultStyle = CreateStyle("Default");
		styles.Button.Default.ApplyToStyle(defaultStyle);
		defaultStyle.Border = styles.Button.Border;
		ScaleToDeviceDPI(defaultStyle);

		Style hotStyle = CreateStyle("Hot");
		styles.Button.Hot.ApplyToStyle(CreateStyle("Hot"));
		hotStyle.Border = styles.Button.Border;
		ScaleToDeviceDPI(hotStyle);

		Style pressedStyle = CreateStyle("Pressed");
		styles.Button.Pressed.ApplyToStyle(CreateStyle("Pressed"));
		pressedStyle.Border = styles.Button.Border;
		ScaleToDeviceDPI(pressedStyle);

		Style hotPressedStyle = CreateStyle("HotPressed");
		styles.Button.HotPressed.ApplyToStyle(CreateStyle("HotPressed"));
		hotPressedStyle.Border = styles.Button.Border;
		ScaleToDeviceDPI(hotPressedStyle);

		Style disabledStyle = CreateStyle("Disabled");
		styles.Button.Disabled.ApplyToStyle(CreateStyle("Disabled"));
		disabledStyle.Border = styles.Button.Border;
		ScaleToDeviceDPI(disabledStyle);

		// IsDefault is the button style used while the focus cue is shown. It takes the default
		// colors, a border inset from the main style and the Hot border color, so it depends on
		// Hot having been created above.
		Style isDefaultStyle = CreateStyle("IsDefault");
		styles.Button.Default.ApplyToStyle(isDefaultStyle);
		ScaleToDeviceDPI(isDefaultStyle);
		isDefaultStyle.Border = GetBorderInset(Style);
		isDefaultStyle.BorderColor = GetStyle("Hot").BorderColor;

		// The text and glyph style names here must match the ones GetActualStyle builds, including
		// the Unchecked prefix.
		styles.Normal.Text.Default.ApplyToStyle(CreateStyle("Text"));
		styles.Normal.Text.Disabled.ApplyToStyle(CreateStyle("TextDisabled"));
		styles.Normal.Glyph.Checked.Default.ApplyToStyle(CreateStyle("Glyph"));
		styles.Normal.Glyph.Checked.Hot.ApplyToStyle(CreateStyle("GlyphHot"));
		styles.Normal.Glyph.Checked.Pressed.ApplyToStyle(CreateStyle("GlyphPressed"));
		styles.Normal.Glyph.Checked.HotPressed.ApplyToStyle(CreateStyle("GlyphHotPressed"));
		styles.Normal.Glyph.Checked.Disabled.ApplyToStyle(CreateStyle("GlyphDisabled"));
		styles.Normal.Glyph.Unchecked.Default.ApplyToStyle(CreateStyle("UncheckedGlyph"));
		styles.Normal.Glyph.Unchecked.Hot.ApplyToStyle(CreateStyle("UncheckedGlyphHot"));
		styles.Normal.Glyph.Unchecked.Pressed.ApplyToStyle(CreateStyle("UncheckedGlyphPressed"));
		styles.Normal.Glyph.Unchecked.HotPressed.ApplyToStyle(CreateStyle("UncheckedGlyphHotPressed"));
		styles.Normal.Glyph.Unchecked.Disabled.ApplyToStyle(CreateStyle("UncheckedGlyphDisabled"));
		ApplyFocusedStyle(style);
	}

	#endregion

	#region private members

	/// <summary>
	/// Works in two passes. The first picks the dock side: the left column docks left, the right
	/// column docks right, and the centre column docks top, fill or bottom. The second sets the
	/// panel's own alignment inside that area; for example, TopCenter docks top, aligns near
	/// vertically and centers horizontally. Values outside these nine members leave the dock and
	/// alignment unchanged.
	/// </summary>
	private void UpdateContentAlignment(ContentAlignment alignment)
	{
		switch (alignment)
		{
			case ContentAlignment.TopLeft:
			case ContentAlignment.MiddleLeft:
			case ContentAlignment.BottomLeft:
				SetDock(ContentPanel, System.Windows.Forms.DockStyle.Left);
				break;
			case ContentAlignment.MiddleCenter:
				SetDock(ContentPanel, System.Windows.Forms.DockStyle.Fill);
				break;
			case ContentAlignment.TopCenter:
				SetDock(ContentPanel, System.Windows.Forms.DockStyle.Top);
				break;
			case ContentAlignment.BottomCenter:
				SetDock(ContentPanel, System.Windows.Forms.DockStyle.Bottom);
				break;
			case ContentAlignment.TopRight:
			case ContentAlignment.MiddleRight:
			case ContentAlignment.BottomRight:
				SetDock(ContentPanel, System.Windows.Forms.DockStyle.Right);
				break;
		}
		switch (alignment)
		{
			case ContentAlignment.TopLeft:
				ContentPanel.Style.VerticalAlignment = Alignment.Near;
				ContentPanel.Style.HorizontalAlignment = Alignment.Near;
				break;
			case ContentAlignment.TopCenter:
				ContentPanel.Style.VerticalAlignment = Alignment.Near;
				ContentPanel.Style.HorizontalAlignment = Alignment.Center;
				break;
			case ContentAlignment.TopRight:
				ContentPanel.Style.VerticalAlignment = Alignment.Near;
				ContentPanel.Style.HorizontalAlignment = Alignment.Far;
				break;
			case ContentAlignment.MiddleLeft:
				ContentPanel.Style.VerticalAlignment = Alignment.Center;
				ContentPanel.Style.HorizontalAlignment = Alignment.Near;
				break;
			case ContentAlignment.MiddleCenter:
				ContentPanel.Style.VerticalAlignment = Alignment.Center;
				ContentPanel.Style.HorizontalAlignment = Alignment.Center;
				break;
			case ContentAlignment.MiddleRight:
				ContentPanel.Style.VerticalAlignment = Alignment.Center;
				ContentPanel.Style.HorizontalAlignment = Alignment.Far;
				break;
			case ContentAlignment.BottomLeft:
				ContentPanel.Style.VerticalAlignment = Alignment.Far;
				ContentPanel.Style.HorizontalAlignment = Alignment.Near;
				break;
			case ContentAlignment.BottomCenter:
				ContentPanel.Style.VerticalAlignment = Alignment.Far;
				ContentPanel.Style.HorizontalAlignment = Alignment.Center;
				break;
			case ContentAlignment.BottomRight:
				ContentPanel.Style.VerticalAlignment = Alignment.Far;
				ContentPanel.Style.HorizontalAlignment = Alignment.Far;
				break;
		}
	}

	#endregion

	#region IPressableElement

	/// <summary>
	/// The explicit implementation lets press and hover handling drive this element's own state and
	/// repaint.
	/// </summary>
	bool IPressableElement.IsPressed
	{
		get { return IsPressed; }
		set { IsPressed = value; }
	}

	bool IPressableElement.IsHot
	{
		get { return IsHot; }
		set { IsHot = value; }
	}

	void IPressableElement.Invalidate()
	{
		Invalidate();
	}

	#endregion
}
