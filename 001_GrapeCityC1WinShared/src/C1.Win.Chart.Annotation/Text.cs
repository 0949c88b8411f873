using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides text annotation which shows a text in the specified position on the chart.
    /// </summary>
    public class Text : AnnotationBase, IText
    {
        /// <summary>
        /// Text derives from AnnotationBase directly, so it keeps its own text apart from
        /// Shape.Content.
        /// </summary>
        private string _content;

        /// <summary>
        /// Gets or sets the text of the annotation.
        /// </summary>
        [C1Description("Annotation.Text.Content", "Gets or sets the text of the annotation.")]
        public string Content
        {
            get { return _content; }
            set
            {
                if (_content == value)
                    return;
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        /// Create a default instance of Text annotation.
        public Text()
        {
        }

        /// Create a Text annotation with content.
        public Text(string content)
        {
            // Unlike Shape(string), this goes through the setter, so a non-null content raises
            // Content during construction.
            Content = content;
        }
    }
}
