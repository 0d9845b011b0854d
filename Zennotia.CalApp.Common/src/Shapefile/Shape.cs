using System;
using System.Collections.Generic;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// A shape made of its points.
    /// </summary>
    public class Shape
    {
        public List<Pair> Points = new List<Pair>();

        public Box GetBoundingBox()
        {
            return Box.ComputeBound(Points);
        }
    }
}
