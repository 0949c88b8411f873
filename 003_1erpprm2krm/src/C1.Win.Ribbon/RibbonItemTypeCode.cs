/*
 * Item kind codes returned by IRibbonItem.TypeCode, numbered one after another from Abstract at
 * zero to TrackBar at thirty-seven. The EditorBrowsable attribute hides the type from
 * IntelliSense.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum RibbonItemTypeCode
    {
        /// <summary>
        /// Zero, so a TypeCode field never assigned reads as Abstract.
        /// </summary>
        Abstract = 0,
        AppMenu = 1,
        BackstageViewTab = 2,
        BackstageView = 3,
        BottomToolBar = 4,
        Button = 5,
        CheckBox = 6,
        ColorPicker = 7,
        ColorPickerItem = 8,
        ComboBox = 9,
        ConfigToolBar = 10,
        ContextualTabGroup = 11,
        ControlHost = 12,
        DatePicker = 13,
        FontComboBox = 14,
        Gallery = 15,
        GalleryItem = 16,
        Group = 17,
        Label = 18,
        ListItem = 19,
        Menu = 20,
        NumericBox = 21,
        ProgressBar = 22,
        Qat = 23,
        QatGroupButton = 24,
        RadioButton = 25,
        Ribbon = 26,
        Separator = 27,
        SplitButton = 28,
        StatusBar = 29,
        Tab = 30,
        TextBox = 31,
        TimePicker = 32,
        ToggleButton = 33,
        ToggleGroup = 34,
        ToolBar = 35,
        TopToolBar = 36,
        TrackBar = 37,
    }
}
