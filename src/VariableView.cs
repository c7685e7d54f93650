/*
 * Holds one variable's descriptive fields as plain get and set properties backed by private
 * fields, with no validation or logic linking them. String and dictionary properties start as null
 * and the two integer properties start at zero until a caller assigns them.
 */
using System;
using System.Collections.Generic;

namespace FarStat
{
    class VariableView
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string type;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// No range check is made, so negative widths are stored as given.
        /// </summary>
        private int width;

        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        private int decimals;

        public int Decimals
        {
            get { return decimals; }
            set { decimals = value; }
        }
        private string label;

        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        /// <summary>
        /// The trailing underscore keeps this field distinct from the setter's implicit value
        /// parameter, which would hide a field named value.
        /// </summary>
        private string value_;

        public string Value
        {
            get { return value_; }
            set { value_ = value; }
        }
        /// <summary>
        /// Keys are doubles, so a lookup matches only on exact floating-point equality.
        /// </summary>
        private Dictionary<double, string> values;

        public Dictionary<double, string> Values
        {
            // Returns the stored dictionary itself, so changes a caller makes to it show up in
            // this object.
            get { return values; }
            set { values = value; }
        }
        private string missing;

        public string Missing
        {
            get { return missing; }
            set { missing = value; }
        }
        private string columns;

        public string Columns
        {
            get { return columns; }
            set { columns = value; }
        }
        private string measure;

        public string Measure
        {
            get { return measure; }
            set { measure = value; }
        }
        private string align;

        public string Align
        {
            get { return align; }
            set { align = value; }
        }
    }
}
