/*
 * Holds the program's working dataset in static state: a variable list with one VariableView per
 * column (name, type, width, labels, format) and a DataTable of cell values whose columns line up
 * with that list by position. Variable lists are built from an SPSS reader's variables or from
 * plain header names, edited property by property from a grid, and extended with spreadsheet-style
 * default names. UpdateDataView keeps the table in step with spreadsheet edits, growing rows,
 * columns and variables as needed, or trimming table and list when a cell in the last row or
 * column is cleared. It also serves a lazily filled table of confidence levels and z values.
 */
using FarStat.Business;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace FarStat
{
    internal static class AccessToData
    {
        /// <summary>
        /// Letters used as digits by GenDefaultCaption; the array length of 26 is the base of the
        /// caption numbering.
        /// </summary>
        private static char[] Alphabets = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
        /// <summary>
        /// Shared variable list; entry i describes the data column at position i, which
        /// UpdateDataView relies on when it adds or removes columns.
        /// </summary>
        private static ObservableCollection<VariableView> oVariableView = new ObservableCollection<VariableView>();
        /// <summary>
        /// Shared table of cell values edited through UpdateDataView; ResetData and SetDataView
        /// replace it whole.
        /// </summary>
        private static DataTable DTDataView = new DataTable();
        /// <summary>
        /// Filled on first request by GetConfidenceIntervalLevelZValue.
        /// </summary>
        private static List<ConfidenceIntervalLevel> confidenceIntervalLevelList = new List<ConfidenceIntervalLevel>();

        /// <summary>
        /// Appends seven pairs without clearing the list; each pairs a confidence level with its
        /// two-sided standard normal critical value, e.g. 0.95 with 1.96.
        /// GetConfidenceIntervalLevelZValue calls this only while the list is empty, so that path
        /// fills it once.
        /// </summary>
        public static void setConfidenceIntervalLevel()
        {
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.8, Z = 1.282 });
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.85, Z = 1.440 });
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.9, Z = 1.645 });
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.95, Z = 1.96 });
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.99, Z = 2.576 });
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.995, Z = 2.807 });
            confidenceIntervalLevelList.Add(new ConfidenceIntervalLevel { Alpha = 0.999, Z = 3.291 });

        }
        /// <summary>
        /// Returns the shared list itself, so a caller that changes it changes it for every later
        /// caller.
        /// </summary>
        public static List<ConfidenceIntervalLevel> GetConfidenceIntervalLevelZValue()
        {
            if (confidenceIntervalLevelList != null && confidenceIntervalLevelList.Count > 0)
            {
                return confidenceIntervalLevelList;
            }
            else
            {
                setConfidenceIntervalLevel();
                return confidenceIntervalLevelList;
            }
          
        }

        /// <summary>
        /// Adds one column per SPSS variable, in file order, named by the variable name.
        /// </summary>
        public static void AddDataColumns(SpssLib.DataReader.SpssReader SPSSFile, ref DataTable DTData)
        {
            foreach (SpssLib.SpssDataset.Variable col in SPSSFile.Variables)
            {
                DTData.Columns.Add(col.Name);
            }
        }


        /// <summary>
        /// Renames a column only when oldName exists and newName is not already taken; any
        /// exception from the rename also yields false. Only the table changes here;
        /// UpdateNameOfVariableSView renames the variable entry.
        /// </summary>
        public static bool updateDataViewColName(string oldName, string newName)
        {
            try
            {
                DataColumnCollection dataColumnCollection = DTDataView.Columns;
                if (dataColumnCollection.Contains(oldName) && !dataColumnCollection.Contains(newName))
                {
                    DTDataView.Columns[oldName].ColumnName = newName;
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds columns from the current variable list, so the table's column order follows the
        /// list.
        /// </summary>
        public static void AddDataColumns(DataTable DTData)
        {


            foreach (VariableView col in oVariableView)
            {
                DTData.Columns.Add(col.Name);
            }
        }

        /// <summary>
        /// True once at least one variable is defined.
        /// </summary>
        public static bool CheckData()
        {
            if (oVariableView.Count > 0 )
            {
                return true;
            }
            return false;
        }

        public static void ResetData()
        {
            // Replaces the table with an empty one without touching the variable list.
            DTDataView = new DataTable();

        }
        /// <summary>
        /// Leaves the list null rather than empty; GetVariableSView rebuilds it, but methods that
        /// iterate it directly need it set again first.
        /// </summary>
        public static void ResetVariables()
        {
            oVariableView = null;

        }
        /// <summary>
        /// Rebuilds the variable list from SPSS metadata, replacing the previous list. Value holds
        /// the labels as text, e.g. labels 1 Male and 2 Female give {1,Male}{2,Female}, while
        /// Values keeps the same pairs for lookup; Missing is set to None for every variable.
        /// </summary>
        public static void SetVariabeSView(ICollection<SpssLib.SpssDataset.Variable> variables)
        {
            oVariableView = new ObservableCollection<VariableView>();
            VariableView vv;
            Dictionary<double, string> valuesDictionary;
            string valueStr;
            foreach (SpssLib.SpssDataset.Variable col in variables)
            {
                vv = new VariableView();
                vv.Name = col.Name;
                vv.Type = Convert.ToString(col.Type);
                vv.Width = col.Width;
                vv.Label = col.Label;
                vv.Decimals = Convert.ToInt32(col.PrintFormat.DecimalPlaces);
                valuesDictionary = new Dictionary<double, string>();
                valueStr = "";
                foreach (KeyValuePair<double, string> dictionaryRowObj in col.ValueLabels)
                {
                    valueStr += "{" + dictionaryRowObj.Key + "," + dictionaryRowObj.Value + "}";
                    valuesDictionary.Add(dictionaryRowObj.Key, dictionaryRowObj.Value);
                }
                vv.Value = valueStr;
                vv.Values = valuesDictionary;
                vv.Missing = "None";
                vv.Align = Convert.ToString(col.Alignment);
                vv.Measure = Convert.ToString(col.MeasurementType);
                oVariableView.Add(vv);
            }
        }


        /// <summary>
        /// Rebuilds the variable list from bare header names, with no type, label or value labels
        /// and a width and decimals of 2.
        /// </summary>
        internal static void SetVariabeSView(List<string> headers)
        {
            oVariableView = new ObservableCollection<VariableView>();
            VariableView v;
            foreach (string header in headers)
            {
                v = new VariableView();
                v.Name = header;
                v.Type = null;
                v.Width = 2;
                v.Label = null;
                v.Decimals = 2;
                v.Values = null;
                v.Missing = "None";
                v.Align = null;
                v.Measure = null;
                oVariableView.Add(v);
            }

        }
        /// <summary>
        /// Never returns an empty list: when the list is null or empty it is replaced with a single
        /// variable named A with 2 decimals.
        /// </summary>
        public static ObservableCollection<VariableView> GetVariableSView()
        {
            if (oVariableView == null || oVariableView.Count == 0)
            {
                oVariableView = new ObservableCollection<VariableView>();
                VariableView v = new VariableView();
                v.Name = "A";
                v.Decimals = 2;
                oVariableView.Add(v);

            }

            return oVariableView;
        }

        /// <summary>
        /// Acts only when colName is Name, and renames every entry whose name matches oldValue
        /// exactly, without trimming; the data table is not touched.
        /// </summary>
        public static void UpdateNameOfVariableSView(string oldValue, string newValue, string colName)
        {
            if (colName == "Name")
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name == oldValue)
                    {
                        item.Name = newValue;
                    }
                }
            }
        }
        /// <summary>
        /// Sets one property, chosen by the trimmed colName, on every entry whose trimmed name
        /// equals VarName; VarName itself is not trimmed, and an unrecognised colName changes
        /// nothing.
        /// </summary>
        public static void UpdateVariableSView(string newValue, string colName, string VarName)
        {

            if (colName.Trim().Equals("Type"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        item.Type = newValue;
                    }
                }
            }
            if (colName.Trim().Equals("Lable"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        item.Label = newValue;
                    }
                }
            }
            if (colName.Trim().Equals("Width"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        // A non-numeric width is swallowed and the old width stays.
                        try
                        {
                            item.Width = Convert.ToInt32(newValue);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if (colName.Trim().Equals("Decimals"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        // Unlike Width, a non-numeric value here passes the conversion exception
                        // on to the caller.
                        try
                        {
                            item.Decimals = Convert.ToInt32(newValue);
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                    }
                }
            }
            if (colName.Trim().Equals("Missing"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        item.Missing = newValue;
                    }
                }
            }
            if (colName.Trim().Equals("Columns"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        item.Columns = newValue;
                    }
                }
            }
            if (colName.Trim().Equals("Align"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        item.Align = newValue;
                    }
                }
            }
            if (colName.Trim().Equals("Measure"))
            {
                foreach (VariableView item in oVariableView)
                {
                    if (item.Name.Trim().Equals(VarName))
                    {
                        item.Measure = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first entry with exactly this name, or null.
        /// </summary>
        public static VariableView GetVariableViewByName(string name)
        {
            foreach (VariableView item in oVariableView)
            {
                if (item.Name == name)
                    return item;
            }
            return null;

        }

        /// <summary>
        /// Appends a default variable and returns the whole list, or null if adding it failed.
        /// </summary>
        public static ObservableCollection<VariableView> GetVariableViewNewRow()
        {
            try
            {
                AddVariableViewNewRow();

                return oVariableView;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Names the new variable by its 1-based position: with 3 existing entries it becomes D,
        /// with 27 it becomes AB.
        /// </summary>
        public static void AddVariableViewNewRow()
        {
            VariableView v = new VariableView();
            
            v.Name = GenDefaultCaption(oVariableView.Count + 1);
            v.Decimals = 2;
            oVariableView.Add(v);
        }


        /// <summary>
        /// Stores the given table itself as the shared table, so later edits through this class
        /// change the caller's table.
        /// </summary>
        public static void SetDataView(DataTable DT)
        {
           DTDataView = DT;
        }
       
        /// <summary>
        /// Applies one spreadsheet cell edit to the table. Clearing a cell in the last row or last
        /// column takes the trimming branch; any other edit takes the growing branch, which first
        /// extends the table to cover the cell.
        /// </summary>
        public static void UpdateDataView(int colIndex, int rowIndex, DevExpress.Spreadsheet.CellValue cellValue, DevExpress.Spreadsheet.Range range)
        {
            if (DTDataView != null)
            {

                // Example: with 5 rows, clearing a cell in row 4 while range reports 3 rows writes
                // the cell, then removes rows 4 and 3, leaving rows 0 to 2.
                if ((rowIndex == DTDataView.Rows.Count - 1 || colIndex == DTDataView.Columns.Count - 1) && cellValue.ToString() == "")
                {
                    // The bounds check is needed because this branch does not grow the table
                    // before writing.
                    if (rowIndex < DTDataView.Rows.Count && colIndex < DTDataView.Columns.Count)
                    {
                        DTDataView.Rows[rowIndex][colIndex] = cellValue;
                    }
                    // remove unused rows
                    if (range.RowCount < DTDataView.Rows.Count)
                    {
                        // Removes from the end so the indexes still to be visited stay valid.
                        for (int j = DTDataView.Rows.Count - 1; j >= range.RowCount; j--)
                        {
                            DTDataView.Rows.RemoveAt(j);

                        }
                    }
                    // remove unused cols
                    if (range.ColumnCount < DTDataView.Columns.Count)
                    {
                        for (int j = DTDataView.Columns.Count - 1; j >= range.ColumnCount; j--)
                        {
                            DTDataView.Columns.RemoveAt(j);
                            // Removes the variable at the same position so the list stays aligned
                            // with the columns.
                            if (j < oVariableView.Count)
                            {
                                oVariableView.RemoveAt(j);
                            }
                        }
                    }

                }
                else
                {
                    string val = cellValue.ToString();

                    // Add empty cols
                    if (DTDataView.Columns.Count - 1 < colIndex)
                    {
                        // Adds every missing column up to colIndex, e.g. 2 columns and colIndex 4
                        // add columns 2, 3 and 4.
                        for (int j = DTDataView.Columns.Count; j <= colIndex; j++)
                        {
                            // a new column takes the name of the variable at its position
                            if (j >= oVariableView.Count)
                            {
                                // Creates a default variable for positions the list does not yet
                                // cover, so oVariableView[j] exists on the next line.
                                AddVariableViewNewRow();
                            }
                            DTDataView.Columns.Add(oVariableView[j].Name);
                        }
                    }

                    // Add Empty rows
                    if (DTDataView.Rows.Count - 1 < rowIndex)
                    {
                        // Pads with blank rows so rowIndex becomes a valid row.
                        for (int j = DTDataView.Rows.Count; j <= rowIndex; j++)
                        {
                            DataRow d = DTDataView.NewRow();
                            DTDataView.Rows.Add(d);
                        }
                    }

                    // Update values
                    DTDataView.Rows[rowIndex][colIndex] = cellValue;


                }
            }

        }

        public static DataTable GetDataView()
        {

            return DTDataView;
        }
        /// <summary>
        /// Returns the column's values as strings in row order; blank cells hold DBNull, whose text
        /// is empty, and an unknown column name makes the row indexer throw.
        /// </summary>
        public static List<string> GetDataColByName(string Name)
        {
            List<string> lst = new List<string>();
            if (DTDataView.Rows.Count > 0)
            {
                for (int i = 0; i < DTDataView.Rows.Count; i++)
                {
                    lst.Add(DTDataView.Rows[i][Name].ToString());
                }
            }
            return lst;
        }

        private static DataColumn GetDataviewByName()
        {


            return null;
        }
        /// <summary>
        /// Turns a 1-based number into a spreadsheet-style caption: 1 is A, 26 is Z, and 28 gives x
        /// = 2, y = 1, so A followed by B, AB. Numbers below 1 index outside the array.
        /// </summary>
        public static string GenDefaultCaption(int a)
        {

            if (a <= Alphabets.Length)
            {
                return Alphabets[a - 1].ToString();
            }
            int x = a % Alphabets.Length;
            int y = a / Alphabets.Length;
            // A remainder of 0 means the last letter: 52 gives x = 26 and y = 1, so AZ; without
            // the adjustment Alphabets[-1] would be read.
            if (x == 0)
            {
                x = Alphabets.Length;
                y--;
            }


            return GenDefaultCaption(y) + Alphabets[x - 1];
        }

        /// <summary>
        /// Adds a column and writes result values into the rows in order; rows beyond the end of
        /// result stay empty and surplus values are dropped.
        /// </summary>
        internal static void addNewColumnToDataview(string varName, List<decimal> result)
        {

            DTDataView.Columns.Add(varName);
            // i is 1-based and advances only when a value is written.
            int i = 1;
            foreach (DataRow row in DTDataView.Rows)
            {
                if (i <= result.Count)
                {
                    row[varName] = result[i - 1];
                    i++;
                }


            }
        }

        /// <summary>
        /// Replaces the shared list with the caller's collection itself.
        /// </summary>
        internal static void UpdateVariableSView(ObservableCollection<VariableView> oVar)
        {
            oVariableView = oVar;
        }
    }
}
