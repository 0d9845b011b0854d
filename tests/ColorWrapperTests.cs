/*
 * Checks that a Color wrapped in ColorWrapper comes back unchanged after XmlSerializer serializes
 * and deserializes it.
 */
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Xunit;
using Zennotia.CalApp.Common.XML;

namespace Tests
{
    public class ColorWrapperTests
    {
        [Fact]
        public void ColorRoundTripsThroughXmlSerializer()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ColorWrapper));
            StringWriter xml = new StringWriter();
            // Alpha 10 is not the default 255, so the round trip must keep alpha as well as the
            // colour channels.
            serializer.Serialize(xml, new ColorWrapper(Color.FromArgb(10, 20, 30, 40)));

            ColorWrapper read = (ColorWrapper)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.Equal(Color.FromArgb(10, 20, 30, 40), read.Color);
        }
    }
}
