/*
 * Lets a System.Drawing.Color round-trip through XmlSerializer as four int channel properties. The
 * Color property itself is skipped and rebuilt from them.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Zennotia.CalApp.Common.XML
{
    [Serializable]
    public class ColorWrapper
    {
        public int A {get; set;}
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }

        [XmlIgnore]
        public Color Color
        {
            // Color.FromArgb throws if any channel lies outside 0-255.
            get { return Color.FromArgb(A, R, G, B); }
            set { A = value.A; R = value.R; G = value.G; B = value.B; }
        }

        public ColorWrapper()
        {
        }

        public ColorWrapper(Color c)
        {
            this.Color = c;
        }
    }
}
