/*
 * Reads typed values from the attributes of an XML node and writes them through an XmlWriter, with
 * one Read and one Write overload for each type. A write skips a value equal to its default, and a
 * read falls back to that default when the attribute is missing or does not parse, so a skipped
 * value reads back unchanged. Numbers use the invariant culture on both sides, and images go
 * through PNG bytes encoded as base64.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace C1.Framework
{
    /// <summary>
    /// Reads and writes the attributes of the XML that the controls save their layout to.
    /// A value equal to its default is not written; a missing attribute reads as the default.
    /// </summary>
    public static class XmlUtil
    {
        static string Attr(XmlNode node, string name)
        {
            // A null node, or a node with no attribute collection, gives null here, which every
            // Read treats as a missing attribute.
            XmlAttribute a = node?.Attributes?[name];
            return a?.Value;
        }

        public static string Read(XmlNode node, string name, string defValue)
        {
            return Attr(node, name) ?? defValue;
        }

        public static bool Read(XmlNode node, string name, bool defValue)
        {
            string s = Attr(node, name);
            // bool.TryParse ignores case, so it reads back the "True" or "False" text that the
            // bool Write produces.
            return s != null && bool.TryParse(s, out bool v) ? v : defValue;
        }

        public static int Read(XmlNode node, string name, int defValue)
        {
            string s = Attr(node, name);
            // Parsing with the invariant culture and NumberStyles.Integer makes the result
            // independent of the thread's culture; text that is malformed or out of int range
            // returns defValue instead of throwing.
            return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defValue;
        }

        public static double Read(XmlNode node, string name, double defValue)
        {
            string s = Attr(node, name);
            return s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : defValue;
        }

        /// <summary>Reads an image saved by <see cref="WriteImage"/> (a PNG in base64), or null.</summary>
        public static Image ReadImage(XmlNode node, string name)
        {
            string s = Attr(node, name);
            if (string.IsNullOrEmpty(s))
                return null;
            // The image is copied into a new Bitmap so the stream can be disposed, because a GDI+
            // bitmap loaded from a stream needs that stream to stay open.
            using (var ms = new MemoryStream(Convert.FromBase64String(s)))
            using (var img = new Bitmap(ms))
                return new Bitmap(img);
        }

        public static void Write(XmlWriter writer, string name, string value, string defValue)
        {
            // A null value writes nothing, so it reads back as defValue.
            if (value != null && value != defValue)
                writer.WriteAttributeString(name, value);
        }

        public static void Write(XmlWriter writer, string name, bool value, bool defValue)
        {
            if (value != defValue)
                writer.WriteAttributeString(name, value.ToString());
        }

        public static void Write(XmlWriter writer, string name, int value, int defValue)
        {
            if (value != defValue)
                writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Write(XmlWriter writer, string name, double value, double defValue)
        {
            // The "R" (round-trip) format writes enough digits for double.TryParse to restore the
            // exact value.
            if (value != defValue)
                writer.WriteAttributeString(name, value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>Writes an image as a PNG in base64; nothing when the image is null.</summary>
        public static void WriteImage(XmlWriter writer, string name, Image image)
        {
            if (image == null)
                return;
            using (var ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                writer.WriteAttributeString(name, Convert.ToBase64String(ms.ToArray()));
            }
        }
    }
}
