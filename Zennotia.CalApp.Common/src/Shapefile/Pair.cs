using System;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// A point given by its x and y coordinates.
    /// </summary>
    public class Pair
    {
        public double X, Y;
    }
}
