/*
 * A text box control that draws through a MaskedTextBoxRenderer handed to its base class.
 * Construction checks licensing, installs a default editor behavior and then applies styling.
 * Styles exposes the theme provider's current theme, and assigning it copies values into that
 * theme instead of replacing it. When hosted as an embedded editor, Initialize copies colors and
 * font from an attribute dictionary into the styles before the base class initializes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;

#pragma warning disable CA2211

namespace C1.Win.Input
{
    /// <summary>
    /// Represents a Windows textbox control.
    /// </summary>
    [C1Description("C1TextBox", "Represents a Windows textbox control.")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1TextBox), "C1TextBox.png")]
    [Designer("C1.Win.Input.Design.C1TextBoxDesigner")]
    public class C1TextBox : C1.Win.Input.Base.C1TextBoxBase, IInputEditor, IEmbeddedEditor
    {

        #region Fields

        /// <summary>
        /// Created once in the constructor and passed to Impl; readonly, so the control keeps the
        /// same behavior for its whole life.
        /// </summary>
        readonly EditorBehavior _component;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public C1TextBox() : base(new MaskedTextBoxRenderer())
        {
            C1.Util.Licensing.ProviderInfo.Validate(typeof(C1TextBox), this);
            _component = new DefaultEditorBehavior();
            Impl(_component);
            // Runs last, after Impl has received the behavior object.
            ApplyStyle();
        }
        #endregion

        #region Properties

        #region Styles

        /// <summary>
        /// Gets or sets a style collections for the C1TextBox.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1TextBox.Styles", "The C1TextBox styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxStyles Styles
        {
            get
            {
                // Because of the as cast, this yields null when the current theme is not a
                // TextBoxStyles.
                return ThemeProvider.CurrentTheme as TextBoxStyles;
            }
            set
            {
                // Assigning the instance already in use is skipped; any other value has its
                // settings copied into the existing theme object, so the provider keeps its own
                // instance.
                if (ThemeProvider.CurrentTheme != value)
                {
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }

        #endregion

        #endregion

        #region Public Methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Initialize(object value, System.Collections.IDictionary attrs)
        {
            // The border is cleared to zero thickness before any attributes are applied.
            Styles.Border = C1.Framework.Thickness.Empty;
            // Each attribute is applied only when its key is present; the unboxing cast throws if
            // the stored value is not a Color.
            if (attrs.Contains("BackColor"))
            {
                Styles.Default.BackColor = (Color)attrs["BackColor"];
            }
            if (attrs.Contains("ForeColor"))
            {
                Styles.Default.ForeColor = (Color)attrs["ForeColor"];
            }
            if (attrs.Contains("Font"))
            {
                Styles.Font = (Font)attrs["Font"];
            }
            // The base class initializes only after the style changes above are in place.
            base.Initialize(value, attrs);
        }

        /// <summary>
        /// Gets the style for the <see cref="C1TextBox"/> control.
        /// </summary>
        /// <returns>A style of the <see cref="C1TextBox"/> control.</returns>
        C1.Win.Themes.BaseStyle IInputEditor.GetStyles()
        {
            return Styles;
        }

        #endregion

        /// <summary>
        /// Creates an Microsoft uiautomation control for <see cref="C1TextBox"/>.
        /// </summary>
        /// <returns>
        /// An Microsoft uiautomation control created for <see cref="C1TextBox"/>..
        /// </returns>
        protected override UiaControl CreateUiaControl()
        {
            // Each call builds a new automation peer bound to this control.
            return new TextBoxUiaControl(this);
        }
    }
}
