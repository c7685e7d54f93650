/*
 * Moves tabular data between a DataTable and files: dBASE and Excel files through OLE DB SQL
 * statements, SPSS system files through SpssLib, and sheets read as column lists. The dBASE save
 * and load methods share GetConnection, which points the provider at a folder, and use the file
 * name as the SQL table name. Both SQL writers map column types with the same switch and insert
 * every value as a quoted literal escaped by ReplaceEscape. The SPSS writer pairs each Variable
 * View entry with its data-table column by name, and LoadSheetColumnsIntoDataTable takes a
 * header-first column layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using SpssLib.DataWriter;
using SpssLib.SpssDataset;

namespace FarStat.Business
{
    public class Convertor
    {
        /// <summary>
        /// The dBASE IV provider is given the folder as its Data Source; callers then name the
        /// table with the bare file name, so directory plus fileName together locate fileName.dbf.
        /// </summary>
        private String GetConnection(String directory)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + directory + ";Extended Properties=dBASE IV;";
        }

        /// <summary>
        /// Replaces fileName.dbf with a table whose columns follow dataTable, then runs one insert
        /// per row. Any exception is rethrown as is, and the command and connection are disposed in
        /// the finally block on both paths.
        /// </summary>
        public void SaveDataTableAsDbfFile(String directory, String fileName, DataTable dataTable)
        {
            // Holds column names in the order they appear in the create statement, so each insert
            // lists its values in that same order without naming columns.
            ArrayList fieldList = new ArrayList();

            // The old file is deleted first so the create statement builds the table from scratch.
            if (File.Exists(Path.Combine(directory, fileName + ".dbf")))
            {
                File.Delete(Path.Combine(directory, fileName + ".dbf"));
            }

            String createTableSQL = "create table " + fileName + " (";

            foreach (DataColumn col in dataTable.Columns)
            {
                String columnName = col.ColumnName;
                String columnType = col.DataType.ToString();

                // Types without a case, such as System.Int64 or System.Decimal, keep their full
                // .NET type name as the SQL type text. Booleans become text, so they are stored as
                // "True" or "False".
                switch (columnType)
                {
                    case "System.String":
                        columnType = "varchar(100)";
                        break;
                    case "System.Boolean":
                        columnType = "varchar(10)";
                        break;
                    case "System.Int32":
                        columnType = "int";
                        break;
                    case "System.Double":
                        columnType = "Double";
                        break;
                    case "System.DateTime":
                        columnType = "TimeStamp";
                        break;
                }
                
                // Example: columns Name (string) and Age (int) with fileName "people" build
                // "create table people ([Name] varchar(100),[Age] int," and the trailing comma is
                // then swapped for ")".
                createTableSQL = createTableSQL + "[" + columnName + "] " + columnType + ",";
                fieldList.Add(columnName);
            }
            //remove last ','
            createTableSQL = createTableSQL.Substring(0, createTableSQL.Length - 1) + ")";
            

            OleDbConnection con = new OleDbConnection(GetConnection(directory));
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = con;
            try
            {
                //create command text
                con.Open();
                cmd.CommandText = createTableSQL;
                cmd.ExecuteNonQuery();

                // Every value is sent as quoted text whatever its column type, and a DBNull cell
                // becomes '' because its ToString is empty.
                foreach (DataRow row in dataTable.Rows)
                {
                    String insertSQL = "insert into " + fileName + " values(";
                    for (int i = 0; i < fieldList.Count; i++)
                    {
                        // Example: O'Neil is written as 'O''Neil' after ReplaceEscape.
                        insertSQL = insertSQL + "'" + ReplaceEscape(row[fieldList[i].ToString()].ToString()) + "',";
                    }
                    insertSQL = insertSQL.Substring(0, insertSQL.Length - 1) + ")";

                    cmd.CommandText = insertSQL;
                    cmd.ExecuteNonQuery();
                }
                con.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cmd.Dispose();
                con.Dispose();
            }
        }

        /// <summary>
        /// Reads every row of fileName.dbf into a new DataTable whose columns come from the file.
        /// Exceptions propagate unchanged, and the connection is disposed in the finally block.
        /// </summary>
        public DataTable LoadDbfFileIntoDataTable(String directory, String fileName)
        {
            DataTable dataTable = new DataTable();
            OleDbConnection con = new OleDbConnection(GetConnection(directory));

            try
            {
                con.Open();

                String getSQL = "select * from " + fileName;
                OleDbCommand cmd = new OleDbCommand(getSQL, con);
                OleDbDataAdapter dataAdapter = new OleDbDataAdapter(cmd);
                dataAdapter.Fill(dataTable);

                con.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                con.Dispose();
            }
            return dataTable;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s.
        /// </summary>
        public String ReplaceEscape(string str)
        {
            str = str.Replace("'", "''");
            return str;
        }

        #region sav file

        /// <summary>
        /// Writes the variables of the Variable View and the rows of the data table as an SPSS
        /// system file. A variable is numeric when its type says so, or when it has no type and all
        /// its values are numbers; a numeric value that is empty or "." is written as missing.
        /// </summary>
        internal void SaveDataTableAsSpssFile(String path, DataTable dataTable, IList<VariableView> variableView)
        {
            // Filled in step: columns[i] holds the text of variables[i] for every data-table row,
            // in row order, which the case loop below relies on.
            List<Variable> variables = new List<Variable>();
            List<List<string>> columns = new List<List<string>>();
            foreach (VariableView view in variableView)
            {
                List<string> values = new List<string>();
                // A view with no matching column gets an empty string for each row; with no type
                // set it then counts as numeric and every case is missing.
                bool hasData = dataTable.Columns.Contains(view.Name);
                foreach (DataRow row in dataTable.Rows)
                {
                    values.Add(hasData ? Convert.ToString(row[view.Name]) : "");
                }
                double number;
                bool isNumeric = String.Equals(view.Type, "Numeric", StringComparison.OrdinalIgnoreCase)
                    || (String.IsNullOrEmpty(view.Type) && values.All(v => v == "" || v == "." || Double.TryParse(v, out number)));
                // Align and Measure are parsed case-insensitively; text that names no enum member
                // falls back to Right and Scale for numbers, Left and Nominal for strings.
                Alignment alignment;
                MeasurementType measure;
                // String width is the larger of view.Width and the longest value in UTF-8 bytes,
                // clamped to 1..255: width 4 with "café" (5 bytes) gives 5. Print width is at
                // least Decimals + 2, at most 40, and decimals are capped at 16: width 2 with 3
                // decimals gives field width 5.
                variables.Add(new Variable
                {
                    Name = view.Name,
                    Label = view.Label,
                    Type = isNumeric ? DataType.Numeric : DataType.String,
                    Width = isNumeric ? view.Width : Math.Min(255, Math.Max(1, Math.Max(view.Width, values.Select(v => Encoding.UTF8.GetByteCount(v)).DefaultIfEmpty(0).Max()))),
                    PrintFormat = new OutputFormat { FieldWidth = Math.Min(40, Math.Max(view.Width, view.Decimals + 2)), DecimalPlaces = Math.Min(16, view.Decimals) },
                    ValueLabels = view.Values ?? new Dictionary<double, string>(),
                    Alignment = Enum.TryParse(view.Align, true, out alignment) ? alignment : (isNumeric ? Alignment.Right : Alignment.Left),
                    MeasurementType = Enum.TryParse(view.Measure, true, out measure) ? measure : (isNumeric ? MeasurementType.Scale : MeasurementType.Nominal),
                });
                columns.Add(values);
            }
            // Each case is one object array in variable order: string variables keep their text,
            // numeric ones hold a double, or null when the text does not parse, such as "" or ".".
            List<object[]> cases = new List<object[]>();
            for (int row = 0; row < dataTable.Rows.Count; row++)
            {
                cases.Add(variables.Select((variable, i) => variable.Type == DataType.String ? columns[i][row]
                    : Double.TryParse(columns[i][row], out double value) ? (object)value : null).ToArray());
            }
            // File.Create overwrites any existing file at path; the using block closes the stream
            // once the writer returns.
            using (FileStream stream = File.Create(path))
            {
                SpssWriter.Write(stream, variables, cases);
            }
        }

        #endregion

        #region xlsx file

        /// <summary>
        /// Deletes any existing fileName.xlsx and writes dataTable to a sheet named fileName with a
        /// header row (HDR=Yes). Returns true once all rows are inserted and false on any
        /// exception, which is not passed on; the command and connection are disposed either way.
        /// </summary>
        public bool ConvertToXlsx(String directory, String fileName, DataTable dataTable)
        {

            ArrayList fieldList = new ArrayList();
            if (File.Exists(Path.Combine(directory, fileName + ".xlsx")))
            {
                File.Delete(Path.Combine(directory, fileName + ".xlsx"));
            }

            String connectionStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + directory + "\\" + fileName + ".xlsx" +
                                   ";Provider=Microsoft.ACE.OLEDB.12.0;Extended Properties='Excel 12.0 XML;ReadOnly=False;HDR=Yes;'";
            OleDbConnection conn = new OleDbConnection(connectionStr);
            OleDbCommand cmd = new OleDbCommand();
            try
            {
                cmd.Connection = conn;

                conn.Open();
                // Lists the workbook's tables so the create statement runs only when no table
                // named fileName is already there.
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                conn.Close();

                // The filter compares TABLE_NAME with fileName inside a quoted DataTable.Select
                // expression.
                DataRow[] rows = dt.Select("TABLE_NAME = '" + fileName + "'");
                if (rows == null || rows.Length == 0)
                {
                    String createTableSQL = "CREATE TABLE [" + fileName + "](";
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        String columnName = col.ColumnName;
                        String columnType = col.DataType.ToString();

                        switch (columnType)
                        {
                            case "System.String":
                                columnType = "varchar(100)";
                                break;
                            case "System.Boolean":
                                columnType = "varchar(10)";
                                break;
                            case "System.Int32":
                                columnType = "int";
                                break;
                            case "System.Double":
                                columnType = "Double";
                                break;
                            case "System.DateTime":
                                columnType = "TimeStamp";
                                break;
                        }

                        createTableSQL = createTableSQL + "[" + columnName + "] " + columnType + ",";
                        fieldList.Add(columnName);
                    }
                    //remove last ','
                    createTableSQL = createTableSQL.Substring(0, createTableSQL.Length - 1) + ")";

                    // The connection is opened and closed around each step: schema read, create
                    // and inserts.
                    conn.Open();
                    cmd.CommandText = createTableSQL;
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }

                conn.Open();
                foreach (DataRow row in dataTable.Rows)
                {
                    //insert value to xlsx file
                    String insertSQL = "insert into " + fileName + " values(";
                    // Values go in the order of fieldList, the same column order used in the
                    // create statement.
                    for (int i = 0; i < fieldList.Count; i++)
                    {
                        insertSQL = insertSQL + "'" + ReplaceEscape(row[fieldList[i].ToString()].ToString()) + "',";
                    }
                    insertSQL = insertSQL.Substring(0, insertSQL.Length - 1) + ")";
                    
                    cmd.CommandText = insertSQL;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
                
            }
            finally
            {
                cmd.Dispose();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Turns a sheet read column by column (as MainWindow.GetData gives it) into a data table:
        /// the first row of each column is its name, the rows below are the cases.
        /// </summary>
        public DataTable LoadSheetColumnsIntoDataTable(List<List<String>> columns)
        {
            DataTable dataTable = new DataTable();
            foreach (var column in columns)
            {
                // Column names come from the first cell of each column; Columns.Add throws
                // DuplicateNameException for a repeated name, and all columns are typed as string.
                dataTable.Columns.Add(column[0]);
            }
            // The row count comes from the first column, so every other column needs at least as
            // many entries or the indexer throws. Example: [["Age","30","41"],["Sex","M","F"]]
            // gives columns Age and Sex and two rows. An empty list gives an empty table.
            for (int row = 1; columns.Count > 0 && row < columns[0].Count; row++)
            {
                DataRow dataRow = dataTable.NewRow();
                for (int col = 0; col < columns.Count; col++)
                {
                    dataRow[col] = columns[col][row];
                }
                dataTable.Rows.Add(dataRow);
            }
            return dataTable;
        }

        #endregion
    }
}
