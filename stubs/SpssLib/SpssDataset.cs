/*
 * Stand-in for SpssLib, which is not served: the dictionary and case types of an SPSS system
 * file (.sav), with only the members FarStat calls. SpssReader and SpssWriter fill them.
 */
using System.Collections.Generic;

namespace SpssLib.SpssDataset
{
    public enum DataType { Numeric, String }

    public enum Alignment { Left, Right, Center }

    public enum MeasurementType { Unknown, Nominal, Ordinal, Scale }

    public class OutputFormat
    {
        public int FieldWidth { get; set; }
        public int DecimalPlaces { get; set; }
    }

    public class Variable
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public DataType Type { get; set; }
        /// <summary>A string's length in bytes, else the print format's width.</summary>
        public int Width { get; set; }
        public OutputFormat PrintFormat { get; set; } = new OutputFormat { FieldWidth = 8, DecimalPlaces = 2 };
        public IDictionary<double, string> ValueLabels { get; set; } = new Dictionary<double, string>();
        public Alignment Alignment { get; set; }
        public MeasurementType MeasurementType { get; set; }

        internal int Index;
        internal int Slots { get { return Type == DataType.String ? (Width + 7) / 8 : 1; } }
    }

    /// <summary>One case: a double (null when system-missing) or a string for each variable.</summary>
    public class Record
    {
        private readonly object[] values;

        internal Record(object[] values) { this.values = values; }

        public object GetValue(Variable variable) { return values[variable.Index]; }
    }
}
