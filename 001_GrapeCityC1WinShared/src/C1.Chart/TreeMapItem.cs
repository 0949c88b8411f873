using System;
using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// A laid-out node of a tree map: its rectangle, colors and children.
    /// </summary>
    internal class TreeMapItem
    {
        ITreeMap _treemap;
        double _titleHeight;
        _Rect _rect;

        public TreeMapItem(ITreeMap treemap, double titleHeight)
        {
            _treemap = treemap;
            _titleHeight = titleHeight;
            Items = new List<TreeMapItem>();
            Min = double.MaxValue;
            Max = double.MinValue;
        }

        public List<TreeMapItem> Items { get; private set; }
        public TreeMapItem Parent { get; set; }
        public object Item { get; set; }
        public string Label { get; set; }
        public double Value { get; set; }
        public int Depth { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public TreeMapType Type { get; set; }

        /// <summary>
        /// Gets or sets whether the node draws a title band above its children.
        /// </summary>
        public bool IsTitle { get; set; }

        /// <summary>
        /// Gets or sets the rectangle of the node; once it is a title, the getter gives the title band.
        /// </summary>
        public _Rect Rect
        {
            get { return IsTitle ? new _Rect(_rect.Left, _rect.Top, _rect.Width, Math.Min(_titleHeight, _rect.Height)) : _rect; }
            set { _rect = value; }
        }

        public object Fill { get; set; }
        public object Stroke { get; set; }
        public object TitleFill { get; set; }
        public object TitleStroke { get; set; }

        /// <summary>
        /// Gets the rectangle of the children: below the title band when there is one.
        /// </summary>
        public _Rect ItemsRect
        {
            get
            {
                if (!IsTitle)
                    return _rect;
                double h = Math.Min(_titleHeight, _rect.Height);
                return new _Rect(_rect.Left, _rect.Top + h, _rect.Width, _rect.Height - h);
            }
        }

        public void Draw(IRenderEngine engine)
        {
            var r = Rect;
            if (r.Width <= 0 || r.Height <= 0)
                return;
            _treemap.OnNodeRendering(engine, Item, r.Left, r.Top, r.Width, r.Height, Depth, IsTitle);
            engine.SetStrokeThickness(1);
            engine.SetFill(IsTitle ? TitleFill : Fill);
            engine.SetStroke(IsTitle ? TitleStroke : Stroke);
            engine.DrawRect(r.Left, r.Top, r.Width, r.Height);
            _treemap.OnNodeRendered(engine, Item, r.Left, r.Top, r.Width, r.Height, Depth, IsTitle);
        }
    }
}
