/*
 * Stand-in for SpssLib's reader, which is not served: reads an SPSS system file (.sav) as
 * shared/formats.md describes, numeric and string variables, labels, value labels, display
 * parameters, long names and the encoding, with cases uncompressed or bytecode-compressed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SpssLib.SpssDataset;

namespace SpssLib.DataReader
{
    /// <summary>
    /// The constructor reads the whole file at once. It checks the signature, takes the compression
    /// flag and bias from the header, walks the dictionary records until the 999 end record, and
    /// then reads every case into Records. Names, labels, value labels and long-name renames are
    /// queued as closures and decoded only after the dictionary ends, with the encoding from a
    /// subtype-20 record if there is one and UTF-8 otherwise. ReadSlots yields 8-byte slots and
    /// expands compression codes. ReadRecords joins each string's slots and turns the
    /// system-missing value into null.
    /// </summary>
    public class SpssReader
    {
        internal const double SystemMissing = -double.MaxValue;

        private readonly BinaryReader reader;
        private readonly bool compressed;
        private readonly double bias;
        private readonly List<Variable> variables = new List<Variable>();
        private Encoding encoding = Encoding.UTF8;

        public SpssReader(Stream stream)
        {
            reader = new BinaryReader(stream);
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "$FL2")
                throw new InvalidDataException("Not an SPSS system file.");
            reader.ReadBytes(60);
            reader.ReadInt32();
            reader.ReadInt32();
            compressed = reader.ReadInt32() == 1;
            reader.ReadInt32();
            reader.ReadInt32();
            bias = reader.ReadDouble();
            reader.ReadBytes(9 + 8 + 64 + 3);
            ReadDictionary();
            Records = ReadRecords().ToList();
        }

        public ICollection<Variable> Variables { get { return variables; } }

        public IEnumerable<Record> Records { get; }

        private void ReadDictionary()
        {
            // Text is decoded once the encoding record has been seen, at the end of the dictionary.
            var texts = new List<Action<Encoding>>();
            var slots = new List<Variable>();
            while (true)
            {
                int recordType = reader.ReadInt32();
                if (recordType == 2)
                {
                    int type = reader.ReadInt32();
                    int hasLabel = reader.ReadInt32();
                    int missingCount = reader.ReadInt32();
                    int print = reader.ReadInt32();
                    reader.ReadInt32();
                    byte[] name = reader.ReadBytes(8);
                    var variable = new Variable
                    {
                        Type = type == 0 ? DataType.Numeric : DataType.String,
                        Width = type == 0 ? (print >> 8) & 0xff : type,
                        PrintFormat = new OutputFormat { FieldWidth = (print >> 8) & 0xff, DecimalPlaces = print & 0xff },
                        Alignment = type == 0 ? Alignment.Right : Alignment.Left,
                    };
                    texts.Add(e => variable.Name = e.GetString(name).TrimEnd());
                    if (hasLabel == 1)
                    {
                        byte[] label = reader.ReadBytes(reader.ReadInt32());
                        reader.ReadBytes((4 - label.Length % 4) % 4);
                        texts.Add(e => variable.Label = e.GetString(label).TrimEnd());
                    }
                    reader.ReadBytes(8 * Math.Abs(missingCount));
                    if (type == -1)
                    {
                        slots.Add(null);
                        continue;
                    }
                    variable.Index = variables.Count;
                    variables.Add(variable);
                    slots.Add(variable);
                }
                else if (recordType == 3)
                {
                    var labels = new List<(byte[] Value, byte[] Label)>();
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        byte[] value = reader.ReadBytes(8);
                        int length = reader.ReadByte();
                        labels.Add((value, reader.ReadBytes(length)));
                        reader.ReadBytes((8 - (1 + length) % 8) % 8);
                    }
                    if (reader.ReadInt32() != 4)
                        throw new InvalidDataException("Value labels without their variables.");
                    int varCount = reader.ReadInt32();
                    for (int i = 0; i < varCount; i++)
                    {
                        Variable variable = slots[reader.ReadInt32() - 1];
                        if (variable.Type != DataType.Numeric) continue;
                        foreach (var pair in labels)
                            texts.Add(e => variable.ValueLabels[BitConverter.ToDouble(pair.Value, 0)] = e.GetString(pair.Label).TrimEnd());
                    }
                }
                else if (recordType == 6)
                {
                    reader.ReadBytes(80 * reader.ReadInt32());
                }
                else if (recordType == 7)
                {
                    int subtype = reader.ReadInt32();
                    int size = reader.ReadInt32();
                    int count = reader.ReadInt32();
                    byte[] data = reader.ReadBytes(size * count);
                    if (subtype == 11)
                    {
                        int perVariable = count / Math.Max(variables.Count, 1);
                        for (int i = 0; i < variables.Count && perVariable >= 2; i++)
                        {
                            int measure = BitConverter.ToInt32(data, 4 * i * perVariable);
                            int alignment = BitConverter.ToInt32(data, 4 * (i * perVariable + perVariable - 1));
                            variables[i].MeasurementType = (MeasurementType)measure;
                            variables[i].Alignment = (Alignment)alignment;
                        }
                    }
                    else if (subtype == 13)
                    {
                        texts.Add(e =>
                        {
                            foreach (string pair in e.GetString(data).Split('\t'))
                            {
                                string[] parts = pair.Split('=');
                                Variable variable = variables.FirstOrDefault(v => v.Name == parts[0]);
                                if (variable != null && parts.Length == 2) variable.Name = parts[1];
                            }
                        });
                    }
                    else if (subtype == 20)
                    {
                        encoding = GetEncoding(Encoding.ASCII.GetString(data));
                    }
                }
                else if (recordType == 999)
                {
                    reader.ReadInt32();
                    break;
                }
                else
                {
                    throw new InvalidDataException("Unknown record type " + recordType + ".");
                }
            }
            foreach (var text in texts) text(encoding);
        }

        private static Encoding GetEncoding(string name)
        {
            try
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                return Encoding.GetEncoding(name);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }

        private IEnumerable<Record> ReadRecords()
        {
            IEnumerator<byte[]> slots = ReadSlots().GetEnumerator();
            while (true)
            {
                var values = new object[variables.Count];
                foreach (Variable variable in variables)
                {
                    var bytes = new List<byte>();
                    for (int i = 0; i < variable.Slots; i++)
                    {
                        if (!slots.MoveNext())
                        {
                            if (variable.Index == 0 && i == 0) yield break;
                            throw new InvalidDataException("The file ends inside a case.");
                        }
                        bytes.AddRange(slots.Current);
                    }
                    if (variable.Type == DataType.String)
                    {
                        values[variable.Index] = encoding.GetString(bytes.Take(variable.Width).ToArray()).TrimEnd();
                    }
                    else
                    {
                        double number = BitConverter.ToDouble(bytes.ToArray(), 0);
                        values[variable.Index] = number == SystemMissing ? (object)null : number;
                    }
                }
                yield return new Record(values);
            }
        }

        /// <summary>The 8-byte slots of the cases, in order, whether or not they are compressed.</summary>
        private IEnumerable<byte[]> ReadSlots()
        {
            while (true)
            {
                if (!compressed)
                {
                    byte[] slot = reader.ReadBytes(8);
                    if (slot.Length < 8) yield break;
                    yield return slot;
                    continue;
                }
                byte[] codes = reader.ReadBytes(8);
                if (codes.Length < 8) yield break;
                foreach (byte code in codes)
                {
                    if (code == 0) continue;
                    if (code == 252) yield break;
                    if (code == 253)
                    {
                        byte[] raw = reader.ReadBytes(8);
                        if (raw.Length < 8) yield break;
                        yield return raw;
                    }
                    else if (code == 254) yield return Encoding.ASCII.GetBytes("        ");
                    else if (code == 255) yield return BitConverter.GetBytes(SystemMissing);
                    else yield return BitConverter.GetBytes(code - bias);
                }
            }
        }
    }
}
