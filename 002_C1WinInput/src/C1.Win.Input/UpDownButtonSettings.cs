using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
    /// <summary>
    /// Represents the settings for buttons displayed in the dropdown.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UpDownButtonSettings : ButtonSettingsBase
    {
        private UpDownButtonAlignment _alignment;
        private C1Icon _upIcon;
        private C1Icon _downIcon;
        private bool _interceptKeys = true;

        /// <summary>
        /// The visibility default is passed to the base settings; by default the buttons start
        /// hidden.
        /// </summary>
        public UpDownButtonSettings(bool defaultVisible = false) : base(defaultVisible)
        {
        }

        /// <summary>
        /// Gets or sets a value that determines the alignment of the UpDown buttons.
        /// </summary>
        /// <remarks>
        /// The default value will set the alignment to the far side of each line that is not a combobox.
        /// </remarks>
        [C1Description("UpDownButtonSettings.Alignment", "The alignment of the UpDown buttons.")]
        [DefaultValue(UpDownButtonAlignment.Default)]
        public UpDownButtonAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                if (_alignment != value)
                {
                    _alignment = value;
                    OnPropertyChanged("Alignment");
                }
            }
        }

        /// <summary>
        /// Gets or sets the image that is displayed on the text box control's up button.
        /// </summary>
        [C1Description("ButtonSettings.UpIcon", "The C1Icon that is displayed on the Up button.")]
        [DefaultValue(null)]
        public C1Icon UpIcon
        {
            get
            {
                return _upIcon;
            }
            set
            {
                // This compares references, so assigning the same icon again raises no change
                // notification.
                if (_upIcon != value)
                {
                    _upIcon = value;
                    OnPropertyChanged("UpIcon");
                }
            }
        }

        /// <summary>
        /// Gets or sets the image that is displayed on the text box control's up button.
        /// </summary>
        [C1Description("C1TextBox.UpImage", "The image that is displayed on the Up button.")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image UpImage
        {
            get
            {
                // Only bitmap icons expose an image. Any other icon type reads as null here even
                // though an up icon is set.
                var icon = _upIcon as C1BitmapIcon;
                if (icon != null)
                    return icon.Source;
                return null;
            }
            set
            {
                // Null clears the whole UpIcon, including an icon that is not a bitmap icon.
                if (value == null)
                {
                    UpIcon = null;
                    return;
                }

                var icon = _upIcon as C1BitmapIcon;
                if (icon != null)
                {
                    // The existing icon is updated in place. UpIcon is not reassigned, so no
                    // UpIcon change is raised here, and the icon keeps the Size from its first
                    // image.
                    icon.Source = value;
                }
                else
                {
                    // A new icon takes its size from the image; a 16x16 image gives a 16x16 icon.
                    icon = new C1BitmapIcon { Source = value, Size = value.Size };
                    UpIcon = icon;
                }
            }
        }


        /// <summary>
        /// Gets or sets the image that is displayed on the text box control's down button.
        /// </summary>
        [C1Description("ButtonSettings.DownIcon", "The C1Icon that is displayed on the Down button.")]
        [DefaultValue(null)]
        public C1Icon DownIcon
        {
            get
            {
                return _downIcon;
            }
            set
            {
                if (_downIcon != value)
                {
                    _downIcon = value;
                    OnPropertyChanged("DownIcon");
                }
            }
        }


        /// <summary>
        /// Gets or sets the image that is displayed on the text box control's down button.
        /// </summary>
        [C1Description("C1TextBox.DownImage", "The image that is displayed on the Down button.")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image DownImage
        {
            get
            {
                // This mirrors UpImage: only a bitmap icon yields an image, and any other icon
                // type reads as null.
                var icon = _downIcon as C1BitmapIcon;
                if (icon != null)
                    return icon.Source;
                return null;
            }
            set
            {
                if (value == null)
                {
                    DownIcon = null;
                    return;
                }

                var icon = _downIcon as C1BitmapIcon;
                if (icon != null)
                {
                    // The icon is updated in place, with no DownIcon change raised and the
                    // original Size kept.
                    icon.Source = value;
                }
                else
                {
                    icon = new C1BitmapIcon { Source = value, Size = value.Size };
                    DownIcon = icon;
                }
            }
        }

        /// <summary>
        /// Determines if the up/down buttons intercept and handle Up and Down arrow keys while the dropdown button has 
        /// the focus.
        /// </summary>
        /// <remarks>
        /// Due to the focus behaviour of the dropdown part of the combo, setting the InterceptKeys property to true causes 
        /// up/down buttons to operate the numbers no matter if the dropdown button has focus or is if it is in disabled or 
        /// non-tabstop state. <p>If you set the property to false, the dropdown will eventually eat up these keys when it has 
        /// focus causing the UpDown buttons to work only if they were clicked with the mouse. </p>
        /// </remarks>
        [DefaultValue(true)]
        [C1Category("Behavior")]
        [C1Description("C1DropDownControl.InterceptArrowKeys", "Determines if the up/down buttons intercept and handle Up and Down arrow keys.")]
        public bool InterceptKeys
        {
            get
            {
                return _interceptKeys;
            }
            set
            {
                if (_interceptKeys != value)
                {
                    _interceptKeys = value;
                    OnPropertyChanged("InterceptKeys");
                }
            }
        }
    }
}
