/*
 * Checks Box bounds taken from points and from shapes, that the empty Box leaves a box unchanged
 * under Union, and the byte layout that WriteXY produces.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zennotia.CalApp.Common.Shapefile;

namespace Tests
{
    public class BoxTests
    {
        [Fact]
        public void BoundsOfPointsAndOfShapes()
        {
            Shape first = new Shape();
            first.Points.Add(new Pair { X = 1, Y = 5 });
            first.Points.Add(new Pair { X = 3, Y = -2 });
            Shape second = new Shape();
            second.Points.Add(new Pair { X = -4, Y = 0 });

            Box points = Box.ComputeBound(first.Points);
            // The second shape's point (-4, 0) lowers only XMin, so the shape bound differs from
            // the point bound in that one value.
            Box shapes = Box.ComputeBound(new List<Shape> { first, second });

            Assert.Equal(new[] { 1.0, 3, -2, 5 }, new[] { points.XMin, points.XMax, points.YMin, points.YMax });
            Assert.Equal(new[] { -4.0, 3, -2, 5 }, new[] { shapes.XMin, shapes.XMax, shapes.YMin, shapes.YMax });
        }

        [Fact]
        public void UnionWithTheEmptyBoxChangesNothing()
        {
            // As this test and the WriteXY test show, the constructor orders each pair: x values 3
            // and 1 become XMin 1 and XMax 3, and y values 5 and -2 become YMin -2 and YMax 5.
            Box box = new Box(3, 1, 5, -2);
            box.Union(new Box());

            Assert.Equal(new[] { 1.0, 3, -2, 5 }, new[] { box.XMin, box.XMax, box.YMin, box.YMax });
        }

        [Fact]
        public void WriteXYWritesMinimumsThenMaximums()
        {
            MemoryStream stream = new MemoryStream();
            new Box(3, 1, 5, -2).WriteXY(new BinaryWriter(stream));

            BinaryReader reader = new BinaryReader(new MemoryStream(stream.ToArray()));
            // 32 bytes is four 8-byte doubles: XMin, YMin, XMax and YMax, in that order.
            Assert.Equal(32, stream.Length);
            Assert.Equal(new[] { 1.0, -2, 3, 5 }, new[] { reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble() });
        }
    }
}
