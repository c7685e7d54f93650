/*
 * Edits the value labels of one variable: the constructor loads the variable through AccessToData,
 * and InitialVaalues turns each value-label pair into a BindValue row for lstValues. Add, Change
 * and Remove work only on valueList, and IsRepeat keeps each numeric value unique. Only
 * OKBtn_Click copies valueList back onto the VariableView, as both a brace string and a
 * dictionary; Cancel closes without touching it. Selecting a row fills the two text boxes, which
 * Change then reads.
 */
using FarStat.Business;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace FarStat.Presentation
{
    /// <summary>
    /// Interaction logic for Values.xaml
    /// </summary>
    public partial class Values : Window
    {
        /// <summary>
        /// The variable being edited; OKBtn_Click writes the result onto this object.
        /// </summary>
        VariableView oVariableView = new VariableView();
        /// <summary>
        /// Working copy of the rows; lstValues is bound to this list.
        /// </summary>
        List<BindValue> valueList = new List<BindValue>();
        /// <summary>
        /// Next row id. It only ever increases, even on remove, so ids stay unique within the
        /// dialog and Change and Remove can find a row by id.
        /// </summary>
        int count = 0;
        public Values(string vriableName)
        {
            InitializeComponent();
            oVariableView = AccessToData.GetVariableViewByName(vriableName);
            InitialVaalues(oVariableView);
        }
        /// <summary>
        /// Ids start at 1 in dictionary order. Example: values {1:"Male", 2:"Female"} become rows 1
        /// and 2 shown as 1= "Male" and 2= "Female". With no values the list is left unbound.
        /// </summary>
        private void InitialVaalues(VariableView oVariableView)
        {
            if (oVariableView.Values != null && oVariableView.Values.Count > 0)
            {
                foreach (KeyValuePair<double,string> lItem in oVariableView.Values)
                {
                    count++;
                    BindValue value = new BindValue();
                    value.id = count;
                    value.lable = lItem.Value;
                    value.value = lItem.Key;
                    value.displayStr = lItem.Key + "= \"" + lItem.Value + "\"";
                    valueList.Add(value);
                }
                // Clearing ItemsSource first makes the ListBox rebuild from the plain List, which
                // raises no change notifications itself.
                lstValues.ItemsSource = null;
                lstValues.ItemsSource = valueList;
                lstValues.DisplayMemberPath = "displayStr";
                txtLable.Text = "";
                txtvalue.Text = "";
                lstValues.SelectedIndex = -1;
            }
        }
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // Dictionary.Add throws on a duplicate key, so this relies on the uniqueness checks in
            // Add and Change. The string form is each pair in braces, e.g. {1,Male}{2,Female}.
            Dictionary<double, string> dic = new Dictionary<double, string>();
            string valueStr = "";
            foreach (BindValue value in valueList)
            {
                valueStr = valueStr + "{" + value.value + "," + value.lable + "}";
                dic.Add(value.value, value.lable);
            }
            oVariableView.Value = valueStr;
            oVariableView.Values = dic;
            this.Close();
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both boxes must be non-blank and the value must parse as a double before a row is
            // added.
            if (!txtvalue.Text.Trim().Equals("") && !txtLable.Text.Trim().Equals(""))
            {
                double value = 0;
                if (Double.TryParse(txtvalue.Text.Trim(), out value))
                {
                    // Any existing row with the same value blocks the add.
                    if (IsRepeat(value) > 0)
                    {
                        MessageBox.Show("value must be unique!");
                    }
                    else
                    {
                        count++;
                        BindValue bValue = new BindValue();
                        bValue.id = count;
                        // The display text uses the typed text rather than the parsed number, so
                        // "1.0" shows as 1.0 while the value is stored as 1.
                        bValue.displayStr = txtvalue.Text.Trim() + "= \"" + txtLable.Text.Trim() + "\"";
                        bValue.value = value;
                        bValue.lable = txtLable.Text.Trim();
                        valueList.Add(bValue);
                        lstValues.ItemsSource = null;
                        lstValues.ItemsSource = valueList;
                        lstValues.DisplayMemberPath = "displayStr";
                        txtLable.Text = "";
                        txtvalue.Text = "";
                        lstValues.SelectedIndex = -1;
                    }

                }
                else
                {
                    MessageBox.Show("Value must be a number");
                }

            }
            else
            {
                MessageBox.Show("Lable and Value Can not be empty!");
            }
        }

        private void ChangeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (lstValues.SelectedIndex > -1)
            {
                if (!txtvalue.Text.Trim().Equals("") && !txtLable.Text.Trim().Equals(""))
                {
                    double value = 0;
                    if (Double.TryParse(txtvalue.Text.Trim(), out value))
                    {
                        BindValue selectedValue = (BindValue)lstValues.Items[lstValues.SelectedIndex];
                        // The selected row itself may match. Example: rows {1,2}, editing row 1
                        // and keeping 1: IsRepeat(1)=1, not greater than 1, so allowed; changing
                        // it to 2: IsRepeat(2)=1, greater than 0, so rejected.
                        if(IsRepeat(value) > (selectedValue.value == value ? 1 : 0))
                        {
                            MessageBox.Show("value must be unique!");
                            return;
                        }
                        // This is the selected row object itself, so the next lines edit it in
                        // place; the loop then puts it back at the position with the same id.
                        BindValue bValue = (BindValue)lstValues.Items[lstValues.SelectedIndex];
                        bValue.lable = txtLable.Text.Trim();
                        bValue.value = value;
                        bValue.displayStr = txtvalue.Text.Trim() + "= \"" + txtLable.Text.Trim() + "\"";
                        for (int i = 0; i < valueList.Count; i++)
                        {
                            if (valueList[i].id == bValue.id)
                            {
                                valueList[i] = bValue;
                                break;
                            }
                        }
                        lstValues.ItemsSource = null;
                        lstValues.ItemsSource = valueList;
                        lstValues.DisplayMemberPath = "displayStr";
                        txtLable.Text = "";
                        txtvalue.Text = "";
                    }
                    else
                    {
                        MessageBox.Show("Value must be a number");
                    }
                }
                else
                {
                    MessageBox.Show("Lable and Value Can not be empty!");
                }
                // Selection is cleared after every attempt, rejected ones included; only the
                // unique-value rejection returns early and keeps it.
                lstValues.SelectedIndex = -1;
            }
        }

        private void RemoveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (lstValues.SelectedIndex > -1)
            {
                BindValue bValue = (BindValue)lstValues.Items[lstValues.SelectedIndex];
                for (int i = 0; i < valueList.Count; i++)
                {
                    if (valueList[i].id == bValue.id)
                    {
                        valueList.RemoveAt(i);
                    }
                }
                lstValues.ItemsSource = null;
                lstValues.ItemsSource = valueList;
                lstValues.DisplayMemberPath = "displayStr";
                txtLable.Text = "";
                txtvalue.Text = "";
                lstValues.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Fills the edit boxes from the chosen row, and empties them when the other handlers clear
        /// the selection.
        /// </summary>
        private void lstValues_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstValues.SelectedIndex > -1)
            {
                BindValue bValue = (BindValue)lstValues.Items[lstValues.SelectedIndex];
                txtLable.Text = bValue.lable;
                txtvalue.Text = bValue.value.ToString();
            }
            else
            {
                txtLable.Text = "";
                txtvalue.Text = "";
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns how many rows hold exactly this value, compared with ==; the local count hides
        /// the id counter field.
        /// </summary>
        private int IsRepeat(double value)
        {
            int count = 0;
            foreach (var item in valueList)
            {
                if (item.value == value)
                {
                    count++;
                }
            }
            return count;
        }


    }
    class BindValue
    {
        public int id { get; set; }
        public double value { get; set; }
        public string lable { get; set; }

        public string displayStr { get; set; }
    }
}
