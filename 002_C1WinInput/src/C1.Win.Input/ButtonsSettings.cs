using System;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
	/// <summary>
	/// Where an editor shows its up and down buttons.
	/// </summary>
	public enum UpDownButtonAlignment
	{
		/// <summary>The editor's default place: small buttons one above the other at the far side.</summary>
		Default,
		/// <summary>Small buttons one above the other at the right (the default place).</summary>
		Mini = Default,
		/// <summary>The up button at the right, the down button at the left.</summary>
		UpRightDownLeft,
		/// <summary>The up button at the left, the down button at the right.</summary>
		UpLeftDownRight
	}

	/// <summary>
	/// The settings shared by the buttons of an editor: shown, enabled, width.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class ButtonSettingsBase : INotifyPropertyChanged
	{
		private readonly bool _defaultVisible;
		private bool _visible, _enabled = true;
		private int _width = 16;

		/// <summary>Creates the settings of a button shown or not by default.</summary>
		protected ButtonSettingsBase(bool defaultVisible)
		{
			_defaultVisible = _visible = defaultVisible;
		}

		/// <summary>Occurs when a setting changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Gets or sets whether the button is shown.</summary>
		[C1Description("ButtonSettings.Visible", "Determines whether the button is shown.")]
		public bool Visible
		{
			get { return _visible; }
			set { if (_visible != value) { _visible = value; OnPropertyChanged("Visible"); } }
		}

		/// <summary>Gets or sets whether the button can be clicked.</summary>
		[C1Description("ButtonSettings.Enabled", "Determines whether the button is enabled.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return _enabled; }
			set { if (_enabled != value) { _enabled = value; OnPropertyChanged("Enabled"); } }
		}

		/// <summary>Gets or sets the width of the button in logical pixels.</summary>
		[C1Description("ButtonSettings.Width", "The width of the button.")]
		[DefaultValue(16)]
		public int Width
		{
			get { return _width; }
			set { if (_width != value) { _width = value; OnPropertyChanged("Width"); } }
		}

		/// <summary>Raises <see cref="PropertyChanged"/>.</summary>
		protected void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		internal bool ShouldSerialize()
		{
			return _visible != _defaultVisible || !_enabled || _width != 16;
		}

		internal virtual void Reset()
		{
			Visible = _defaultVisible;
			Enabled = true;
			Width = 16;
		}
	}

	/// <summary>
	/// The settings of a drop-down, modal or custom button of an editor.
	/// </summary>
	public class ButtonSettings : ButtonSettingsBase
	{
		private C1Icon _icon;

		/// <summary>Creates the settings of a button shown or not by default.</summary>
		public ButtonSettings(bool defaultVisible = false) : base(defaultVisible)
		{
		}

		/// <summary>Gets or sets the icon of the button; null shows the default icon.</summary>
		[C1Description("ButtonSettings.Icon", "The C1Icon that is displayed on the button.")]
		[DefaultValue(null)]
		public C1Icon Icon
		{
			get { return _icon; }
			set { if (_icon != value) { _icon = value; OnPropertyChanged("Icon"); } }
		}

		internal override void Reset()
		{
			base.Reset();
			Icon = null;
		}
	}

	/// <summary>
	/// The settings of the buttons of an editor. A change raises <see cref="PropertyChanged"/> with the name
	/// "Button_Property" (UpDown, DropDown, Modal or Custom).
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ButtonsSettings
	{
		/// <summary>Creates the settings, with the buttons shown by default.</summary>
		public ButtonsSettings(bool upDown, bool dropDown, bool modal, bool custom)
		{
			UpDownButton = new UpDownButtonSettings(upDown);
			DropDownButton = new ButtonSettings(dropDown);
			ModalButton = new ButtonSettings(modal);
			CustomButton = new ButtonSettings(custom);
			UpDownButton.PropertyChanged += (s, e) => Relay("UpDown", e);
			DropDownButton.PropertyChanged += (s, e) => Relay("DropDown", e);
			ModalButton.PropertyChanged += (s, e) => Relay("Modal", e);
			CustomButton.PropertyChanged += (s, e) => Relay("Custom", e);
		}

		/// <summary>Occurs when a setting of a button changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Gets the settings of the up and down buttons.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UpDownButtonSettings UpDownButton { get; }

		/// <summary>Gets the settings of the drop-down button.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonSettings DropDownButton { get; }

		/// <summary>Gets the settings of the modal button.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonSettings ModalButton { get; }

		/// <summary>Gets the settings of the custom button.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonSettings CustomButton { get; }

		private void Relay(string button, PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(button + "_" + e.PropertyName));
		}

		internal bool ShouldSerialize()
		{
			return UpDownButton.ShouldSerialize() || DropDownButton.ShouldSerialize() || ModalButton.ShouldSerialize() || CustomButton.ShouldSerialize();
		}

		internal void Reset()
		{
			UpDownButton.Reset();
			DropDownButton.Reset();
			ModalButton.Reset();
			CustomButton.Reset();
		}
	}
}
