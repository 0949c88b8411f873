/*
 * Ribbon controls that act on a FlexChart found through the ribbon: a color picker that edits the
 * chart's ForeColor or BackColor, and buttons that copy, export or print the chart. Each control
 * looks the chart up again when it acts rather than keeping a reference. The color picker also
 * receives IChartChanged calls and pulls the chart's color back in, so its swatch icon and the
 * chart stay in step in both directions.
 */
namespace C1.Win.Chart.Ribbon
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using C1.Chart;
    using C1.Win.Chart.Toolbar.Common;
    using C1.Win.Ribbon;
    using C1.Framework;

    public class ChartRibbonColorPicker : RibbonColorPicker, IChartChanged
    {
        /// <summary>
        /// True edits ForeColor and false edits BackColor; the same flag picks the base label.
        /// </summary>
        bool _isFG;

        public ChartRibbonColorPicker(bool isFG) : base(isFG ? "ForeColor" : "BackColor")
        {
            _isFG = isFG;
            Initialize();
        }

        /// <summary>
        /// Seeds the picker from the chart's color before SelectedColorChanged is hooked, so this
        /// first assignment can't reach the handler and write the same color back. Without a chart
        /// the picker keeps its default color.
        /// </summary>
        private void Initialize()
        {
            var c = GetChart();
            if (c != null)
            {
                this.Color = _isFG ? c.ForeColor : c.BackColor;
            }
            SmallImage = GetColorImage(Color);
            // Each user pick redraws the swatch, then writes the color to whichever chart property
            // _isFG selects.
            this.SelectedColorChanged += delegate (Object s, EventArgs a)
            {
                this.SmallImage = GetColorImage(Color);
                var chart = GetChart();
                if (chart != null)
                {
                    if (_isFG)
                    {
                        chart.ForeColor = Color;
                    }
                    else
                    {
                        chart.BackColor = Color;
                    }
                }
            };
        }
        /// <summary>
        /// Resolves the chart from the ribbon on every call, so callers must handle null.
        /// </summary>
        private FlexChart GetChart()
        {
            return RibbonTools.GetChart(this);
        }
        /// <summary>
        /// Copies in only a real difference: with chart BackColor White and picker Black, the
        /// picker becomes White and gets a new swatch, while equal colors leave both untouched.
        /// </summary>
        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            if (chart != null && Color != (_isFG ? chart.ForeColor : chart.BackColor)) // called on each render: a new image lays the ribbon out
            {
                Color = _isFG ? chart.ForeColor : chart.BackColor;
                SmallImage = GetColorImage(Color);
            }
        }

        /// <summary>
        /// Returns a new 16x16 bitmap filled entirely with clr, used as the small icon that shows
        /// the current color.
        /// </summary>
        private Image GetColorImage(Color clr)
        {
            var img = new Bitmap(16, 16);
            using (Graphics gfx = Graphics.FromImage(img))
            using (SolidBrush brush = new SolidBrush(clr))
            {
                gfx.FillRectangle(brush, 0, 0, img.Width, img.Height);
            }
            return img;
        }
        /// <summary>
        /// Same steps as the SelectedColorChanged handler: redraw the swatch, then push Color to
        /// the chart when one is found.
        /// </summary>
        private void OnColorChanged(Object sender, EventArgs a)
        {
            this.SmallImage = GetColorImage(Color);
            var chart = GetChart();
            if (chart != null)
            {
                if (_isFG)
                {
                    chart.ForeColor = Color;
                }
                else
                {
                    chart.BackColor = Color;
                }
            }
        }
    }

    public class ChartRibbonButton : RibbonButton
    {
        /// <summary>
        /// Re-declared with only a getter and hidden from designer serialization, so designer code
        /// writes no IconSet for chart buttons.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public IconSet IconSet
        {
            get
            {
                return base.IconSet;
            }
        }

        /// <summary>
        /// Found through the parent group; null when the button isn't in a ChartRibbonGroup or the
        /// group has no chart.
        /// </summary>
        protected FlexChart Chart
        {
            get
            {
                var group = Group as ChartRibbonGroup;
                return group?.GetChart();
            }
        }
    }

    public class CopyRibbbonButton : ChartRibbonButton
    {
        public CopyRibbbonButton()
        {
            Text = "Copy";
            SmallImage = ChartHelpers.LoadImageResource("Copy");
            Click += (s, e) =>
            {
                // The null-conditional call makes Copy do nothing when there is no chart.
                Chart?.SaveImage();
            };
        }
    }
    public class ExportPngRibbbonButton : ChartRibbonButton
    {
        public ExportPngRibbbonButton()
        {
            Text = "PNG..";
            SmallImage = ChartHelpers.LoadImageResource("ExportPNG");
            Click += (s, e) =>
            {
                // Passes Chart as it is, possibly null, to the shared save helper; the JPG and SVG
                // buttons differ only in the format.
                ChartHelpers.SaveChartImage(Chart, ImageFormat.Png);
            };
        }
    }
    public class ExportJpgRibbbonButton : ChartRibbonButton
    {
        public ExportJpgRibbbonButton()
        {
            Text = "JPG..";
            SmallImage = ChartHelpers.LoadImageResource("ExportJPG");
            Click += (s, e) =>
            {
                ChartHelpers.SaveChartImage(Chart, ImageFormat.Jpg);
            };
        }
    }
    public class ExportSvgRibbbonButton : ChartRibbonButton
    {
        public ExportSvgRibbbonButton()
        {
            Text = "SVG..";
            SmallImage = ChartHelpers.LoadImageResource("ExportSVG");
            Click += (s, e) =>
            {
                ChartHelpers.SaveChartImage(Chart, ImageFormat.Svg);
            };
        }
    }
    public class PrintRibbbonButton : ChartRibbonButton
    {
        public PrintRibbbonButton()
        {
            Text = "Print";
            SmallImage = ChartHelpers.LoadImageResource("Print");
            Click += (s, e) =>
            {
                // The flag is false here and true for the Print Preview button, the only
                // difference between the two.
                ChartHelpers.PrintChart(Chart,false);
            };
        }
    }
    public class PrintPreviewRibbbonButton : ChartRibbonButton
    {
        public PrintPreviewRibbbonButton()
        {
            Text = "Print Preview..";
            SmallImage = ChartHelpers.LoadImageResource("Preview");
            Click += (s, e) =>
            {
                ChartHelpers.PrintChart(Chart, true);
            };
        }
    }
}
