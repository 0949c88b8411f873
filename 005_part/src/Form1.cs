using C1.Win.Chart;
using C1.Win.Chart.Annotation;
using C1.Win.Chart.Render;
using System.Windows.Forms;

namespace FlexChart_Sample
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private class DataPoint
        {   // Data shape
            public string Name { get; }

            // The X-value of this point
            public int X { get; set; }

            // A set of Y-values
            public string Y { get; set; }
            public int Y1 { get; set; }
            public int Y2 { get; set; }
            public int Y3 { get; set; }
            public int Y4 { get; set; }
            public int Y5 { get; set; }
            public int Y6 { get; set; }
            public int Y7 { get; set; }
            public int Y8 { get; set; }
            public int Y9 { get; set; }
            public int Y10 { get; set; }
            public int Y11 { get; set; }
            public int Y12 { get; set; }
            public int Y13 { get; set; }
            public int Y14 { get; set; }
            public int Y15 { get; set; }
            public int Y16 { get; set; }
            public int Y17 { get; set; }
            public int Y18 { get; set; }
            public int Y19 { get; set; }
            public int Y20 { get; set; }
            public int Y21 { get; set; }
            public int Y22 { get; set; }
            public int Y23 { get; set; }
            public int Y24 { get; set; }

        }

    }
}
