// Stand-in for the CSMatIO library (torneTec.CSMatIO, MAT-file reading/writing), which is not
// available. It was written from the callers in src/ and the public MATLAB level-5 MAT-file
// format specification, and contains only the members the callers use: double matrices and 1x1
// structs, read from plain or compressed (miCOMPRESSED) files and written to either.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace torneTec.CSMatIO.Types
{
    /// <summary>Base class of all MAT arrays (one variable or one struct field).</summary>
    public class MLArray
    {
        internal const int mxSTRUCT_CLASS = 2, mxDOUBLE_CLASS = 6;

        private readonly string name;
        private readonly int[] dims;
        private readonly int mxClass;

        protected MLArray(string name, int[] dims, int mxClass)
        {
            this.name = name ?? string.Empty;
            this.dims = (int[])dims.Clone();
            this.mxClass = mxClass;
        }

        public string Name { get { return name; } }
        public bool IsStruct { get { return mxClass == mxSTRUCT_CLASS; } }
        internal int[] Dimensions { get { return dims; } }
        internal int ClassType { get { return mxClass; } }
    }

    /// <summary>Placeholder for arrays of classes this stand-in does not handle (char, cell,
    /// sparse, integer classes, struct arrays with other than one element, ...).</summary>
    internal sealed class MLUnsupported : MLArray
    {
        internal MLUnsupported(string name, int[] dims, int mxClass) : base(name, dims, mxClass) { }
    }

    /// <summary>Real double matrix with m rows and n columns, stored column-major.</summary>
    public class MLDouble : MLArray
    {
        internal readonly double[] Real; // column-major

        /// <summary>Creates an m×n matrix from values[row][col]; all rows must have equal length.</summary>
        public MLDouble(string name, double[][] values)
            : this(name, ToColumnMajor(values), values.Length) { }

        /// <summary>Creates a matrix with m rows from column-major values.</summary>
        public MLDouble(string name, double[] columnMajorValues, int m)
            : base(name, new int[] { m, DimN(columnMajorValues, m) }, mxDOUBLE_CLASS)
        {
            Real = (double[])columnMajorValues.Clone();
        }

        internal MLDouble(string name, int m, int n, double[] columnMajorValues)
            : base(name, new int[] { m, n }, mxDOUBLE_CLASS)
        {
            Real = columnMajorValues;
        }

        /// <summary>Returns a copy of the values as [row][col].</summary>
        public double[][] GetArray()
        {
            int m = Dimensions[0], n = Dimensions[1];
            double[][] result = new double[m][];
            for (int i = 0; i < m; i++)
            {
                result[i] = new double[n];
                for (int j = 0; j < n; j++)
                    result[i][j] = Real[i + j * m];
            }
            return result;
        }

        private static int DimN(double[] values, int m)
        {
            if (values == null) throw new ArgumentNullException("columnMajorValues");
            if (m < 0 || (m == 0 ? values.Length != 0 : values.Length % m != 0))
                throw new ArgumentException("The number of values is not a multiple of the row count.");
            return m == 0 ? 0 : values.Length / m;
        }

        private static double[] ToColumnMajor(double[][] values)
        {
            if (values == null) throw new ArgumentNullException("values");
            int m = values.Length, n = m == 0 ? 0 : values[0].Length;
            double[] result = new double[m * n];
            for (int i = 0; i < m; i++)
            {
                if (values[i] == null || values[i].Length != n)
                    throw new ArgumentException("All rows must have the same length.");
                for (int j = 0; j < n; j++)
                    result[i + j * m] = values[i][j];
            }
            return result;
        }
    }

    /// <summary>A 1×1 struct; field order is the order in which fields were first set.</summary>
    public class MLStructure : MLArray
    {
        private readonly List<string> names = new List<string>();
        private readonly Dictionary<string, MLArray> fields = new Dictionary<string, MLArray>();

        public MLStructure(string name, int[] dims) : base(name, dims, mxSTRUCT_CLASS)
        {
            int count = 1;
            foreach (int d in dims) count *= d;
            // Only one-element structs are accepted in this stub, while CSMatIO's MLStructure also
            // holds struct arrays of any size, with fields set per element index.
            if (count != 1) throw new NotSupportedException("Only 1x1 structs are supported.");
        }

        /// <summary>Field value of the (only) element, or null if the field does not exist.</summary>
        public MLArray this[string field]
        {
            get { MLArray value; return field != null && fields.TryGetValue(field, out value) ? value : null; }
        }

        /// <summary>Sets a field of element <paramref name="index"/> (only 0 exists).</summary>
        public MLArray this[string field, int index]
        {
            set
            {
                if (string.IsNullOrEmpty(field)) throw new ArgumentException("Field name must not be empty.");
                if (index != 0) throw new ArgumentOutOfRangeException("index");
                if (!fields.ContainsKey(field)) names.Add(field);
                fields[field] = value;
            }
        }

        internal IList<string> FieldNames { get { return names; } }
    }
}

namespace torneTec.CSMatIO.Io
{
    using torneTec.CSMatIO.Types;

    /// <summary>Constants and helpers shared by reader and writer.</summary>
    internal static class MatFormat
    {
        internal const int miINT8 = 1, miUINT8 = 2, miINT16 = 3, miUINT16 = 4, miINT32 = 5, miUINT32 = 6,
            miSINGLE = 7, miDOUBLE = 9, miINT64 = 12, miUINT64 = 13, miMATRIX = 14, miCOMPRESSED = 15;

        internal static uint Adler32(byte[] data, int offset, int count)
        {
            uint a = 1, b = 0;
            for (int i = offset; i < offset + count; )
            {
                int chunk = Math.Min(offset + count - i, 5552); // keeps the sums below 2^32
                for (int end = i + chunk; i < end; i++) { a += data[i]; b += a; }
                a %= 65521; b %= 65521;
            }
            return (b << 16) | a;
        }
    }

    /// <summary>Reads all top-level variables of a level-5 MAT-file in the constructor.</summary>
    public class MatFileReader
    {
        private readonly List<MLArray> data = new List<MLArray>();

        public MatFileReader(string fileName)
        {
            byte[] file;
            try { file = File.ReadAllBytes(fileName); }
            catch (UnauthorizedAccessException e) { throw new IOException(e.Message, e); }
            try
            {
                // header: 116 bytes text, 8 bytes subsystem offset, version, endian indicator
                bool bigEndian = file.Length >= 128 && file[126] == 'M' && file[127] == 'I';
                if (!bigEndian && (file.Length < 128 || file[126] != 'I' || file[127] != 'M'))
                    throw new IOException("Not a level-5 MAT-file: " + fileName);

                Cursor top = new Cursor(file, 128, file.Length, bigEndian);
                while (top.Remaining >= 8)
                {
                    int type, off, count;
                    top.Next(out type, out off, out count);
                    if (type == MatFormat.miMATRIX)
                        data.Add(ReadMatrix(top.Sub(off, count), null));
                    else if (type == MatFormat.miCOMPRESSED)
                    {
                        byte[] raw = Inflate(file, off, count);
                        Cursor inner = new Cursor(raw, 0, raw.Length, bigEndian);
                        inner.Next(out type, out off, out count);
                        if (type == MatFormat.miMATRIX) data.Add(ReadMatrix(inner.Sub(off, count), null));
                    }
                    // other top-level elements (and zero padding) are skipped
                }
            }
            catch (Exception e) when (!(e is IOException))
            {
                throw new IOException("Invalid MAT-file '" + fileName + "': " + e.Message, e);
            }
        }

        /// <summary>Top-level variables in file order.</summary>
        public List<MLArray> Data { get { return data; } }

        private static MLArray ReadMatrix(Cursor c, string fieldName)
        {
            if (c.Remaining == 0) // empty miMATRIX element: empty array
                return new MLDouble(fieldName ?? string.Empty, 0, 0, new double[0]);

            int type, off, count;
            c.Next(out type, out off, out count);                 // array flags
            uint flags = (uint)c.Raw(off, 4);
            int mxClass = (int)(flags & 0xFF);

            c.Next(out type, out off, out count);                 // dimensions
            int[] dims = new int[count / 4];
            long numel = 1;
            for (int i = 0; i < dims.Length; i++) { dims[i] = (int)c.Raw(off + 4 * i, 4); numel *= dims[i]; }

            c.Next(out type, out off, out count);                 // array name
            string name = fieldName ?? Encoding.UTF8.GetString(c.Bytes, off, count).TrimEnd('\0');

            if (mxClass == MLArray.mxDOUBLE_CLASS && dims.Length >= 1)
            {
                // This stub drops the imaginary part of a complex double, whereas CSMatIO keeps
                // complex doubles with both parts.
                c.Next(out type, out off, out count);             // real part; an imaginary part is ignored
                double[] values = c.ToDoubles(type, off, count);
                if (values.Length != numel)
                    throw new IOException("Array '" + name + "' has " + values.Length + " values, expected " + numel + ".");
                return new MLDouble(name, dims[0], dims[0] == 0 ? 0 : (int)(numel / dims[0]), values);
            }
            if (mxClass == MLArray.mxSTRUCT_CLASS && numel == 1)
            {
                c.Next(out type, out off, out count);             // field name length
                int nameLength = (int)c.Raw(off, 4);
                c.Next(out type, out off, out count);             // field names
                int fieldCount = nameLength > 0 ? count / nameLength : 0, namesOff = off;
                MLStructure result = new MLStructure(name, dims);
                for (int f = 0; f < fieldCount; f++)
                {
                    string field = Encoding.UTF8.GetString(c.Bytes, namesOff + f * nameLength, nameLength);
                    int nul = field.IndexOf('\0');
                    if (nul >= 0) field = field.Substring(0, nul);
                    c.Next(out type, out off, out count);
                    if (type != MatFormat.miMATRIX) throw new IOException("Struct field '" + field + "' is not a matrix.");
                    result[field, 0] = ReadMatrix(c.Sub(off, count), field);
                }
                return result;
            }
            // In this stub, char, cell, sparse and integer-class arrays come back as a data-less
            // MLUnsupported. CSMatIO reads them into its own array types, such as MLChar, MLCell
            // and MLSparse.
            return new MLUnsupported(name, dims, mxClass);
        }

        private static byte[] Inflate(byte[] b, int off, int count)
        {
            if (count < 6 || (b[off] & 0x0F) != 8 || (b[off + 1] & 0x20) != 0 || ((b[off] << 8) | b[off + 1]) % 31 != 0)
                throw new IOException("Invalid zlib stream in MAT-file.");
            using (MemoryStream input = new MemoryStream(b, off + 2, count - 6))
            using (DeflateStream inflater = new DeflateStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                inflater.CopyTo(output);
                byte[] result = output.ToArray();
                int t = off + count - 4;
                uint expected = ((uint)b[t] << 24) | ((uint)b[t + 1] << 16) | ((uint)b[t + 2] << 8) | b[t + 3];
                if (MatFormat.Adler32(result, 0, result.Length) != expected)
                    throw new IOException("Checksum error in compressed MAT-file element.");
                return result;
            }
        }

        /// <summary>Walks the data elements inside a byte range, honouring the file's byte order.</summary>
        private sealed class Cursor
        {
            internal readonly byte[] Bytes;
            private readonly int end;
            private readonly bool bigEndian;
            private int pos;

            internal Cursor(byte[] bytes, int start, int end, bool bigEndian)
            {
                Bytes = bytes; pos = start; this.end = end; this.bigEndian = bigEndian;
            }

            internal int Remaining { get { return end - pos; } }

            internal Cursor Sub(int off, int count) { return new Cursor(Bytes, off, off + count, bigEndian); }

            /// <summary>Unsigned value of <paramref name="size"/> bytes at <paramref name="off"/>.</summary>
            internal long Raw(int off, int size)
            {
                long v = 0;
                for (int i = 0; i < size; i++)
                    v |= (long)Bytes[off + (bigEndian ? size - 1 - i : i)] << (8 * i);
                return v;
            }

            /// <summary>Reads the next tag (full or small data element format) and skips its data.</summary>
            internal void Next(out int type, out int off, out int count)
            {
                if (end - pos < 8) throw new IOException("Unexpected end of MAT-file data.");
                uint word = (uint)Raw(pos, 4);
                if ((word >> 16) != 0)
                {   // small data element: size in the upper, type in the lower 16 bits, data in bytes 4..7
                    type = (int)(word & 0xFFFF); count = (int)(word >> 16); off = pos + 4;
                    if (count > 4) throw new IOException("Invalid small data element.");
                    pos += 8;
                    return;
                }
                type = (int)word; count = (int)Raw(pos + 4, 4); off = pos + 8;
                if (count < 0 || count > end - off) throw new IOException("MAT-file element exceeds its container.");
                // compressed elements are not padded; all others are padded to 8 bytes
                pos = type == MatFormat.miCOMPRESSED ? off + count : (int)Math.Min(end, off + ((count + 7L) & ~7L));
            }

            internal double[] ToDoubles(int type, int off, int count)
            {
                int size;
                switch (type)
                {
                    case MatFormat.miINT8: case MatFormat.miUINT8: size = 1; break;
                    case MatFormat.miINT16: case MatFormat.miUINT16: size = 2; break;
                    case MatFormat.miINT32: case MatFormat.miUINT32: case MatFormat.miSINGLE: size = 4; break;
                    case MatFormat.miDOUBLE: case MatFormat.miINT64: case MatFormat.miUINT64: size = 8; break;
                    default: throw new IOException("Unsupported numeric data type " + type + " in MAT-file.");
                }
                double[] result = new double[count / size];
                for (int i = 0; i < result.Length; i++)
                {
                    long raw = Raw(off + i * size, size);
                    switch (type)
                    {
                        case MatFormat.miINT8: result[i] = (sbyte)raw; break;
                        case MatFormat.miINT16: result[i] = (short)raw; break;
                        case MatFormat.miINT32: result[i] = (int)raw; break;
                        case MatFormat.miSINGLE: result[i] = BitConverter.ToSingle(BitConverter.GetBytes((int)raw), 0); break;
                        case MatFormat.miDOUBLE: result[i] = BitConverter.Int64BitsToDouble(raw); break;
                        case MatFormat.miUINT64: result[i] = (ulong)raw; break;
                        default: result[i] = raw; break; // miUINT8, miUINT16, miUINT32, miINT64
                    }
                }
                return result;
            }
        }
    }

    /// <summary>Writes a level-5 MAT-file (little-endian) in the constructor.</summary>
    public class MatFileWriter
    {
        public MatFileWriter(string fileName, ICollection<MLArray> data, bool compress)
        {
            if (data == null) throw new ArgumentNullException("data");
            MemoryStream file = new MemoryStream();
            DateTime now = DateTime.Now;
            string text = string.Format("MATLAB 5.0 MAT-file, Platform: .NET, Created on: {0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}",
                now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second).PadRight(116);
            file.Write(Encoding.ASCII.GetBytes(text), 0, 116);
            file.Write(new byte[8], 0, 8);                        // no subsystem data
            file.Write(new byte[] { 0x00, 0x01, (byte)'I', (byte)'M' }, 0, 4); // version 0x0100, little-endian

            BinaryWriter w = new BinaryWriter(file);
            foreach (MLArray array in data)
            {
                byte[] matrix = Matrix(array, array == null ? string.Empty : array.Name);
                byte[] element = Bytes(b => { b.Write(MatFormat.miMATRIX); b.Write(matrix.Length); b.Write(matrix); });
                if (compress)
                {   // the compressed data is the complete miMATRIX element; no padding follows it
                    element = Zlib(element);
                    w.Write(MatFormat.miCOMPRESSED); w.Write(element.Length);
                }
                w.Write(element);
            }
            w.Flush();
            try { File.WriteAllBytes(fileName, file.ToArray()); }
            catch (UnauthorizedAccessException e) { throw new IOException(e.Message, e); }
        }

        /// <summary>Contents of a miMATRIX element (without its tag).</summary>
        private static byte[] Matrix(MLArray array, string name)
        {
            MLDouble d = array as MLDouble;
            MLStructure s = array as MLStructure;
            if (array == null) d = new MLDouble(string.Empty, new double[0][]);
            else if (d == null && s == null)
                throw new NotSupportedException("Writing MAT arrays of class " + array.ClassType + " is not supported.");

            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            WriteElement(w, MatFormat.miUINT32, Bytes(b => { b.Write(d != null ? MLArray.mxDOUBLE_CLASS : MLArray.mxSTRUCT_CLASS); b.Write(0); }));
            int[] dims = d != null ? d.Dimensions : s.Dimensions;
            WriteElement(w, MatFormat.miINT32, Bytes(b => { foreach (int x in dims) b.Write(x); }));
            WriteElement(w, MatFormat.miINT8, Encoding.ASCII.GetBytes(name));
            if (d != null)
            {
                WriteElement(w, MatFormat.miDOUBLE, Bytes(b => { foreach (double v in d.Real) b.Write(v); }));
            }
            else
            {
                int nameLength = 1;
                foreach (string f in s.FieldNames) nameLength = Math.Max(nameLength, Encoding.ASCII.GetByteCount(f) + 1);
                WriteElement(w, MatFormat.miINT32, BitConverter.GetBytes(nameLength));
                byte[] names = new byte[nameLength * s.FieldNames.Count];
                for (int i = 0; i < s.FieldNames.Count; i++)
                    Encoding.ASCII.GetBytes(s.FieldNames[i], 0, s.FieldNames[i].Length, names, i * nameLength);
                WriteElement(w, MatFormat.miINT8, names);
                foreach (string f in s.FieldNames)
                {
                    byte[] field = Matrix(s[f], string.Empty); // struct fields carry empty names
                    w.Write(MatFormat.miMATRIX); w.Write(field.Length); w.Write(field);
                }
            }
            w.Flush();
            return ms.ToArray();
        }

        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms); // BinaryWriter is always little-endian
            write(w);
            w.Flush();
            return ms.ToArray();
        }

        /// <summary>Writes a data element, using the small data element format for 1..4 bytes.</summary>
        private static void WriteElement(BinaryWriter w, int type, byte[] data)
        {
            if (data.Length >= 1 && data.Length <= 4)
            {
                w.Write((data.Length << 16) | type);
                w.Write(data);
                w.Write(new byte[4 - data.Length]);
                return;
            }
            w.Write(type); w.Write(data.Length); w.Write(data);
            w.Write(new byte[(8 - data.Length % 8) % 8]);
        }

        /// <summary>zlib stream (RFC 1950): header, raw deflate data, big-endian Adler-32.</summary>
        private static byte[] Zlib(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            output.WriteByte(0x78); output.WriteByte(0x9C);
            using (DeflateStream deflater = new DeflateStream(output, CompressionMode.Compress, true))
                deflater.Write(data, 0, data.Length);
            uint adler = MatFormat.Adler32(data, 0, data.Length);
            output.Write(new byte[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
            return output.ToArray();
        }
    }
}
