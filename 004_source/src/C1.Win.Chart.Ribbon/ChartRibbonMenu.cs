using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Chart;
using C1.Framework;
using C1.Win.Chart.Toolbar.Common;
using C1.Win.Ribbon;

namespace C1.Win.Chart.Ribbon
{
    #region ChartRibbonMenu

    public class ChartRibbonMenu : RibbonMenu
    {
        FlexChart _chart;
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartRibbonMenu" /> class.
        /// </summary>
        /// <param name="text">The caption text.</param>
        public ChartRibbonMenu(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Gets the collection of named images.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public IconSet IconSet
        {
            get { return base.IconSet; }
        }

        /// <summary>
        /// The <see cref="FlexChart"/> instance specified as argument for <see cref="ChartRibbonMenu"/> constructor.
        /// </summary>
        protected FlexChart Chart
        {
            get
            {
                return _chart;
            }
            set
            {
                _chart = value;
            }
        }

        /// <summary>
        /// The method is used to create toggle buttons from enumeration values.
        /// For parameters <paramref name="items"/> and <paramref name="names"/> it is important
        /// to have the corresponding indexes regarding of enum item value.
        /// If either of this parameters aren't specified enum item names will be used.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="val">The current value of the enum.</param>
        /// <param name="action">The action to be performed with the value of the enum if toggle button is pressed.</param>
        /// <param name="items">The array of enum items. It allows restriciton or specify custom order of the button members.</param>
        /// <param name="names">The colletion of names for each of the items.</param>
        protected void MenuItemFromEnum<T>(T val, Action<T> action, T[] items = null, string[] names = null) where T : Enum
        {
            Array list;
            if (items != null)
                list = items;
            else
                list = Enum.GetValues(typeof(T));
            List<RibbonToggleButton> menuItems = new List<RibbonToggleButton>();
            foreach (T item in list)
            {
                int index = Convert.ToInt32(item);
                // names is indexed by the item's integer value, not its position in list, so a
                // reordered items array still gets matching captions. Values at or past
                // names.Length fall back to the enum name.
                string name = names != null && index < names.Length ? names[index] : item.ToString();
                // The image is looked up by the enum name, not by the display caption, so custom
                // names don't change the icon.
                RibbonToggleButton btn = new RibbonToggleButton(GetImage(item.ToString()))
                {
                    Tag = item,
                    Pressed = item.Equals(val)
                };
                btn.Text = name;
                btn.Click += (s, e) =>
                {
                    // Makes the buttons from this call act as a radio group: only the clicked one
                    // stays pressed. Pressing is updated before action runs.
                    foreach (RibbonToggleButton menuItem in menuItems)
                    {
                        menuItem.Pressed = menuItem == s;
                    }
                    if (action != null)
                    {
                        action(item);
                    }
                };
                Items.Add(btn);
                menuItems.Add(btn);
            }
        }

        /// <summary>
        /// Returns initialized <see cref="RibbonButton"/> instance
        /// </summary>
        /// <param name="text">The button text label.</param>
        /// <param name="image">The button image.</param>
        /// <param name="action">The action to be performed after the button is clicked.</param>
        /// <returns>The <see cref="RibbonButton"/> used to customize ribbon menu content.</returns>
        protected RibbonButton CreateButton(string text, Image image, Action action)
        {
            RibbonButton btn = new RibbonButton(text, image);
            btn.Click += (s, a) => action();
            return btn;
        }

        /// <summary>
        /// Returns initialized <see cref="RibbonToggleButton"/> instance
        /// </summary>
        /// <param name="text">The button text label.</param>
        /// <param name="val">The current value.</param>
        /// <param name="action">The action to be performed after the button is Pressed changed.</param>
        /// <returns>The <see cref="RibbonToggleButton"/> used to customize ribbon menu content.</returns>
        protected RibbonToggleButton CreateToggleButton(string text, bool val, Action<bool> action)
        {
            RibbonToggleButton btn = new RibbonToggleButton() { Text = text, Pressed = val };
            // Fires on every Pressed change, including ones set from code, and passes the new
            // state.
            btn.PressedChanged += (s, a) => action(btn.Pressed);
            return btn;
        }

        /// <summary>
        /// Method is to be overriden to get the <see cref="Image"/> instance depend on the image name.
        /// </summary>
        /// <param name="name">The name of default image.</param>
        protected virtual Image GetImage(string name)
        {
            return ChartHelpers.LoadImageResource(name);
        }

        /// <summary>
        /// Protected method for ability to retrieve <see cref="FlexChart"/> instance in overriden methods of the menu class.
        /// </summary>
        protected FlexChart GetChart()
        {
            // An explicitly set Chart takes priority. Otherwise the chart is resolved from the
            // menu's ribbon, and the result may be null.
            return Chart ?? RibbonTools.GetChart(this);
        }
    }
    #endregion

    #region ChartTypeRibbonMenu

    public class ChartTypeRibbonMenu: ChartRibbonMenu, IChartChanged
    {
        static ChartType[] _chartTypes;
        ChartType _chartType;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartTypeRibbonMenu" /> class.
        /// </summary>
        public ChartTypeRibbonMenu()
            : base("Chart Type")
        {
            CreateMenu();
        }

        private void CreateMenu()
        {
            _chartType = GetChartType();
            // A null _chartTypes makes MenuItemFromEnum list every ChartType value.
            MenuItemFromEnum<ChartType>(_chartType, t =>
            {
                var chart = GetChart();
                if (chart != null)
                {
                    // The cached type only changes when a chart exists. The icon below still
                    // follows the clicked item either way.
                    _chartType = chart.ChartType = t;
                }
                SmallImage = GetImage(t.ToString());
            }, _chartTypes);
            SmallImage = GetImage(_chartType.ToString());
        }

        void IChartChanged.OnChartChanged()
        {
            // Rebuilds when the menu is empty or the chart's type was changed elsewhere. This
            // keeps the pressed button and icon in sync with the chart.
            if (Items.Count == 0 || GetChartType() != _chartType)
            {
                // Clear first, because MenuItemFromEnum appends to Items and would otherwise
                // duplicate every button.
                Items.Clear();
                CreateMenu();
            }
        }

        /// <summary>
        /// With no chart available, Column is reported, so the menu still shows a pressed item.
        /// </summary>
        private ChartType GetChartType()
        {
            var chart = GetChart();
            if (chart != null)
            {
                return chart.ChartType;
            }
            else
                return ChartType.Column;
        }
    }
    #endregion
}
