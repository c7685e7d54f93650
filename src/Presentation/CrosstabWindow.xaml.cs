/*
 * Lets the user split the available variables into row and column lists for a crosstab, then hands
 * both lists to Output. Names load from AccessToData.GetVariableSView into AllVarLst. The row and
 * column buttons move selected names one way or the other, and the focus handlers clear the other
 * lists' selections so each click has a single source. OK writes the crosstab and closes the
 * window; Reset reloads everything.
 */
namespace FarStat.Presentation
{
    using FarStat.Business;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    public partial class CrosstabWindow : Window
    {
        /// <summary>
        /// Holds the variable views last loaded by InitialzControls; only their names go into the
        /// list boxes.
        /// </summary>
        ObservableCollection<VariableView> oCollection = new ObservableCollection<VariableView>();

        List<string> selectedStatistics;
        /// <summary>
        /// Passed unchanged to WriteCrosstab on OK, and stays null until something assigns it.
        /// </summary>
        public List<string> statistics { get { return selectedStatistics; } set { selectedStatistics = value; } }
        public CrosstabWindow()
        {
            this.InitializeComponent();
            InitialzControls();
            
        }

        /// <summary>
        /// Initializing form's controls
        /// </summary>
        private void InitialzControls()
        {
           
            CommonFunctions cf = new CommonFunctions();
            cf.ChangingIcon("Images//LTR.ico", rowBtn);
            cf.ChangingIcon("Images//LTR.ico", colBtn);

            chDisplayClustered.IsEnabled = false;
            chDisplayLayer.IsEnabled = false; chSupressTable.IsEnabled = false;
            layerBtn.IsEnabled = false;
           
            nextBtn.IsEnabled = false; prvBtn.IsEnabled = false; OKBtn.IsEnabled = false;
            ResetBtn.IsEnabled = false;
            // Runs both at construction and on Reset, so the lists are emptied first; otherwise a
            // reset would append a second copy of every name.
            if (AllVarLst.Items.Count > 0) AllVarLst.Items.Clear();
            if (rowLst.Items.Count > 0) rowLst.Items.Clear();
            if (colLst.Items.Count > 0) colLst.Items.Clear();
            if (layerLst.Items.Count > 0) layerLst.Items.Clear();
            // This is queried again on every call, so Reset picks up the current variables rather
            // than a cached list.
            oCollection = AccessToData.GetVariableSView();
            if (oCollection.Count > 0)
            {
               
                foreach (VariableView o in oCollection)
                {
                    AllVarLst.Items.Add(o.Name);
                }
            }
        }

        /// <summary>
        /// Moving items from one list box to another
        /// </summary>
        private void MoveItem(ListBox RightListBox, ListBox LeftListBox)
        {

            // Selected names are copied to the target first, in selection order, and then removed
            // from the source; e.g. with Age and Sex selected, both are appended to the target and
            // then dropped from the source.
            for (int I = 0; I < LeftListBox.SelectedItems.Count; I++)
            {
                RightListBox.Items.Add(LeftListBox.SelectedItems[I].ToString());
            }
            // Iterates a snapshot because removing an item also drops it from SelectedItems, which
            // would break enumeration of the live collection.
            foreach (var item in new ArrayList(LeftListBox.SelectedItems))
            {
                LeftListBox.Items.Remove(item);
            }
        }
        /// <summary>
        /// Mvoing items to row list box
        /// </summary>
        private void rowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ResetBtn.IsEnabled == false)
                ResetBtn.IsEnabled = true;
            // The direction depends on where the selection is: any selection in AllVarLst wins and
            // moves names into the row list; selected row names go back only when AllVarLst has no
            // selection.
            if (AllVarLst.Items.Count > 0 & AllVarLst.SelectedItems.Count > 0)
            {
                MoveItem(rowLst, AllVarLst);
                // An empty property name sorts by the item itself, so the names show in ascending
                // string order.
                rowLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }
            else if (rowLst.Items.Count > 0 & rowLst.SelectedItems.Count > 0)
            {
                MoveItem(AllVarLst, rowLst);
                AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }

            // A crosstab needs at least one row and one column variable; e.g. two rows and no
            // columns leaves OK disabled.
            if (colLst.Items.Count > 0 & rowLst.Items.Count > 0)
            {
                if (OKBtn.IsEnabled == false)
                    OKBtn.IsEnabled = true;
            }
            else OKBtn.IsEnabled = false;
        }

        /// <summary>
        /// Moving items to column list box
        /// </summary>
        private void colBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ResetBtn.IsEnabled == false)
                ResetBtn.IsEnabled = true;
            if (AllVarLst.Items.Count > 0 & AllVarLst.SelectedItems.Count > 0)
            {
                MoveItem(colLst, AllVarLst);
                colLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }
             else if (colLst.Items.Count > 0 & colLst.SelectedItems.Count>0)
             {
                 MoveItem(AllVarLst, colLst);
                 AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
             }
            if (colLst.Items.Count > 0 & rowLst.Items.Count > 0)
            {
                if (OKBtn.IsEnabled == false)
                    OKBtn.IsEnabled = true;
            }
            else OKBtn.IsEnabled = false;

        }

        private void AllVarLst_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the other lists' selections leaves AllVarLst as the only source the row and
            // column buttons act on, and both buttons get the LTR icon back.
            rowLst.SelectedIndex = -1;
            colLst.SelectedIndex = -1;
            CommonFunctions cf = new CommonFunctions();
            cf.ChangingIcon("Images//LTR.ico", rowBtn);
            cf.ChangingIcon("Images//LTR.ico", colBtn);
        }
        private void rowLst_GotFocus(object sender, RoutedEventArgs e)
        {
            CommonFunctions cf = new CommonFunctions();
            // With AllVarLst's selection cleared, rowBtn_Click falls through to its second branch
            // and moves the selected row names back.
            AllVarLst.SelectedIndex = -1; 
            cf.ChangingIcon("Images//RTL.ico", rowBtn);
        }
        private void colLst_GotFocus(object sender, RoutedEventArgs e)
        {
            AllVarLst.SelectedIndex = -1;
            CommonFunctions cf = new CommonFunctions();
            cf.ChangingIcon("Images//RTL.ico", colBtn);
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> row = new List<string>();
            List<string> col = new List<string>();
            for (int I = 0; I < colLst.Items.Count; I++)
            {
                col.Add(colLst.Items[I].ToString());
            }
            for (int I = 0; I < rowLst.Items.Count; I++)
            {
                row.Add(rowLst.Items[I].ToString());
            }
            Output output = new Output(col,row);
            output.WriteCrosstab(statistics);
            this.Close();
        }



        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            InitialzControls();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            
        }

        private void statisticsBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window is opened modally with this window passed in, so control returns here
            // only after it closes.
            CrossTabStatistics window = new CrossTabStatistics(this);
            window.ShowDialog();
        }
    }
}
