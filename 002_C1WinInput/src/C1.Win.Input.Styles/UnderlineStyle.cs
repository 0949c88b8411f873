using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Class encapsulating C1DateEdit's underline style.
    /// </summary>
    public class UnderlineStyle : BaseC1FrameworkStyle
    {
        #region Styles
        internal UnderlineStyle()
        {
            // Each state gets its own instance, so changing one state's underline never alters
            // another's. The serialize and reset helpers below dereference these objects and rely
            // on a style being stored under each key.
            Default = new StateUnderlineStyle();
            Hot = new StateUnderlineStyle();
            Focused = new StateUnderlineStyle();
            Readonly = new StateUnderlineStyle();
            Disabled = new StateUnderlineStyle();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine 
        /// the general appearance of the element in the default state.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Default
        {
            get
            {
                // The key text must be identical in the getter, the setter and the helpers. A
                // value of another type makes the cast throw.
                return (StateUnderlineStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Default"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Default"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDefault()
        {
            // With Content visibility the designer writes this object's inner values, so
            // persistence depends on whether any of them has moved from its default.
            return !Default.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Default"/> property to it's default value.
        /// </summary>
        protected void ResetDefault()
        {
            // Resetting in place keeps the same object stored, so code holding a reference to
            // Default sees the restored values.
            Default.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of element on the screen when the cursor is over it.
        /// </summary>
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Hot
        {
            get
            {
                return (StateUnderlineStyle)GetProperty("Hot");
            }
            set
            {
                SetProperty(value, "Hot");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Hot"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Hot"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeHot()
        {
            // As with Default, this state is written only when its contents differ from their
            // defaults.
            return !Hot.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Hot"/> property to it's default value.
        /// </summary>
        protected void ResetHot()
        {
            // This resets in place, as for Default.
            Hot.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the focused element on the screen.
        /// </summary>
        [C1Description("Style.Focused", "The style containing display attributes that determine the general appearance of the focused element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Focused
        {
            get
            {
                return (StateUnderlineStyle)GetProperty("Focused");
            }
            set
            {
                SetProperty(value, "Focused");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Focused"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Focused"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeFocused()
        {
            // Each state is persisted independently, so a customized Focused on its own still
            // produces designer output.
            return !Focused.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Focused"/> property to it's default value.
        /// </summary>
        protected void ResetFocused()
        {
            Focused.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the readonly element on the screen.
        /// </summary>
        [C1Description("Style.Readonly", "The style containing display attributes that determine the general appearance of the readonly element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Readonly
        {
            get
            {
                // The name is spelled Readonly here and in every helper, because the designer
                // matches ShouldSerializeReadonly and ResetReadonly to this exact property name.
                return (StateUnderlineStyle)GetProperty("Readonly");
            }
            set
            {
                SetProperty(value, "Readonly");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Readonly"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Readonly"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeReadonly()
        {
            return !Readonly.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Readonly"/> property to it's default value.
        /// </summary>
        protected void ResetReadonly()
        {
            Readonly.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the disabled element on the screen.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateUnderlineStyle Disabled
        {
            get
            {
                // Disabled follows the same pattern. Adding a new state needs a constructor entry
                // plus matching ShouldSerialize and Reset methods.
                return (StateUnderlineStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Disabled"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Disabled"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Disabled"/> property to it's default value.
        /// </summary>
        protected void ResetDisabled()
        {
            Disabled.Reset();
        }
        #endregion
    }
}
