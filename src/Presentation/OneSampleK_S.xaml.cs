/*
 * Lets the user move dataset variable names between the AllVarLst pool and the SlcVarLst
 * selection, then hands the selected names to Output to write a one-sample K-S result.
 * InitialzControls sets the starting state both on open and on Reset: it empties both lists,
 * reloads names from AccessToData, fixes the test to the normal distribution and disables OK and
 * the options that aren't offered. The arrow buttons call MoveItem and then enable or disable the
 * other buttons from the list counts, so OK becomes enabled once names move right and is disabled
 * again when the selection empties.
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
    /// Interaction logic for OneSampleK_S.xaml
    /// </summary>
    public partial class OneSampleK_S : Window
    {
        /// <summary>
        /// Replaced with a fresh read every time InitialzControls runs.
        /// </summary>
        private ObservableCollection<VariableView> oCollection = new ObservableCollection<VariableView>();

        public OneSampleK_S()
        {
            InitializeComponent();
            InitialzControls();           
        }
        /// <summary>
        /// The first argument receives the items and the second gives them up, whatever the
        /// parameter names suggest. Items are copied as strings, so both lists hold plain names;
        /// for example, selecting "age" and "income" in the source adds both to the target and then
        /// removes both from the source.
        /// </summary>
        private void MoveItem(ListBox RightListBox, ListBox LeftListBox)
        {
            for (int idex = 0; idex < LeftListBox.SelectedItems.Count; idex++)
            {
                RightListBox.Items.Add(LeftListBox.SelectedItems[idex].ToString());
            }
            // create a arraylist for deleting the item from the slcVarLst
            ArrayList alItem = new ArrayList(LeftListBox.SelectedItems);
            // SelectedItems is copied first because removing an item from the source also drops it
            // from SelectedItems, which would change that collection while the loop walks it.
            foreach (var AnItem in alItem)
            {
                // delete selected item in the slcVarLst
                LeftListBox.Items.Remove(AnItem);
            }
        }
        private void RightBtn_Click(object sender, RoutedEventArgs e)
        {
            if (AllVarLst.Items.Count > 0)
            {
                // get the all items by click the RightKey 
                MoveItem(SlcVarLst, AllVarLst);
                //set ResetBtn to button
                ResetBtn.IsEnabled = true;
                //the button = true when you press it.
                if (LeftBtn.IsEnabled == false)
                {
                    LeftBtn.IsEnabled = true; ;
                }
                //Set the allvarlst r = o, while listbox r = o then you cant get the update for the item within the listbox
                if (AllVarLst.Items.Count <= 0)
                {
                    RightBtn.IsEnabled = false;
                }
                // update the item for the slcVarLst
                OKBtn.IsEnabled = SlcVarLst.Items.Count > 0;
                // An empty property name sorts by the items themselves, so the names appear in
                // ascending string order.
                SlcVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }
        }
        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SlcVarLst.Items.Count > 0)
            {
                // get all vacanex items by click the LeftKey
                MoveItem(AllVarLst, SlcVarLst);
                // definite the button state for the LeftBtn
                if (SlcVarLst.Items.Count <= 0)
                {
                    LeftBtn.IsEnabled = false;
                    OKBtn.IsEnabled = false;
                }
                if (RightBtn.IsEnabled == false)
                {
                    RightBtn.IsEnabled = true;
                }
                // update the item for the slcVarLst
                AllVarLst.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }
        }
        /// <summary>
        /// Takes every name in SlcVarLst, not just the highlighted ones, and passes them to Output
        /// before closing.
        /// </summary>
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> variableSlectedList = new List<string>();
            for (int i = 0; i < SlcVarLst.Items.Count; i++)
                variableSlectedList.Add(SlcVarLst.Items[i].ToString());
            FarStat.Business.Output outputInit = new FarStat.Business.Output(variableSlectedList);
            outputInit.WriteOneSampleK_S();
            this.Close();
        }
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            InitialzControls();
        }
        /// <summary>
        /// Shared by the constructor and Reset, so any change to the starting state applies to
        /// both.
        /// </summary>
        private void InitialzControls()
        {
            if (SlcVarLst.Items.Count > 0)
                SlcVarLst.Items.Clear();
            if (AllVarLst.Items.Count > 0)
                AllVarLst.Items.Clear();
            //set checkBox
            ChbNormal.IsChecked = true;
            ChbNormal.IsEnabled = false;
            ChbExponental.IsEnabled = false;
            ChbPisson.IsEnabled = false;
            ChbUniform.IsEnabled = false;
            //set button
            ExactBtn.IsEnabled = false;
            OptionBtn.IsEnabled = false;
            HelpBtn.IsEnabled = false;
            ResetBtn.IsEnabled = false;
            LeftBtn.IsEnabled = false;
            OKBtn.IsEnabled = false;

            //set the initVar
            oCollection = AccessToData.GetVariableSView();
            // With no variables RightBtn stays disabled, so nothing can be moved across.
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
        /// Closes without calling Output, so no result is written.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
