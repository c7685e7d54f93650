/*
 * Builds a new data column from an expression the user assembles with buttons and a variable list.
 * The button handlers only append text to the read-only expression box. OK passes that text
 * through four Computes checks in turn and evaluates it into one decimal per row. It then writes
 * the values into the next free spreadsheet column and registers the new variable under the target
 * name. The window closes after OK whenever a target name is given.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using DevExpress.Spreadsheet;
using FarStat.Business;


namespace FarStat.Presentation
{
    /// <summary>
    /// Interaction logic for Compute.xaml
    /// </summary>
    public partial class Compute : Window
    {
        MainWindow mWParent;

        /// <summary>
        /// Filled from AccessToData when the dialog opens; only the names are shown in the variable
        /// list.
        /// </summary>
        ObservableCollection<VariableView> oCollection = new ObservableCollection<VariableView>();

        List<string> computs = new List<string>();

        /// <summary>
        /// Set from the target box on OK and read by AddDataToSpreadSheet as the new column's name.
        /// </summary>
        string varName = "";

        public Compute(MainWindow mainWindowsParent)
        {
            mWParent = mainWindowsParent;
            InitializeComponent();
            Initialize();
            // Disabling the box blocks typing, so the expression changes only through the button
            // handlers, which still append text programmatically.
            rtbNumericExp.IsEnabled = false;
        }

        private void Initialize()
        {
            CommonFunctions CFOobj = new CommonFunctions();
            CFOobj.ChangingIcon("Images//LTR.ico", varBtn);
            HelpBtn.IsEnabled = false;
            
            oCollection = AccessToData.GetVariableSView();
            if (oCollection.Count > 0)
            {
                foreach (VariableView obj in oCollection)
                {
                    allVarLst.Items.Add(obj.Name);
                }
            }
        }

        private void varBtn_Click(object sender, RoutedEventArgs e)
        {
            if (allVarLst.SelectedIndex > -1)
            {                
                // A trailing space separates the name from whatever is appended next.
                rtbNumericExp.AppendText(allVarLst.SelectedValue.ToString() + " ");
            }

            // Clearing the selection means another click appends nothing until a variable is
            // selected again.
            allVarLst.SelectedIndex = -1;

        }

        private void zeroBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("0");
        }

        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {            
            TextRange rtbRange = new TextRange(rtbNumericExp.Document.ContentStart, rtbNumericExp.Document.ContentEnd);
            // The text of a RichTextBox range ends with the paragraph's line break, so it is
            // trimmed before the last character is dropped. For "a + 12" this leaves "a + 1". For
            // text ending in an operator, the trailing spaces go with the trim, so the operator
            // character itself is removed.
            if (!(rtbRange.Text == null) && !rtbRange.Text.Trim().Equals(""))
            {                
                    string str = rtbRange.Text.Trim();
                    str = str.Trim().Remove(str.Length - 1);
                    // The document is rebuilt from the shortened string with one trailing space,
                    // so the next appended token stays separated.
                    rtbNumericExp.Document.Blocks.Clear();
                    rtbNumericExp.AppendText(str + " ");
            }
            
        }

        private void oneBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("1");
        }

        private void twoBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("2");
        }

        private void threeBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("3");
        }

        private void fourBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("4");
        }

        private void fiveBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("5");
        }

        private void sixBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("6");
        }

        private void sevenBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("7");
        }

        private void eightBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("8");
        }

        private void nineBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText("9");
        }

        private void plusBtn_Click(object sender, RoutedEventArgs e)
        {
            // Operators are padded with spaces on both sides to keep tokens apart. Digits and the
            // decimal point are appended bare, so pressing 1, 2, . and 5 builds the single number
            // 12.5.
            rtbNumericExp.AppendText(" + ");
        }

        private void minesBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" - ");
        }

        private void multiBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" * ");
        }

        private void dividBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" / ");
        }

        private void powerBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" ** ");
        }

        private void ltBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" < ");
        }

        private void ltEqBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" <= ");
        }

        private void equalBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" = ");
        }

        private void andBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" & ");
        }

        private void eXtreemBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" ~ ");
        }

        private void bgBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" > ");
        }

        private void gtEqBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" >= ");
        }

        private void extreemEqBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" ~= ");
        }

        private void orBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" | ");
        }

        private void openPrantesBtn_Click(object sender, RoutedEventArgs e)
        {
            // Parentheses get a space only on their inner side, keeping them apart from the tokens
            // they enclose.
            rtbNumericExp.AppendText("( ");
        }

        private void colsePrantesBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(" )");
        }

        private void decimalBtn_Click(object sender, RoutedEventArgs e)
        {
            rtbNumericExp.AppendText(".");
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();            
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            //close this window once user clicked OK button and 
            // add new varibale name ,captions and computed value to the main window

            if (!(this.txtTargetVar.Text.Trim() == null) && !this.txtTargetVar.Text.Trim().Equals(""))
            {
                varName = txtTargetVar.Text.Trim();
                Computes computObj = new Computes();
                TextRange rtbRange = new TextRange(rtbNumericExp.Document.ContentStart, rtbNumericExp.Document.ContentEnd);
                // The checks run in a fixed order, and each message names the first one that
                // fails; only when all four pass is the expression evaluated.
                if (computObj.validation(rtbRange.Text))
                {
                    if (computObj.validFormat(rtbRange.Text.Trim()))
                    {
                        if (computObj.CheckPranteses(rtbRange.Text))
                        {
                            if (computObj.checkvariables(rtbRange.Text.Trim()))
                            {
                                List<decimal> result = computObj.calculation(rtbRange.Text);
                                AddDataToSpreadSheet(result);
                            }
                            else
                            {
                                MessageBox.Show("Invalid Variavle Name");
                            }

                        }
                        else
                        {
                            MessageBox.Show("Prantesses are not matche");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Invalid Format");
                    }
                }
                else
                {
                    MessageBox.Show("Invalid Format");
                }

                // This runs after both success and a failed check, so a rejected expression also
                // closes the dialog; only an empty target name keeps it open.
                this.Close();


            }
            else
            {
                MessageBox.Show("Target variable can not be empty.");
            }

        }

        private void AddDataToSpreadSheet(List<decimal> result)
        {
            //add new variable to sprDataView and variable view collection 

            DevExpress.Spreadsheet.Range ws = mWParent.sprDataView.ActiveWorksheet.GetUsedRange();
            // With columns A to C in use, ColumnCount is 3. The zero-based index 3 (column D) is
            // then the first free column, and the default caption is generated for 4.
            int colCount = ws.ColumnCount;

            // Import writes the list vertically from the first row, one value per row.
            mWParent.sprDataView.ActiveWorksheet.Import(result, 0, colCount, true);

            // oldName and newName stay set on the main window only while the header is refreshed
            // below, and they are cleared afterward.
            mWParent.oldName = AccessToData.GenDefaultCaption(colCount + 1);
            mWParent.newName = varName;

            AccessToData.addNewColumnToDataview(varName, result);

            // The variable-view row is added before the rename, which is told to replace the
            // generated default caption with the target name in the Name field.
            AccessToData.AddVariableViewNewRow();
            AccessToData.UpdateNameOfVariableSView(mWParent.oldName, mWParent.newName, "Name");
            mWParent.setColHeader();
            mWParent.oldName = null;
            mWParent.newName = null;

        }


    }
}
