/*
 * Lets the user move variable names from AllVarLst into testVariable, enter a test value, and send
 * both to Output to write a one-sample t-test result. The variable list is read from AccessToData
 * once in the constructor and kept in oCollection; Reset refills AllVarLst from that kept copy
 * rather than reading again. MoveItem does the transfer for both arrow buttons, and each button
 * then updates LeftBtn and OKBtn from the list counts.
 */
using FarStat.Business;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FarStat.Presentation
{
    /// <summary>
    /// Interaction logic for OneSampleTTest.xaml
    /// </summary>
    public partial class OneSampleTTest : Window
    {
        /// <summary>
        /// Filled once in the constructor; afterwards only ResetBtn_Click reads it.
        /// </summary>
        ObservableCollection<VariableView> oCollection = new ObservableCollection<VariableView>();

        public OneSampleTTest()
        {
            InitializeComponent();
            LeftBtn.IsEnabled = false;
            OKBtn.IsEnabled = false;
            // The test value starts at 0, the same value OKBtn_Click falls back to when the box is
            // blank.
            txtTestValue.Text = "0";
            oCollection = AccessToData.GetVariableSView();
            
            if (oCollection.Count > 0)
            {
                RightBtn.IsEnabled = true;
                foreach (var oItem in oCollection)
                {
                    AllVarLst.Items.Add(oItem.Name);
                }
            }
            else
            {
                RightBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same move as the K-S dialog: the first argument receives the selected items as strings
        /// and the second loses them, and the ArrayList snapshot keeps removal from altering
        /// SelectedItems in the middle of the loop.
        /// </summary>
        private void MoveItem(ListBox RightListBox, ListBox LeftListBox)
        {
            for (int idex = 0; idex < LeftListBox.SelectedItems.Count; idex++)
            {
                RightListBox.Items.Add(LeftListBox.SelectedItems[idex].ToString());
            }
            ArrayList alItem = new ArrayList(LeftListBox.SelectedItems);
            foreach (var AnItem in alItem)
            {
                LeftListBox.Items.Remove(AnItem);
            }
        }

        private void RightBtn_Click(object sender, RoutedEventArgs e)
        {
            MoveItem(testVariable, AllVarLst);
            //the button = true when you press it.
            if (LeftBtn.IsEnabled == false)
            {
                LeftBtn.IsEnabled = true;
            }
            if (AllVarLst.Items.Count <= 0)
            {
                RightBtn.IsEnabled = false;
            }
            // OK becomes available as soon as a move to the right has happened.
            if (OKBtn.IsEnabled == false && testVariable.Items.Count > 0)
            {
                OKBtn.IsEnabled = true;
            }
            // update the item for the slcVarLst
            testVariable.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));    
        }

        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
            // When the last test variable goes back, OK and the left arrow are disabled so an
            // empty list can't be submitted.
            MoveItem(AllVarLst, testVariable);
            // definite the button state for the LeftBtn
            if (testVariable.Items.Count <= 0)
            {
                LeftBtn.IsEnabled = false;
                OKBtn.IsEnabled = false;
            }
            // update the item for the slcVarLst
            AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Refills AllVarLst from oCollection instead of reading through AccessToData again, and
        /// puts the test value back to 0.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            LeftBtn.IsEnabled = false;
            OKBtn.IsEnabled = false;
            txtTestValue.Text = "0";
            if (testVariable.Items.Count > 0)
            {
                testVariable.Items.Clear();
            }
            if (AllVarLst.Items.Count > 0)
            {
                AllVarLst.Items.Clear();
            }
            if (oCollection.Count > 0)
            {
                foreach (var oItem in oCollection)
                {
                    AllVarLst.Items.Add(oItem.Name);
                }
            }           
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> variableSlectedList = new List<string>();
            for (int i = 0; i < testVariable.Items.Count; i++)
                variableSlectedList.Add(testVariable.Items[i].ToString());
            // Blank or whitespace text gives 0; otherwise the text is converted with the current
            // culture, e.g. "2.5" gives 2.5 where the decimal separator is a dot. Text that is not a
            // number is refused and the dialog stays open.
            double testValue = 0;
            if (!txtTestValue.Text.Trim().Equals("") && !double.TryParse(txtTestValue.Text, out testValue))
            {
                MessageBox.Show("Invalid Test Value");
                return;
            }
            // The selected names and the test value are passed to Output, then the window closes.
            FarStat.Business.Output outputInit = new FarStat.Business.Output(variableSlectedList);
            outputInit.WriteOneSampleTTestOutPut(testValue);
            this.Close();

        }

        private void OptionBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
