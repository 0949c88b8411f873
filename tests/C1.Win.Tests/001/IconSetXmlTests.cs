/*
 * Exercises IconSet, which holds at most one icon per size, and XmlUtil. The first test adds,
 * replaces and removes icons and asks for the icon nearest a size. The second writes attributes
 * and an icon set into one element and reads them back into a new set.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using C1.Framework;
using Xunit;

namespace C1.Win.Tests
{
    // The icon sets of the ribbon items and the XML their Load/Save goes through.
    public class IconSetXmlTests
    {
        [Fact]
        public void IconSetKeepsOneIconPerSizeAndPicksTheNearestSize()
        {
            var set = new IconSet();
            int changes = 0;
            set.CollectionChanged += (s, e) => changes++;
            set.Add(new C1PathIcon { Size = new Size(16, 16), Data = C1IconTemplate.Plus });
            set.Add(new C1PathIcon { Size = new Size(32, 32), Data = C1IconTemplate.Minus });
            var replacement = new C1PathIcon { Size = new Size(16, 16), Data = C1IconTemplate.More };
            // This icon has the same size as the first one, so it replaces it. The count stays 2,
            // yet CollectionChanged fires for each of the three adds.
            set.Add(replacement);

            Assert.Equal(2, set.Count);
            Assert.Same(replacement, set[new Size(16, 16)]);
            Assert.Equal(3, changes);
            // 24 is 8 away from both sizes, and the smaller one, 16, is expected. 8 is below every
            // size and also gets 16.
            Assert.Equal(new Size(16, 16), set.GetNextAvailableIcon(new Size(24, 24)).Size);
            Assert.Equal(new Size(16, 16), set.GetNextAvailableIcon(new Size(8, 8)).Size);
            Assert.True(set.Remove(new Size(32, 32)));
            // A set with no icons gives null.
            Assert.Null(new IconSet().GetNextAvailableIcon(new Size(16, 16)));
        }

        [Fact]
        public void IconSetAndAttributesRoundTripThroughXml()
        {
            var set = new IconSet();
            set.Add(new C1BitmapIcon { Size = new Size(16, 16), Source = new Bitmap(16, 16), Key = "k" });
            set.Add(new C1PathIcon { Size = new Size(32, 32), Data = C1IconTemplate.Plus, ViewBox = new Rectangle(0, 0, 8, 8), AllowSmoothing = false });

            var sw = new StringWriter();
            using (var w = XmlWriter.Create(sw))
            {
                w.WriteStartElement("button");
                // Each Write takes the value and then its default. Since visible equals its
                // default, no attribute is written for it, as the check on node.Attributes shows.
                XmlUtil.Write(w, "text", "Bold", string.Empty);
                XmlUtil.Write(w, "visible", true, true);
                XmlUtil.Write(w, "width", 120, 100);
                XmlUtil.Write(w, "opacity", 0.5, 1.0);
                // Writes the set as a child element named from the suffix, here iconSetPressed,
                // which ReadXml reads later.
                set.WriteXml(w, "Pressed");
                w.WriteEndElement();
            }
            var doc = new XmlDocument();
            doc.LoadXml(sw.ToString());
            XmlNode node = doc.DocumentElement;

            Assert.Null(node.Attributes["visible"]);
            Assert.Equal("Bold", XmlUtil.Read(node, "text", string.Empty));
            Assert.Equal(120, XmlUtil.Read(node, "width", 100));
            Assert.Equal(0.5, XmlUtil.Read(node, "opacity", 1.0));
            // Read returns the given default when the attribute is absent, and ReadImage gives
            // null.
            Assert.True(XmlUtil.Read(node, "missing", true));
            Assert.Null(XmlUtil.ReadImage(node, "missing"));

            var loaded = new IconSet();
            loaded.ReadXml(node.SelectSingleNode("iconSetPressed"));
            // The round trip keeps each icon's type and size key, the bitmap's key and pixel size,
            // and the path's data, view box and smoothing flag.
            var bmp = (C1BitmapIcon)loaded[new Size(16, 16)];
            var path = (C1PathIcon)loaded[new Size(32, 32)];
            Assert.Equal("k", bmp.Key);
            Assert.Equal(new Size(16, 16), bmp.Source.Size);
            Assert.Equal(C1IconTemplate.Plus, path.Data);
            Assert.Equal(new Rectangle(0, 0, 8, 8), path.ViewBox);
            Assert.False(path.AllowSmoothing);
        }
    }
}
