/*
 * Defines a button control that keeps its pressed state and button type in a lazily created
 * element, and takes its look from the current theme of ThemeProvider. Changing ButtonType updates
 * that element and reapplies the style. Assigning Styles copies values into the current theme
 * rather than replacing it. UI Automation requests are answered by a ButtonProvider.
 */
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using System.ComponentModel;
using System.Drawing;
using C1.Util.Licensing;
using C1.Win.Input.Localization;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input
{
    /// <summary>
    /// Represents a button control.
    /// </summary>
    [C1Description("C1Button", "Represents a button control.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [ToolboxItemAttribute(true)]
    [ToolboxBitmap(typeof(C1Button), "C1Button.png")]
    [Designer("C1.Win.Input.Design.C1ButtonDesigner")]
    public class C1Button : C1ButtonControl
    {
        #region Private Members
        /// <summary>
        /// Created only on the first read of ButtonElement; ButtonType uses this field directly, so
        /// ButtonElement must have been read before ButtonType is accessed.
        /// </summary>
        private ButtonStateBase _button;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1Button"/> class.
        /// </summary>
        public C1Button() : base(new ButtonControlOptions())
        {
            ProviderInfo.b(typeof(C1Button), this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Determines the style of the <see cref="C1Button"/> class.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1Button.ButtonType", "The button style type value.")]
        [DefaultValue(ButtonType.Default)]
        public ButtonType ButtonType
        {
            get
            {
                return _button.ButtonType;
            }
            set
            {
                // Equal values are skipped so that setting the same type again does not restyle
                // the control.
                if (_button.ButtonType != value)
                {
                    _button.ButtonType = value;
                    ApplyStyle();
                }
            }
        }

        internal override IPressableElement ButtonElement
        {
            get
            {
                // Lazy creation: later reads return the same ButtonElement instance through the
                // IPressableElement interface.
                if (_button == null)
                    _button = new ButtonElement();
                return _button;
            }
        }

        /// <summary>
        /// Gets or sets the style properties for the <see cref="C1Button"/> class.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1Button.Styles", "The C1Button styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyles Styles
        {
            // The as cast yields null when the current theme is not a ButtonStyles.
            get { return ThemeProvider.CurrentTheme as ButtonStyles; }
            set
            {
                // Values are copied into the existing theme object, so the getter keeps returning
                // the same reference after assignment.
                if (!ReferenceEquals(ThemeProvider.CurrentTheme, value))  // prevent recursion
                    ThemeProvider.CurrentTheme.Copy(value);
            }
        }
#endregion Properties

        #region UIA

        protected override UiaControl CreateUiaControl()
        {
            // Each call creates a new ButtonProvider bound to this control.
            return new ButtonProvider(this);
        }

        #endregion

    }
}
