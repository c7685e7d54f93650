/*
 * Lets the user pair variables for a Wilcoxon test. The window fills AllVarLst with the names of
 * the variables from AccessToData and shows grdRows, a list of pair rows, in the grid. Each varBtn
 * click copies the selected name into the focused cell of the focused row. Setting the second
 * variable of the last row adds a blank row after it. OK passes every row except the last to
 * Output.WriteWilcoxonTest as two parallel lists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FarStat.Business;
using System.Collections.ObjectModel;

namespace FarStat.Presentation
{
    /// <summary>
    /// Interaction logic for WilcoxonTest.xaml
    /// </summary>
    public partial class WilcoxonTest : Window
    {

        /// <summary>
        /// Replaced in initiate by the variables from AccessToData; only their names reach
        /// AllVarLst.
        /// </summary>
        ObservableCollection<VariableView> oCollection = new ObservableCollection<VariableView>();
        
        /// <summary>
        /// The grid's rows: the row at index i holds Pair i + 1, so varBtn_Click finds a row again
        /// through grdRows[row.Pair - 1].
        /// </summary>
        List<GrdRow> grdRows = new List<GrdRow>();

        public WilcoxonTest()
        {
            InitializeComponent();
            initiate();
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        #region Initialize
        /// <summary>
        /// Runs from the constructor and from Reset, which empties grdRows first, so the start
        /// state is a single row with Pair 1.
        /// </summary>
        private void initiate()
        {
            CommonFunctions cFunctions = new CommonFunctions();
            cFunctions.ChangingIcon("Images//LTR.ico", varBtn);

            HelpBtn.IsEnabled = false;
            // OK stays off until varBtn_Click sees a row with both variables filled.
            OKBtn.IsEnabled = false;
            OptionBtn.IsEnabled = false;

            // Cleared so that a Reset does not list every name twice.
            AllVarLst.Items.Clear();

            GrdRow grdRow1 = new GrdRow();
            grdRow1.Pair = 1;
            grdRows.Add(grdRow1);

            grdVariables.ItemsSource = grdRows;

            oCollection = AccessToData.GetVariableSView();

            if (oCollection.Count > 0)
            {
                foreach (VariableView Row in oCollection)
                {
                    AllVarLst.Items.Add(Row.Name);

                }
            }
            else { }
        }
        #endregion 

        private void LeftRightBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void varBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no name selected, the click does nothing.
            if (AllVarLst.SelectedIndex > -1)
            {

                // The focused column decides which half of the pair gets the name.
                string columnName = grdVariables.CurrentColumn.FieldName.ToString();

                GrdRow row = (GrdRow)grdVariables.GetFocusedRow();

                if (columnName.Equals("Variable1"))
                {
                    grdRows[row.Pair - 1].Variable1 = AllVarLst.SelectedValue.ToString();
                    if (grdRows[row.Pair - 1].Variable2 != null)
                    {
                        if (!(grdRows[row.Pair - 1].Variable2.Trim().Equals("")))
                        { OKBtn.IsEnabled = true; }
                        else { OKBtn.IsEnabled = false; }
                    }
                    else { OKBtn.IsEnabled = false; }

                }
                else if (columnName.Equals("Variable2"))
                {
                    // Variable2 is filled only when Variable1 already holds a non-blank name. If
                    // Variable1 is null, the name goes to Variable1 instead. If Variable1 is blank
                    // but not null, nothing changes.
                    if (grdRows[row.Pair - 1].Variable1 != null)
                    {
                        if (!(grdRows[row.Pair - 1].Variable1.Trim().Equals("")))
                        {

                            grdRows[row.Pair - 1].Variable2 = AllVarLst.SelectedItems[0].ToString();

                            GrdRow grdRow = new GrdRow();

                            // A blank row is added only when the focused row is the last one. For
                            // example, with two rows, completing Pair 2 adds Pair 3, while
                            // refilling Pair 1 adds none.
                            if (grdRows.Count == row.Pair)
                            {
                                grdRow.Pair = grdRows.Count + 1;
                                grdRows.Add(grdRow);
                            }

                            OKBtn.IsEnabled = true;
                        }
                    }
                    else
                    {
                        grdRows[row.Pair - 1].Variable1 = AllVarLst.SelectedValue.ToString();
                        if (grdRows[row.Pair - 1].Variable2 != null)
                        {
                            if (!(grdRows[row.Pair - 1].Variable2.Trim().Equals("")))
                            { OKBtn.IsEnabled = true; }
                            else { OKBtn.IsEnabled = false; }
                        }
                        else { OKBtn.IsEnabled = false; }
                    }
                }

                // List<T> raises no change notifications, so the grid is detached and reattached
                // to make it reread the rows.
                grdVariables.ItemsSource = null;
                grdVariables.ItemsSource = grdRows;
            }
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Detaches the grid before the list is emptied. initiate then rebuilds the first row,
            // reattaches the grid and reloads the names.
            grdVariables.ItemsSource = null;
            grdRows.Clear();
            initiate();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            List<String> firstVariables = new List<string>();
            List<String> secondVariables = new List<string>();

            Output output = new Output();

            // Stops before the last row, which is the blank row added after the last complete
            // pair. For example, rows 1 and 2 complete plus blank row 3 give two pairs.
            for (int z = 0; z < grdRows.Count - 1; z++)
            {
                firstVariables.Add(grdRows[z].Variable1);
                secondVariables.Add(grdRows[z].Variable2);
            }

            output.WriteWilcoxonTest(firstVariables, secondVariables);

        }

        /// <summary>
        /// One pair row. varBtn_Click matches the grid's FieldNames Variable1 and Variable2 to its
        /// properties, and Pair is its 1-based place in grdRows.
        /// </summary>
        private class GrdRow
        {
            private int pair;

            public int Pair
            {
                get { return pair; }
                set { pair = value; }
            }

            private string variable1;

            public string Variable1
            {
                get { return variable1; }
                set { variable1 = value; }
            }
            private string variable2;

            public string Variable2
            {
                get { return variable2; }
                set { variable2 = value; }
            }
        }

    }
}
