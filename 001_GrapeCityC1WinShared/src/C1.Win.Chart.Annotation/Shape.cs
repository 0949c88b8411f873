using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Base class of the shape annotations (<see cref="Circle"/>, <see cref="Ellipse"/>): a shape with a text inside.
    /// </summary>
    public abstract class Shape : AnnotationBase, IShape
    {
        /// <summary>
        /// Null by default; the shape then has no text.
        /// </summary>
        private string _content;

        /// <summary>
        /// Creates a shape without text.
        /// </summary>
        public Shape()
        {
        }

        /// <summary>
        /// Creates a shape with a text.
        /// </summary>
        public Shape(string content)
        {
            // Writes the field directly, so no Content change is raised while constructing.
            _content = content;
        }

        /// <summary>
        /// Gets or sets the text of the shape.
        /// </summary>
        [C1Description("Annotation.Shape.Content", "Gets or sets the text of shape annotation.")]
        public string Content
        {
            get { return _content; }
            set
            {
                // String equality compares by value, so assigning an equal string raises nothing.
                if (_content == value)
                    return;
                _content = value;
                OnPropertyChanged("Content");
            }
        }
    }
}
