/*
 * Holds a value-name pair, attaches a custom header string to spreadsheet header items, and swaps
 * column headers for replacement captions. The converter reads the original header from its first
 * input and an optional caption list from its second. It returns the new header of the first
 * matching entry, or the header unchanged when nothing matches.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Spreadsheet;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Spreadsheet.Internal;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Mvvm;
using SpssLib.SpssDataset;
using System.ComponentModel;
using System.Globalization;

namespace FarStat
{
    public class Types
    {
        public Types(int value, string Name)
        {
            tName = Name;
            tValue = value;
        }

        string name;
        public string tName { get { return name; } set { name = value; } }

        int value;
        public int tValue { get { return value; } set { this.value = value; } }
    }

    public class HeaderItemEx
    {
        /// <summary>
        /// Registered without metadata, so a header item carries a null custom header until one is
        /// set.
        /// </summary>
        public static readonly DependencyProperty CustomHeaderProperty =
            DependencyProperty.RegisterAttached("CustomHeader", typeof(string), typeof(HeaderItemEx));

        public static string GetCustomHeader(HeaderItem target)
        {
            return (string)target.GetValue(CustomHeaderProperty);
        }

        public static void SetCustomHeader(HeaderItem target, string value) 
        {
            target.SetValue(CustomHeaderProperty, value);
        }
    }

    public class HeaderConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Returning itself lets XAML use the converter inline without declaring a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            string columnHeader;
            // A null array or a null first value yields null.
            if (value == null || value[0] ==null) return null;

               columnHeader = value[0].ToString();
            // Anything other than a caption BindingList counts as having no mapping.
            var source = value.Length > 1 ? value[1] as BindingList<CustomHeaderCaption> : null;

            if (source == null || source.Count == 0) return columnHeader;
            // Among duplicate original captions the first in list order wins; a match with a null
            // NewHeader falls back to the original header.
            string newHeader = source.Where(l => l.OriginalCaption ==columnHeader).Select(caption => caption.NewHeader).FirstOrDefault();
            if (newHeader != null) return newHeader;
            return columnHeader;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
