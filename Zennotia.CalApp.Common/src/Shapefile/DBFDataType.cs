using System;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// dBase field types. The ShortDescription is the type letter written in a field descriptor.
    /// </summary>
    public enum DBFDataType
    {
        [Description(ShortDescription = "L")]
        Boolean,
        [Description(ShortDescription = "D")]
        Date,
        [Description(ShortDescription = "N")]
        Number,
        [Description(ShortDescription = "C")]
        String
    }
}
