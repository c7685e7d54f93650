/*
 * Lets the user pick variables for frequency output and passes the chosen names and options to
 * Output.WriteOutput. Names load from AccessToData.GetVariableSView into AllVarLst and move to
 * SlcVarLst with the arrow buttons. In multi-variable mode, one name each can be parked in the
 * grouping and M/Std text boxes. The mode decides when OK is enabled: single mode needs a selected
 * variable, while multi mode needs a grouping or M/Std choice.
 */
namespace FarStat.Presentation
{
    using FarStat.Business;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    public partial class Frequency : Window
    {
        /// <summary>
        /// Filled from SlcVarLst on OK and passed to Output.
        /// </summary>
        private List<String> Name = new List<String>();
        private DataTable Data = new DataTable();
        private Boolean FTable = false;
        /// <summary>
        /// Loaded once in the constructor; Reset rebuilds AllVarLst from this cached list rather
        /// than querying again.
        /// </summary>
        private ObservableCollection<VariableView> oCollection;
        private bool isMV;
        public Frequency(DataTable data, bool isMultiVar)
        {
            this.InitializeComponent();
            // init variables
            isMV = isMultiVar;
            statbtn.IsEnabled = false; HelpBtn.IsEnabled = false; ResetBtn.IsEnabled = true; OKBtn.IsEnabled = false; RightBtn.IsEnabled = false;
            LeftBtn.IsEnabled = false; FrequencyTableChkBox.IsChecked = true;
            Data = data;
            // In single-variable mode the grouping and M/Std controls are hidden, and the
            // selection list is made taller to use the freed space.
            if (!isMV)
            {
                txtGroup.Visibility = Visibility.Hidden;
                txtMStd.Visibility = Visibility.Hidden;
                lblGrouping.Visibility = Visibility.Hidden;
                lblMStd.Visibility = Visibility.Hidden;
                GroupBtn.Visibility = Visibility.Hidden;
                MStdBtn.Visibility = Visibility.Hidden;
                SlcVarLst.Height = 269;
            }
            oCollection = AccessToData.GetVariableSView();
            if (oCollection.Count > 0)
            {
                RightBtn.IsEnabled = true;
                foreach (VariableView o in oCollection)
                {
                    AllVarLst.Items.Add(o.Name);
                }
            }
            else
            {
                GroupBtn.IsEnabled = false;
                LeftBtn.IsEnabled = false;
            }
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate checkbox counts as unchecked.
            if (FrequencyTableChkBox.IsChecked == true)
                FTable = true;
            else FTable = false;
            foreach (String item in SlcVarLst.Items)
            {
                Name.Add(item);
            }
            Output output = new Output(Name);
            // The text boxes are passed as they stand, so an empty grouping or M/Std box reaches
            // WriteOutput as an empty string.
            output.WriteOutput(FTable, txtGroup.Text, txtMStd.Text);
            this.Close();
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SlcVarLst.HasItems || txtGroup.Text != "" || txtGroup.Text != null)
            {
                SlcVarLst.Items.Clear();
                AllVarLst.Items.Clear();
                txtGroup.Text = "";
                txtMStd.Text = "";
                LeftBtn.IsEnabled = false;
                OKBtn.IsEnabled = false;
                // Uses the collection loaded at construction, so variables added to the data since
                // then do not appear.
                if (oCollection.Count > 0)
                {
                    RightBtn.IsEnabled = true;
                    foreach (VariableView o in oCollection)
                    {
                        AllVarLst.Items.Add(o.Name);
                    }
                }
                else
                {
                    GroupBtn.IsEnabled = false;
                    LeftBtn.IsEnabled = false;
                }
                    
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RightBtn_Click(object sender, RoutedEventArgs e)
        {
            MoveItem(SlcVarLst, AllVarLst);
            if (!(SlcVarLst.Items.Count > 0))
                LeftBtn.IsEnabled = false;
            // Only single-variable mode enables OK just for having selections; a non-empty
            // grouping box, checked next, enables it in either mode.
            if (SlcVarLst.Items.Count > 0)
            {
                if (!isMV)
                {
                    OKBtn.IsEnabled = true;
                }
                if (!LeftBtn.IsEnabled)
                    LeftBtn.IsEnabled = true;
            }
            if (txtGroup.Text != null && txtGroup.Text != "")
            {
                OKBtn.IsEnabled = true;
            }

            SlcVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        }

        private void MoveItem(ListBox RightListBox, ListBox LeftListBox)
        {

            for (int I = 0; I < LeftListBox.SelectedItems.Count; I++)
            {
                RightListBox.Items.Add(LeftListBox.SelectedItems[I].ToString());
            }
            // Removal works on a snapshot because each removal also shrinks SelectedItems.
            foreach (var item in new ArrayList(LeftListBox.SelectedItems))
            {
                LeftListBox.Items.Remove(item);
            }
        }

        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
            this.MoveItem(this.AllVarLst, this.SlcVarLst);

            if (!(SlcVarLst.Items.Count > 0))
            {
                LeftBtn.IsEnabled = false;
                OKBtn.IsEnabled = false;
            }
            // In multi mode, moving names back always disables OK, even with a grouping name still
            // set; the next Right, Group or M/Std click that meets its condition enables it again.
            if (isMV)
                OKBtn.IsEnabled = false;
            AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        }

        private void GroupBtn_Click(object sender, RoutedEventArgs e)
        {
            // Works as a swap: any name already in the box goes back to AllVarLst first, then the
            // first selected name, if any, takes its place. E.g. with Age in the box and Sex
            // selected, Sex ends up in the box and Age is back in the list. OK stays enabled only
            // if a new name was taken.
            if (txtGroup.Text != "")
            {
                AllVarLst.Items.Add(txtGroup.Text);
                txtGroup.Text = "";
                OKBtn.IsEnabled = false;
            }
            if (AllVarLst.SelectedItems.Count != 0)
            {
                OKBtn.IsEnabled = true;
                txtGroup.Text = AllVarLst.SelectedItems[0].ToString();
                AllVarLst.Items.Remove(AllVarLst.SelectedItems[0]);

            }
            AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        }

        private void MStdBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same swap as the grouping box, applied to the M/Std box.
            if (txtMStd.Text != "")
            {
                AllVarLst.Items.Add(txtMStd.Text);
                txtMStd.Text = "";
                OKBtn.IsEnabled = false;
            }
            if (AllVarLst.SelectedItems.Count != 0)
            {
                OKBtn.IsEnabled = true;
                txtMStd.Text = AllVarLst.SelectedItems[0].ToString();
                AllVarLst.Items.Remove(AllVarLst.SelectedItems[0]);

            }
            AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        }
    }
}
