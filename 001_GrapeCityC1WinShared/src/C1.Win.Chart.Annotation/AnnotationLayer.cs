/*
 * Attaches a set of annotations to one FlexChart: the constructor hooks the chart's Rendering,
 * Rendered and MouseMove events, and Remove unhooks them. Adding an item to Annotations subscribes
 * the layer to its PropertyChanged and sets its ownerChart, and any collection or property change
 * asks the chart to redraw. On each render pass the shared AnnotationRenderer draws the whole
 * layer from one of the two render events, chosen by DrawOnTop. Its hit test on mouse movement
 * decides whether an annotation tooltip appears.
 */
using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides AnnotationLayer class.
    /// </summary>
    public class AnnotationLayer : IAnnotationLayer
    {
        private FlexChart _chart;

        private ChartToolTip _tooltip;

        /// <summary>
        /// Where the annotation tooltip was last shown, or Point.Empty when none is shown; it stops
        /// the tooltip from being re-shown while the mouse reports the same point.
        /// </summary>
        private Point _oldPoint = System.Drawing.Point.Empty;

        /// <summary>
        /// Gets the collection of annotation elements in the AnnotationLayer.
        /// </summary>
        [C1Description("Annotation.AnnotationLayer.Annotations", "Gets the collection of annotation elements in the AnnotationLayer.")]
        public ObservableCollection<IAnnotationBase> Annotations
        {
            get
            {
                return _annotations;
            }
        }

        private bool _drawOnTop = true;
        /// <summary>
        /// Gets or sets a value which indicates whether to draw annotaions on the top of the chart.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("Annotation.AnnotationLayer.DrawOnTop", "Gets or sets a value which indicates whether to draw annotaions on the top of the chart.")]
        public bool DrawOnTop
        {
            get { return _drawOnTop; }
            // Redraws on every assignment, even when the value is unchanged.
            set { _drawOnTop = value; Redraw(); }
        }

        private ObservableCollection<IAnnotationBase> _annotations;

        private AnnotationRenderer _renderer;

        ///create an instance of AnnotationLayer class with chart.
        public AnnotationLayer(FlexChart chart)
        {
            if (chart == null) { throw new ArgumentNullException(); }

            _chart = chart;
            _renderer = new AnnotationRenderer(chart);
            _chart.Rendering += OnChartRendering;
            _chart.Rendered += OnChartRendered;
            _annotations = new ObservableCollection<IAnnotationBase>();
            Annotations.CollectionChanged += OnAnnotationsChanged;
            _tooltip = new ChartToolTip(chart);
            _chart.MouseMove += ChartMouseMove;
        }

        /// Remove this AnnotationLayer element.
        public void Remove()
        {
            // Unhooks the three chart events the constructor hooked, and clears each annotation's
            // ownerChart so they no longer refer to this chart.
            _chart.Rendering -= OnChartRendering;
            _chart.Rendered -= OnChartRendered;
            _chart.MouseMove -= ChartMouseMove;
            foreach (var annotation in Annotations)
            {
                (annotation as AnnotationBase).ownerChart = null;
            }
        }

        private void ChartMouseMove(object sender, MouseEventArgs e)
        {
            var annotation = _renderer.HitTest(new _Point(e.X, e.Y), 0);
            // A null hit or an annotation with null or empty tooltip text takes the else branch,
            // which hides the tooltip.
            if(annotation != null && !string.IsNullOrEmpty(annotation.TooltipText))
            {
                if (_oldPoint != e.Location)
                {
                    var size = TextRenderer.MeasureText(annotation.TooltipText, SystemFonts.DefaultFont);
                    // The tooltip sits above the cursor by the text height plus 11 pixels; for
                    // text 13 pixels high it appears 24 pixels above e.Y.
                    var buffer = size.Height + 11;
                    _tooltip.Show(annotation.TooltipText, _chart, e.X, e.Y - buffer);
                    _oldPoint = e.Location;
                    // The chart's _trackTooltip flag goes false whenever an annotation tooltip is
                    // shown and back to true in the else branch, so it always switches together
                    // with the tooltip.
                    _chart._trackTooltip = false;
                }
            }
            else
            {
                _tooltip.Hide(_chart);
                _oldPoint = Point.Empty;
                _chart._trackTooltip = true;
            }
        }

        private void OnAnnotationsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // The foreach casts every item to AnnotationBase, so adding any other
                // IAnnotationBase implementation throws InvalidCastException here.
                foreach (AnnotationBase newAnnotation in e.NewItems)
                {
                    newAnnotation.PropertyChanged += OnAnnotationPropertyChanged;
                    newAnnotation.ownerChart = _chart;
                }
            }
            if (e.OldItems != null)
            {
                foreach (AnnotationBase oldAnnotation in e.OldItems)
                {
                    // Unsubscribing removed annotations keeps their later property changes from
                    // redrawing this chart.
                    oldAnnotation.PropertyChanged -= OnAnnotationPropertyChanged;
                }
            }
            Redraw();
        }

        private void Redraw()
        {
           if (_chart != null)
            {
                _chart.Redraw();
            }
        }

        private void OnAnnotationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Redraw();
        }

        private void OnChartRendering(object sender, RenderEventArgs e)
        {
            // Exactly one of the two handlers draws per pass, so annotations are never drawn
            // twice: Rendering when DrawOnTop is false, Rendered when it is true.
            if (DrawOnTop == false)
            {
                _renderer.DrawAnnotations(this, e.Engine);
            }
        }
        private void OnChartRendered(object sender, RenderEventArgs e)
        {
            if (DrawOnTop)
            {
                _renderer.DrawAnnotations(this, e.Engine);
            }
        }
    }

}
