using System;
using System.IO;
using System.Collections.Generic;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// A bounding box (or bound for short) defines the maximum/minimum x and y
    /// of a shape.
    /// </summary>
    public class Box
    {
        // Public fields to allow loading/saving within non-server context 
        public double XMin, XMax, YMin, YMax;

        /// <summary>
        /// Initializes a new instance of the Box class.
        /// </summary>
        public Box()
        {
            // Minimums start at the largest possible value
            XMin = double.MaxValue;
            YMin = double.MaxValue;

            // Maximums start at the smallest possible value
            XMax = double.MinValue;
            YMax = double.MinValue;
        }

        /// <summary>
        /// Initializes a new instance of the Box class from the given extents.
        /// </summary>
        /// <param name="xmax">X-maximum</param>
        /// <param name="xmin">X-minimum</param>
        /// <param name="ymax">Y-maximum</param>
        /// <param name="ymin">Y-minimum</param>
        public Box(double xmax, double xmin, double ymax, double ymin)
        {
            // Arguments come maximum first and x before y, which differs from both the field order
            // and WriteXY.
            XMax = xmax;
            XMin = xmin;
            YMax = ymax;
            YMin = ymin;
        }

        /// <summary>
        /// Initializes a new instance of the Box class. It copies the point into both
        /// max and min because we want it within the bounds.
        /// </summary>
        /// <param name="p"></param>
        public Box(Pair p)
        {
            // A single point gives a zero-size box that already contains that point.
            XMax = p.X;
            XMin = p.X;
            YMax = p.Y;
            YMin = p.Y;
        }

        /// <summary>
        /// Initializes a new instance of the Box class as a copy of another box.
        /// </summary>
        /// <param name="other">The Box instance to use.</param>
        public Box(Box other)
        {
            XMax = other.XMax;
            XMin = other.XMin;
            YMax = other.YMax;
            YMin = other.YMin;
        }

        /// <summary>
        /// Computes a union from this and the other instance
        /// </summary>
        /// <param name="other">Other instance to union with this</param>
        public void Union(Box other)
        {
            // A union with an empty box from the default constructor leaves this box unchanged,
            // because the empty box holds double.MaxValue minimums and double.MinValue maximums. A
            // NaN in either box makes the result NaN, since Math.Max and Math.Min return NaN.
            XMax = Math.Max(XMax, other.XMax);
            YMax = Math.Max(YMax, other.YMax);
            XMin = Math.Min(XMin, other.XMin);
            YMin = Math.Min(YMin, other.YMin);
        }

        /// <summary>
        /// Computes a union with this instance and the given point
        /// </summary>
        /// <param name="p">Point to union with this</param>
        public void Union(Pair p)
        {
            XMax = Math.Max(XMax, p.X);
            YMax = Math.Max(YMax, p.Y);
            XMin = Math.Min(XMin, p.X);
            YMin = Math.Min(YMin, p.Y);
        }

        /// <summary>
        /// Compute the bound of a list of points
        /// </summary>
        /// <param name="points">List to compute</param>
        /// <returns>New bounding box</returns>
        public static Box ComputeBound(List<Pair> points)
        {
            // An empty list returns the empty box, with XMin above XMax. Callers must check for
            // this before using the result as extents.
            Box b = new Box();

            // Example: points (1,5) and (3,-2) give XMin 1, XMax 3, YMin -2, YMax 5.
            foreach (Pair p in points)
                b.Union(p);

            return b;
        }

        /// <summary>
        /// Compute the bound of a list of shapes
        /// </summary>
        /// <param name="shapes">List to compute</param>
        /// <returns>New bounding box</returns>
        public static Box ComputeBound(List<Shape> shapes)
        {
            // An empty list also returns the empty box here.
            Box b = new Box();

            foreach (Shape s in shapes)
                b.Union(s.GetBoundingBox());

            return b;
        }

        public void WriteXY(BinaryWriter writer)
        {
            // Writes 32 bytes: four 8-byte little-endian doubles in the order XMin, YMin, XMax,
            // YMax.
            writer.Write(XMin);
            writer.Write(YMin);
            writer.Write(XMax);
            writer.Write(YMax);
        }
    }

    /// <summary>
    /// Writes a DataTable as a dBase file. The file holds a 32-byte header, then one 32-byte
    /// descriptor per column, a 0x0D byte, and one fixed-length record per row.
    /// </summary>
    public class FileFormatDBF : FileFormat
    {
        public enum Error
        {
            [Description(LongDescription="Length of record must be > 1")]
            RecordLengthUnder,
            [Description(LongDescription="Length of record must not exceed max length")]
            RecrodLengthOver,
            [Description(LongDescription="Must have at least one field")]
            TooFewFields,
            [Description(LongDescription="Number of fields must not exceed max")]
            TooManyFields,
            [Description(LongDescription = "File size reported by the OS must match logical length")]
            FileSizeMismatch
        }

        /// <summary>
        /// One column of the file. Name keeps the DataTable column name because WriteRecord looks
        /// values up by it. The shortened DBF name is made only when the descriptor is written.
        /// </summary>
        public class Field
        {
            public const int MAX_NAME_LENGTH = 10;

            string name;                 // 11 bytes ASCII
            DBFDataType dataType;       // 1 char
            byte length;                // 1 byte, 1 <= #chars <=254
            byte decimalCount;          // #digits after decimal point

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public DBFDataType DataType
            {
                get { return dataType; }
                set { dataType = value; }
            }

            /// <summary>
            /// Sets type, length and decimal count together from a CLR type. Number widths fit each
            /// type's longest value including its sign: Byte 255 needs 3, SByte -128 needs 4, Int32
            /// -2147483648 needs 11. Int64 and UInt64 get 17, so any longer value is written in the
            /// null form. Types without a mapping throw NotImplementedException.
            /// </summary>
            public Type DotNetDataType
            {
                set 
                {
                    if (value == typeof(Boolean))
                    {
                        dataType = DBFDataType.Boolean;
                        length = 1;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Byte))
                    {
                        dataType = DBFDataType.Number;
                        length = 3;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Char))
                    {
                        // Char leaves decimalCount as it was. Only Number fields write that count.
                        dataType = DBFDataType.String;
                        length = 1;
                    }
                    else if (value == typeof(DateTime))
                    {
                        // 19 is the width of the "s" format used in WriteFieldValue,
                        // "yyyy-MM-ddTHH:mm:ss".
                        dataType = DBFDataType.String;
                        length = 19;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Double))
                    {
                        // Floating-point values are stored as text so the "R" round-trip form
                        // keeps every digit. Even -1.7976931348623157E+308 is only 24 characters.
                        dataType = DBFDataType.String;
                        length = 40;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Single))
                    {
                        dataType = DBFDataType.String;
                        length = 40;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Int16))
                    {
                        dataType = DBFDataType.Number;
                        length = 6;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Int32))
                    {
                        dataType = DBFDataType.Number;
                        length = 11;
                        decimalCount = 0;
                    }
                    else if (value == typeof(Int64))
                    {
                        dataType = DBFDataType.Number;
                        length = 17;
                        decimalCount = 0;
                    }
                    else if (value == typeof(SByte))
                    {
                        dataType = DBFDataType.Number;
                        length = 4;
                        decimalCount = 0;
                    }
                    else if (value == typeof(String))
                    {
                        // Longer strings are cut to 253 characters in WriteFieldValue.
                        dataType = DBFDataType.String;
                        length = 253;
                        decimalCount = 0;
                    }
                    else if (value == typeof(UInt16))
                    {
                        dataType = DBFDataType.Number;
                        length = 5;
                        decimalCount = 0;
                    }
                    else if (value == typeof(UInt32))
                    {
                        dataType = DBFDataType.Number;
                        length = 10;
                        decimalCount = 0;
                    }
                    else if (value == typeof(UInt64))
                    {
                        dataType = DBFDataType.Number;
                        length = 17;
                        decimalCount = 0;
                    }
                    else
                    {
                        throw new NotImplementedException("DBF support for data type: " + value.ToString() + " is not implemented yet.");
                    }
                }
            }

            /// <summary>
            /// Gets the DBF formatted character representing the DataType of this field instance
            /// </summary>
            public char DataTypeAbbr
            {
                get
                {
                    // The first character of the type's ShortDescription serves as the one-letter
                    // type code.
                    return EnumDescription.GetDescriptionAttribute(dataType).ShortDescription[0];
                }
            }

            public byte Length
            {
                get { return length; }
                set { length = value; }
            }

            public byte DecimalCount
            {
                get { return decimalCount; }
                set { decimalCount = value; }
            }

            public Field()
            {
            }

            /// <summary>
            /// Throws NotImplementedException when the column's type has no mapping.
            /// </summary>
            public Field(System.Data.DataColumn dataColumn)
            {
                this.Name = dataColumn.ColumnName;
                this.DotNetDataType = dataColumn.DataType;
            }

            public void WriteFieldDescriptor(BinaryWriter bw)
            {
                byte[] emptyBytes = new byte[50];
                for (int i = 0; i < emptyBytes.Length; i++)
                    emptyBytes[i] = 0;

                // The descriptor is 32 bytes in all, to match GetHeaderLength: name 11, type code
                // 1, reserved 4, length 1, decimal count 1, reserved 14.
                Utilities.WriteASCIIString(bw, 11, CreateDBFFieldName(Name), true);
                // BinaryWriter writes a char in its own encoding, so this is one byte for an ASCII
                // code under a UTF-8 or ASCII writer.
                bw.Write(DataTypeAbbr);
                bw.Write(emptyBytes, 0, 4);
                bw.Write(Length);
                // Decimal count only means something for Number fields; every other type writes 0.
                if (DataType == DBFDataType.Number)
                    bw.Write(DecimalCount);
                else
                    bw.Write((byte)0);

                bw.Write(emptyBytes, 0, 14);
            }

            /// <summary>
            /// Shortens a column name to at most 9 characters, keeping only word characters and no
            /// leading digits. Example: "Total Distance (m)" becomes "Total_Distance__m_", then
            /// words Total, Distance and m give "TotalDistanceM", which is cut to "TotalDist".
            /// Names of 9 characters or fewer skip the capitalising step. A name made only of
            /// digits becomes empty.
            /// </summary>
            public string CreateDBFFieldName(string fullName)
            {
                // First pass is easy, just convert any non-word-/-underscore char to an underscore
                // Replace any non-word or underscore character with an underscore
                System.Text.RegularExpressions.Regex rx = 
                    new System.Text.RegularExpressions.Regex(@"[^\w_]", System.Text.RegularExpressions.RegexOptions.None);
                // \w also matches non-ASCII letters and digits, so those survive this step.
                string name = rx.Replace(fullName, "_");

                // Now get rid of any number at the start of the string
                rx = new System.Text.RegularExpressions.Regex(@"^[0-9]+", System.Text.RegularExpressions.RegexOptions.None);
                // Only leading digits are removed: "2nd_pass" becomes "nd_pass".
                name = rx.Replace(name, "");

                // Now that we don't have a leading number, we can split the fullName on underscores,
                // upper case the first letter and combine them together, in order to give us short names
                // for longer fields that are made up of many words.
                if (name.Length > 9)
                {
                    rx = new System.Text.RegularExpressions.Regex(@"[_]+", System.Text.RegularExpressions.RegexOptions.None);
                    // A run of underscores counts as one separator. Leading or trailing
                    // underscores give empty words, which the loop skips.
                    string[] words = rx.Split(name);
                    name = "";
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (String.IsNullOrEmpty(words[i]) == false)
                        {
                            name += words[i].Substring(0, 1).ToUpper();
                            if (words[i].Length >= 2)
                            {
                                name += words[i].Substring(1);
                            }
                        }
                    }
                }
                
                // finally, truncate anything that isn't less than 10 chars
                if (name.Length > 9)
                    name = name.Substring(0, 9);                

                return name;
            }

            /// <summary>
            /// Null forms by type: Boolean '?', Date eight zeros (the width of yyyyMMdd), Number
            /// all '*', String empty text.
            /// </summary>
            public void WriteNullValue(BinaryWriter writer)
            {
                string value = "";
                if (dataType == DBFDataType.Boolean)
                {
                    value = "?";
                }
                else if (dataType == DBFDataType.Date)
                {
                    value = "00000000";
                }
                else if (dataType == DBFDataType.Number)
                {
                    // A field of length 11 gets "***********".
                    value = value.PadLeft(length, '*');
                }
                else if (dataType == DBFDataType.String)
                {
                    value = "";
                }
                else
                {
                    throw new NotImplementedException("Writing NULL for DBF DataType: " + dataType.ToString() + " is not implemented yet.");
                }

                Utilities.WriteASCIIString(writer, length, value, false);
            }

            public void WriteFieldValue(BinaryWriter writer, object value)
            {
                string stringValue = "";

                // DBNull from a DataRow and a plain null both take the null form.
                if ((value == System.DBNull.Value) || (value == null))
                {
                    WriteNullValue(writer);
                    return;
                }

                if (dataType == DBFDataType.Boolean)
                {
                    // Convert.ToBoolean accepts bool values, numbers (non-zero means true) and
                    // "True"/"False" strings. Anything else throws.
                    Boolean bValue = Convert.ToBoolean(value);
                    stringValue = bValue ? ("T") : ("F");
                }
                else if (dataType == DBFDataType.Date)
                {
                    // DotNetDataType never chooses Date, so this branch runs only when DataType is
                    // set directly.
                    DateTime dValue = Convert.ToDateTime(value);
                    stringValue = dValue.ToString("yyyyMMdd");
                }
                else if (dataType == DBFDataType.Number)
                {
                    // A DecimalCount of 2 gives "f2", so 3.14159 is written as "3.14". The null
                    // format provider lets the current culture choose the decimal separator.
                    string toStringArgument = "f" + this.DecimalCount.ToString();
                    // The value must implement IFormattable, because the as cast yields null for
                    // any other type.
                    IFormattable formattable = value as IFormattable;
                    stringValue = formattable.ToString(toStringArgument, null);
                    // According to the DBF specification, a null value would be filled up with '*' characters.
                    // To support that, just always return a null value if the length of the string is greater than
                    // the length of the field.
                    if (stringValue.Length > this.length)
                    {
                        WriteNullValue(writer);
                        return;
                    }
                    // Numbers are right-aligned: 42 in an 11-wide field becomes nine spaces
                    // followed by "42".
                    stringValue = stringValue.PadLeft(length, ' ');
                }
                else if (dataType == DBFDataType.String)
                {
                    // Specifying an "R" for doubles causes us to get a "round-trippable" value, 
                    // which will contain more significant digits than the standard representation
                    
                    if (value is Double)
                    {
                        Double dblValue = (Double)value;
                        stringValue = dblValue.ToString("R");
                    }
                    else if (value is Single)
                    {
                        Single singleValue = (Single)value;
                        stringValue = singleValue.ToString("R");
                    }
                    else if (value is DateTime)
                    {
                        // If the value is a DateTime, format it to be a ISO 8601 sorta-format
                        DateTime dtValue = (DateTime)value;
                        stringValue = dtValue.ToString("s");
                    }
                    else
                    {
                        // For anything else, use the default ToString() method.
                        stringValue = value.ToString();
                    }
                    // Padding and then cutting leaves exactly length characters, so longer text is
                    // truncated.
                    stringValue = stringValue.PadRight(length, ' ');

                    if (stringValue.Length > length)
                        stringValue = stringValue.Substring(0, length);
                }
                else
                {
                    throw new NotImplementedException("Writing DBF DataType: " + dataType.ToString() + " is not implemented yet.");
                }

                Utilities.WriteASCIIString(writer, length, stringValue, false);
            }
        }

        public override string Extension
        {
            get { return "dbf"; }
        }

        public override string Description
        {
            get { return "XBase Data File"; }
        }

        public override string MIMEType
        {
            get { return "application/dbf"; }
        }

        Field[] columns;
        public Field[] Columns
        {
            get { return columns; }
        }

        System.Data.DataTable data;
        public System.Data.DataTable Data
        {
            get { return data; }
            set
            {
                data = value;
                UpdateFields();
            }
        }

        public FileFormatDBF()
        {
        }

        /// <summary>
        /// Data must have been assigned first, or data and columns are null. Rows are written in
        /// table order.
        /// </summary>
        public override void BinarySerialize(System.IO.BinaryWriter writer)
        {
            WriteHeader(writer);
            int recordCount = data.Rows.Count;
            for (int i = 0; i < recordCount; i++)
            {
                WriteRecord(writer, data.Rows[i]);
            }
        }

        public override void BinaryDeserialize(System.IO.BinaryReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private bool Check()
        {
            return true;
        }

        /// <summary>
        /// The fixed part of the header is 32 bytes: version 1, date 3, record count 4, header
        /// length 2, record length 2, reserved 20.
        /// </summary>
        private void WriteHeader(BinaryWriter bw)
        {
            byte[] bytes20 = new byte[20];
            byte[] bytes50 = new byte[50];
            for (int i = 0; i < 50; i++)
                bytes50[i] = 0;

            // Version byte 0x03 marks a dBase III file without memo.
            bw.Write((byte)0x03);
            DateTime now = DateTime.Now;
            byte year = (byte)(now.Year - 1900);      // 2008 - 1900 == 108
            bw.Write(year);
            byte month = (byte)now.Month;
            bw.Write(month);
            byte day = (byte)now.Day;
            bw.Write(day);
            // Written as four little-endian bytes.
            uint rcnt = (uint)data.Rows.Count;
            bw.Write(rcnt);         // Count of records
            // With 3 columns this is 32 + 3 * 32 + 1 = 129. Both lengths must match the bytes
            // actually written, or readers look for the first record in the wrong place.
            bw.Write(GetHeaderLength());         // Length of the file header
            bw.Write(GetRecordLength());         // Length of each record
            bw.Write(bytes20, 0, 20);            // 20 Reserved bytes

            // Write FieldDescriptors
            int fieldCount = columns.Length;
            for (int i = 0; i < fieldCount; i++)
            {
                Field f = columns[i];
                f.WriteFieldDescriptor(bw);
            }

            // 0x0D is new-line, denotes end of header
            bw.Write((byte)0x0D);
        }

        /// <summary>
        /// Each record starts with a 0x20 flag, meaning not deleted, followed by each field in
        /// column order. Its size equals GetRecordLength.
        /// </summary>
        private void WriteRecord(BinaryWriter writer, System.Data.DataRow row)
        {
            // Delete byte
            writer.Write((byte)0x20);

            // Write field values
            int count = columns.Length;
            for (int i = 0; i < count; i++)
            {
                Field f = columns[i];

                // The value is looked up by the DataTable column name, not the shortened DBF name.
                // A missing column throws ArgumentException.
                object value = row[f.Name];
                f.WriteFieldValue(writer, value);
            }
        }

        /// <summary>
        /// Returns the length of the file header, used as a field value
        /// in the file header.
        /// </summary>
        /// <returns></returns>
        private UInt16 GetHeaderLength()
        {
            // According to specs, each field is 32 bytes, plus another 32 bytes, plus a CR byte 
            // Return Length = (number of fields * 32) + 32 + 1
            return (UInt16)(32 + 1 + Columns.Length * 32);
        }

        /// <summary>
        /// Returns the fixed length of each record, used as a field value
        /// in the file header.
        /// </summary>
        /// <returns></returns>
        private UInt16 GetRecordLength()
        {
            // Example: an Int32 field (11) and a String field (253) give 11 + 253 + 1 = 265. The
            // UInt16 sum is unchecked, so it wraps above 65535, which already happens with 260
            // String columns.
            UInt16 length = 0;
            foreach (Field f in Columns)
            {
                length += f.Length;
            }
            length += 1;        // Delete flag is a byte
            return length;
        }

        /// <summary>
        /// Called when the data object is populated, to automatically update the
        /// set of fields used in each record.
        /// </summary>
        private void UpdateFields()
        {
            // Rebuilds every field from the table's current columns. Later column changes to the
            // table take effect only when Data is assigned again. A null table throws here.
            int count = data.Columns.Count;
            columns = new Field[count];
            for (int i = 0; i < count; i++)
            {
                columns[i] = new Field(data.Columns[i]);
            }
        }
    }
}
