using System.Drawing;
using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides image annotation which can contain an image in the specified position on the chart.
    /// </summary>
    public class Image : AnnotationBase, IImage
    {
        private double _width;
        private double _height;
        private System.Drawing.Image _sourceImage;

        /// <summary>
        /// Gets or sets the source image of image annotation.
        /// </summary>
        [C1Description("Annotation.Image.SourceImage", "Gets or sets the source image of image annotation.")]
        public System.Drawing.Image SourceImage
        {
            get { return _sourceImage; }
            set
            {
                if (_sourceImage == value)
                    return;
                _sourceImage = value;
                OnPropertyChanged("SourceImage");
            }
        }

        /// <summary>Gets or sets the width of image annotation.</summary>
        /// <remarks>The size of image will be the original width of image source if the value is zero.
        /// </remarks>
        [C1Description("Annotation.Image.Width", "Gets or sets the width of image annotation.")]
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                    return;
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        /// <summary>Gets or sets the height of image annotation.</summary>
        /// <remarks>The size of image will be the original height of image source if the value is zero.</remarks>
        [C1Description("Annotation.Image.Height", "Gets or sets the height of image annotation.")]
        public double Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                    return;
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        /// Create a default instance of Image annotation.
        public Image()
        {
        }

        /// Create a instance of Image annotation with source image.
        public Image(System.Drawing.Image sourceImage)
            : this()
        {
            SourceImage = sourceImage;
        }

        /// Create a instance of Image annotation with source image, width and height.
        public Image(System.Drawing.Image sourceImage, int width, int height)
            : this(sourceImage)
        {
            Width = width;
            Height = height;
        }

        object IImage.SourceImage { get => this.SourceImage; set => this.SourceImage = value as System.Drawing.Image; }

        protected override _Size GetSize()
        {
            _Size size = new _Size();
            if (SourceImage != null)
            {
                size = new _Size(SourceImage.Width, SourceImage.Height);
            }
            if (Width != 0)
            {
                size.Width = Width;
            }
            if (Height != 0)
            {
                size.Height = Height;
            }
            return size;
        }
    }
}
