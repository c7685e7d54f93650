/*
 * Shows a dialog to pick a data type for a variable and returns its name. The caller constructs
 * it, optionally with a preselected index, then calls OpenForm, which blocks until the window
 * closes and returns the chosen type name, or null if it closed without a choice.
 * choType_Initialized fills the list with three types whose positions 0, 1 and 2 match their
 * tValue and the index the constructor accepts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FarStat.Business;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Spreadsheet;
namespace FarStat.Presentation
{
    /// <summary>
    /// Interaction logic for VariableType.xaml
    /// </summary>
    public partial class VariableType : Window
    {
        MainWindow mWParent;
        int rowIndex;
        string ColName;
        string SelectedValue;
        /// <summary>
        /// Pairs a display name with its number; the combo box shows tName and uses tValue as the
        /// value.
        /// </summary>
        public class typeObject
        {
            public typeObject(int value, string Name)
            {
                tName = Name;
                tValue = value;
            }
            public string tName { get; set; }
            public int tValue { get; set; }
        }

        /// <summary>
        /// Pass -1 to leave the list without a selection; 0, 1 or 2 preselects Numeric, String or
        /// Date.
        /// </summary>
        public VariableType(MainWindow _mWParent, int _rowIndex, string _ColName, int selectedValues)
        {
            InitializeComponent();
            mWParent = _mWParent;
            if (selectedValues != -1)
            {
                this.choType.SelectedIndex = selectedValues;
            }
            ColName = _ColName;
            rowIndex = _rowIndex;
        }
        /// <summary>
        /// SelectedValue is only set by OK, so Cancel or closing the window returns null.
        /// </summary>
        public string OpenForm()
        {
            this.ShowDialog();
            return SelectedValue;
        }
        

        /// <summary>
        /// Without a choice a message is shown and the window stays open.
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.choType.SelectedIndex != -1)
            {
                typeObject sObj = (typeObject)this.choType.SelectedItem;
                SelectedValue = sObj.tName;
                Close();            
            }
            else
            {
                MessageBox.Show("Please Choose a Type");
            }

        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void choType_Initialized(object sender, EventArgs e)
        {
            List<typeObject> col = new List<typeObject>();
            col.Add(new typeObject(0, "Numeric"));
            col.Add(new typeObject(1, "String"));
            col.Add(new typeObject(2, "Date"));
            this.choType.ItemsSource = col;
            this.choType.DisplayMember = "tName";
            this.choType.ValueMember = "tValue";
        }

    }
}
