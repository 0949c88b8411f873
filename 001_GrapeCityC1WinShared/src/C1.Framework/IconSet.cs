using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace C1.Framework
{
    /// <summary>
    /// The icons of one picture at several sizes; an element draws the one that fits the size it needs.
    /// One icon per size.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class IconSet : KeyedCollection<Size, C1Icon>, INotifyCollectionChanged
    {
        /// <summary>Occurs when an icon is added or removed.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>The size is the key of an icon.</summary>
        protected override Size GetKeyForItem(C1Icon item)
        {
            return item.Size;
        }

        /// <summary>
        /// Gets the icon to draw at the given size: the icon of that size, else the largest smaller one,
        /// else the smallest larger one; null when the set is empty.
        /// </summary>
        public C1Icon GetNextAvailableIcon(Size size)
        {
            C1Icon below = null, above = null;
            foreach (C1Icon icon in this)
            {
                Size s = icon.Size;
                if (s == size)
                    return icon;
                if (s.Width <= size.Width && s.Height <= size.Height)
                {
                    if (below == null || s.Height > below.Size.Height)
                        below = icon;
                }
                else if (above == null || s.Height < above.Size.Height)
                    above = icon;
            }
            return below ?? above;
        }

        protected override void InsertItem(int index, C1Icon item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (Contains(item.Size))
            {
                SetItem(IndexOf(this[item.Size]), item);
                return;
            }
            base.InsertItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected override void SetItem(int index, C1Icon item)
        {
            C1Icon old = this[index];
            base.SetItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
        }

        protected override void RemoveItem(int index)
        {
            C1Icon old = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, old, index));
        }

        protected override void ClearItems()
        {
            if (Count == 0)
                return;
            base.ClearItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        #region XML

        /// <summary>
        /// Writes the icons as an element named "iconSet" followed by the suffix; nothing when the set is empty.
        /// Icons taken from an image list are written by the owner (as image index or key attributes).
        /// </summary>
        public void WriteXml(XmlWriter writer, string suffix)
        {
            if (Count == 0)
                return;
            writer.WriteStartElement("iconSet" + suffix);
            foreach (C1Icon icon in this)
            {
                if (icon is C1BitmapIcon bmp)
                {
                    if (bmp.Source == null)
                        continue;
                    writer.WriteStartElement("bitmap");
                    WriteCommon(writer, icon);
                    XmlUtil.WriteImage(writer, "source", bmp.Source);
                }
                else if (icon is C1PathIcon path)
                {
                    writer.WriteStartElement("path");
                    WriteCommon(writer, icon);
                    XmlUtil.Write(writer, "data", path.Data, string.Empty);
                    if (!path.ViewBox.IsEmpty)
                        writer.WriteAttributeString("viewBox", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                            path.ViewBox.X, path.ViewBox.Y, path.ViewBox.Width, path.ViewBox.Height));
                    XmlUtil.Write(writer, "allowSmoothing", path.AllowSmoothing, true);
                }
                else
                    continue;
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Reads the icons written by <see cref="WriteXml"/> from the "iconSet" element; each replaces the icon of its size.</summary>
        public void ReadXml(XmlNode node)
        {
            foreach (XmlNode n in node.ChildNodes)
            {
                C1Icon icon;
                if (n.Name == "bitmap")
                    icon = new C1BitmapIcon { Source = XmlUtil.ReadImage(n, "source") };
                else if (n.Name == "path")
                {
                    var path = new C1PathIcon
                    {
                        Data = XmlUtil.Read(n, "data", string.Empty),
                        AllowSmoothing = XmlUtil.Read(n, "allowSmoothing", true)
                    };
                    int[] vb = ParseInts(XmlUtil.Read(n, "viewBox", string.Empty));
                    if (vb.Length == 4)
                        path.ViewBox = new Rectangle(vb[0], vb[1], vb[2], vb[3]);
                    icon = path;
                }
                else
                    continue;
                int[] sz = ParseInts(XmlUtil.Read(n, "size", string.Empty));
                if (sz.Length == 2)
                    icon.Size = new Size(sz[0], sz[1]);
                string key = XmlUtil.Read(n, "key", string.Empty);
                if (key.Length > 0)
                    icon.Key = key;
                Add(icon);
            }
        }

        static void WriteCommon(XmlWriter writer, C1Icon icon)
        {
            writer.WriteAttributeString("size", string.Format(CultureInfo.InvariantCulture, "{0},{1}", icon.Size.Width, icon.Size.Height));
            XmlUtil.Write(writer, "key", icon.Key, string.Empty);
        }

        static int[] ParseInts(string s)
        {
            if (s.Length == 0)
                return new int[0];
            string[] parts = s.Split(',');
            var r = new List<int>();
            foreach (string p in parts)
                if (int.TryParse(p.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                    r.Add(v);
            return r.ToArray();
        }

        #endregion
    }
}
