/*
 * Part of the stand-in for the Jet 4.0 dBASE IV provider (Windows only): each table is a .dbf
 * file in the Data Source folder, in the format of shared/formats.md. Text is stored as UTF-8.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace System.Data.OleDb
{
    internal sealed class DbaseFolder : ITableStore
    {
        private readonly string folder;

        public DbaseFolder(string folder) { this.folder = folder; }

        public void Open()
        {
            if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("No folder " + folder);
        }

        public void Close() { }

        public IEnumerable<string> TableNames()
        {
            return Directory.GetFiles(folder, "*").Where(f => Path.GetExtension(f).Equals(".dbf", StringComparison.OrdinalIgnoreCase)).Select(Path.GetFileNameWithoutExtension);
        }

        /// <summary>The table's file, whatever the case of its name.</summary>
        private string PathOf(string name)
        {
            return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f).Equals(name + ".dbf", StringComparison.OrdinalIgnoreCase)) ?? Path.Combine(folder, name + ".dbf");
        }

        public void CreateTable(string name, List<(string Name, string Type)> columns)
        {
            string path = PathOf(name);
            if (File.Exists(path)) throw new InvalidOperationException("Table '" + name + "' already exists.");
            var fields = columns.Select(c => ToField(c.Name, c.Type)).ToList();
            using (var writer = new BinaryWriter(new FileStream(path, FileMode.CreateNew)))
            {
                DateTime today = DateTime.Today;
                writer.Write(new byte[] { 3, (byte)(today.Year - 1900), (byte)today.Month, (byte)today.Day });
                writer.Write(0);
                writer.Write((ushort)(32 + 32 * fields.Count + 1));
                writer.Write((ushort)(1 + fields.Sum(f => f.Length)));
                writer.Write(new byte[20]);
                foreach (var field in fields)
                {
                    var descriptor = new byte[32];
                    byte[] fieldName = Encoding.ASCII.GetBytes(field.Name);
                    Array.Copy(fieldName, descriptor, Math.Min(fieldName.Length, 10));
                    descriptor[11] = (byte)field.Type;
                    descriptor[16] = (byte)field.Length;
                    descriptor[17] = (byte)field.Decimals;
                    writer.Write(descriptor);
                }
                writer.Write((byte)0x0D);
                writer.Write((byte)0x1A);
            }
        }

        private static (string Name, char Type, int Length, int Decimals) ToField(string name, string sqlType)
        {
            string type = sqlType.ToLowerInvariant();
            var size = Text.RegularExpressions.Regex.Match(type, @"\((\d+)\)");
            if (type.StartsWith("varchar") || type.StartsWith("char"))
                return (name, 'C', size.Success ? Math.Min(int.Parse(size.Groups[1].Value), 254) : 254, 0);
            if (type == "int" || type == "integer") return (name, 'N', 11, 0);
            if (type == "double" || type == "float") return (name, 'F', 20, 5);
            if (type == "timestamp" || type == "date" || type == "datetime") return (name, 'D', 8, 0);
            return (name, 'C', 254, 0);
        }

        private static (int Count, int HeaderLength, int RecordLength, List<(string Name, char Type, int Length)> Fields) ReadHeader(Stream stream)
        {
            var reader = new BinaryReader(stream);
            stream.Position = 4;
            int count = reader.ReadInt32();
            int headerLength = reader.ReadUInt16();
            int recordLength = reader.ReadUInt16();
            var fields = new List<(string, char, int)>();
            for (stream.Position = 32; stream.Position + 32 < headerLength; )
            {
                byte[] descriptor = reader.ReadBytes(32);
                if (descriptor[0] == 0x0D) break;
                fields.Add((Encoding.ASCII.GetString(descriptor, 0, 11).TrimEnd('\0'), (char)descriptor[11], descriptor[16]));
            }
            return (count, headerLength, recordLength, fields);
        }

        public void Insert(string name, List<string> values)
        {
            using (var stream = new FileStream(PathOf(name), FileMode.Open, FileAccess.ReadWrite))
            {
                var header = ReadHeader(stream);
                if (values.Count != header.Fields.Count) throw new InvalidOperationException("Number of query values and destination fields are not the same.");
                var record = new byte[header.RecordLength];
                record[0] = (byte)' ';
                int position = 1;
                for (int i = 0; i < values.Count; i++)
                {
                    var field = header.Fields[i];
                    string text = values[i];
                    if (field.Type == 'D') text = DateTime.TryParse(text, out DateTime date) ? date.ToString("yyyyMMdd") : "";
                    byte[] bytes = Encoding.UTF8.GetBytes(field.Type == 'C' ? text : text.Trim());
                    if (field.Type != 'C' && bytes.Length > field.Length) throw new InvalidOperationException("Numeric field overflow.");
                    var cell = Enumerable.Repeat((byte)' ', field.Length).ToArray();
                    int count = Math.Min(bytes.Length, field.Length);
                    Array.Copy(bytes, 0, cell, field.Type == 'N' || field.Type == 'F' ? field.Length - count : 0, count);
                    Array.Copy(cell, 0, record, position, field.Length);
                    position += field.Length;
                }
                stream.Position = header.HeaderLength + (long)header.Count * header.RecordLength;
                stream.Write(record, 0, record.Length);
                stream.WriteByte(0x1A);
                stream.Position = 4;
                stream.Write(BitConverter.GetBytes(header.Count + 1), 0, 4);
            }
        }

        public DataTable Select(string name)
        {
            var table = new DataTable(name);
            using (var stream = new FileStream(PathOf(name), FileMode.Open, FileAccess.Read))
            {
                var header = ReadHeader(stream);
                // Columns are added without a type, so this stub returns every value as a string,
                // unlike the Jet provider, which gives typed columns such as numbers and dates.
                foreach (var field in header.Fields) table.Columns.Add(field.Name);
                var reader = new BinaryReader(stream);
                stream.Position = header.HeaderLength;
                for (int i = 0; i < header.Count; i++)
                {
                    byte[] record = reader.ReadBytes(header.RecordLength);
                    if (record[0] == (byte)'*') continue;
                    var row = table.NewRow();
                    int position = 1;
                    for (int f = 0; f < header.Fields.Count; f++)
                    {
                        string text = Encoding.UTF8.GetString(record, position, header.Fields[f].Length);
                        row[f] = header.Fields[f].Type == 'C' ? text.TrimEnd() : text.Trim();
                        position += header.Fields[f].Length;
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        }
    }
}
