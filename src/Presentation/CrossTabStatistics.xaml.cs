/*
 * Collects the names of the checked statistic boxes when Continue is pressed and hands that list
 * to the parent crosstab window before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FarStat.Business;



namespace FarStat.Presentation
{
    /// <summary>
    /// Interaction logic for CrossTabStatistics.xaml
    /// </summary>
    public partial class CrossTabStatistics : Window
    {
        private CrosstabWindow cwParent;
        List<String> ChekedItem = new List<string>();

        public CrossTabStatistics(CrosstabWindow _cwParent)
        {
            cwParent = _cwParent;
            InitializeComponent();
            

            
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AddChekedItems()
        {
            foreach (CheckBox chkObj in CommonFunctions.FindVisualChildren<CheckBox>(mainGrd))
            {
                // IsChecked is a nullable bool, so an indeterminate box counts as unchecked.
                if (chkObj.IsChecked == true)
                {
                    // The control's Name, not its caption, is recorded, so renaming a box in the
                    // markup changes what the parent receives.
                    ChekedItem.Add(chkObj.Name);
                }
            }
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            AddChekedItems();

            cwParent.statistics = ChekedItem;
            this.Close();

        }
    }
}
