/*
 * Stand-in for SpssLib's writer, which is not served: writes an uncompressed SPSS system file
 * (.sav) as shared/formats.md describes, in UTF-8, with variable labels, value labels, display
 * parameters and long names, so that other readers (PSPP, SPSS) read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SpssLib.DataReader;
using SpssLib.SpssDataset;

namespace SpssLib.DataWriter
{
    /// <summary>
    /// Write produces a whole file in one call. It writes the header with the case count and a bias
    /// of 100, and then one type-2 record per variable, plus a continuation record for each further
    /// 8-byte slot of a long string. Value-label records follow for labelled numeric variables
    /// only, then extension records 3, 11, 13 and 20 and the 999 end record. Last come the cases,
    /// uncompressed, with strings padded to their slots and null numbers written as the reader's
    /// system-missing value. ShortNames gives the 8-byte names, and record 13 maps them back to the
    /// full names.
    /// </summary>
    public static class SpssWriter
    {
        /// <summary>Each case holds, for each variable, a double (null when missing) or a string.</summary>
        public static void Write(Stream stream, IList<Variable> variables, IList<object[]> cases)
        {
            var utf8 = new UTF8Encoding(false);
            var writer = new BinaryWriter(stream);
            var shortNames = ShortNames(variables);
            writer.Write(Encoding.ASCII.GetBytes("$FL2"));
            writer.Write(Pad(utf8.GetBytes("@(#) SPSS DATA FILE FarStat"), 60));
            writer.Write(2);
            writer.Write(variables.Sum(v => v.Slots));
            writer.Write(0);
            writer.Write(0);
            writer.Write(cases.Count);
            writer.Write(100.0);
            writer.Write(Encoding.ASCII.GetBytes(DateTime.Now.ToString("dd MMM yy", System.Globalization.CultureInfo.InvariantCulture)));
            writer.Write(Encoding.ASCII.GetBytes(DateTime.Now.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
            writer.Write(Pad(new byte[0], 64 + 3));

            for (int i = 0; i < variables.Count; i++)
            {
                Variable variable = variables[i];
                bool isString = variable.Type == DataType.String;
                int format = isString ? 1 << 16 | variable.Width << 8 : 5 << 16 | variable.PrintFormat.FieldWidth << 8 | variable.PrintFormat.DecimalPlaces;
                byte[] label = utf8.GetBytes(variable.Label ?? "");
                writer.Write(2);
                writer.Write(isString ? variable.Width : 0);
                writer.Write(label.Length > 0 ? 1 : 0);
                writer.Write(0);
                writer.Write(format);
                writer.Write(format);
                writer.Write(Pad(Encoding.ASCII.GetBytes(shortNames[i]), 8));
                if (label.Length > 0)
                {
                    writer.Write(label.Length);
                    writer.Write(Pad(label, (label.Length + 3) / 4 * 4));
                }
                for (int slot = 1; slot < variable.Slots; slot++)
                {
                    writer.Write(2);
                    writer.Write(-1);
                    writer.Write(new byte[16]);
                    writer.Write(Pad(new byte[0], 8));
                }
            }

            int firstSlot = 1;
            foreach (Variable variable in variables)
            {
                if (variable.Type == DataType.Numeric && variable.ValueLabels != null && variable.ValueLabels.Count > 0)
                {
                    writer.Write(3);
                    writer.Write(variable.ValueLabels.Count);
                    foreach (var pair in variable.ValueLabels)
                    {
                        byte[] label = utf8.GetBytes(pair.Value ?? "").Take(255).ToArray();
                        writer.Write(pair.Key);
                        writer.Write((byte)label.Length);
                        writer.Write(Pad(label, (label.Length + 1 + 7) / 8 * 8 - 1));
                    }
                    writer.Write(4);
                    writer.Write(1);
                    writer.Write(firstSlot);
                }
                firstSlot += variable.Slots;
            }

            WriteExtension(writer, 3, 4, new[] { 1, 0, 0, -1, 1, 1, 2, 65001 }.SelectMany(BitConverter.GetBytes).ToArray());
            WriteExtension(writer, 11, 4, variables.SelectMany(v => new[] { (int)v.MeasurementType, 8, (int)v.Alignment }).SelectMany(BitConverter.GetBytes).ToArray());
            WriteExtension(writer, 13, 1, utf8.GetBytes(string.Join("\t", variables.Select((v, i) => shortNames[i] + "=" + v.Name))));
            WriteExtension(writer, 20, 1, Encoding.ASCII.GetBytes("UTF-8"));
            writer.Write(999);
            writer.Write(0);

            foreach (object[] values in cases)
            {
                for (int i = 0; i < variables.Count; i++)
                {
                    if (variables[i].Type == DataType.String)
                        writer.Write(Pad(utf8.GetBytes(Convert.ToString(values[i]) ?? "").Take(variables[i].Width).ToArray(), 8 * variables[i].Slots));
                    else
                        writer.Write(values[i] == null ? SpssReader.SystemMissing : Convert.ToDouble(values[i]));
                }
            }
            writer.Flush();
        }

        private static void WriteExtension(BinaryWriter writer, int subtype, int size, byte[] data)
        {
            writer.Write(7);
            writer.Write(subtype);
            writer.Write(size);
            writer.Write(data.Length / size);
            writer.Write(data);
        }

        private static byte[] Pad(byte[] bytes, int length)
        {
            var padded = Enumerable.Repeat((byte)' ', length).ToArray();
            Array.Copy(bytes, padded, Math.Min(bytes.Length, length));
            return padded;
        }

        /// <summary>The 8-byte upper-case name of each variable: its own where it fits, else V and its number.</summary>
        private static List<string> ShortNames(IList<Variable> variables)
        {
            var names = new List<string>();
            for (int i = 0; i < variables.Count; i++)
            {
                string name = (variables[i].Name ?? "").ToUpperInvariant();
                bool fits = name.Length > 0 && name.Length <= 8 && char.IsAsciiLetter(name[0]) && name.All(c => char.IsAsciiLetterOrDigit(c) || c == '_');
                names.Add(fits && !names.Contains(name) ? name : "V" + (i + 1));
            }
            return names;
        }
    }
}
