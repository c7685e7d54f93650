using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace FarStat.Business
{
    public class Convertor
    {
        private String GetConnection(String directory)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + directory + ";Extended Properties=dBASE IV;";
        }

        public void SaveDataTableAsDbfFile(String directory, String fileName, DataTable dataTable)
        {
            ArrayList fieldList = new ArrayList();

            if (File.Exists(directory + "\\" + fileName + ".dbf"))
            {
                File.Delete(directory + "\\" + fileName + ".dbf");
            }

            String createTableSQL = "create table " + fileName + " (";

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
            

            OleDbConnection con = new OleDbConnection(GetConnection(directory));
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = con;
            try
            {
                //create command text
                con.Open();
                cmd.CommandText = createTableSQL;
                cmd.ExecuteNonQuery();

                foreach (DataRow row in dataTable.Rows)
                {
                    String insertSQL = "insert into " + fileName + " values(";
                    for (int i = 0; i < fieldList.Count; i++)
                    {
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
        }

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
            return dataTable;
        }

        public String ReplaceEscape(string str)
        {
            str = str.Replace("'", "''");
            return str;
        }

        #region xlsx file

        public bool ConvertToXlsx(String directory, String fileName, DataTable dataTable)
        {

            ArrayList fieldList = new ArrayList();
            if (File.Exists(directory + "\\" + fileName + ".xlsx"))
            {
                File.Delete(directory + "\\" + fileName + ".xlsx");
            }

            String connectionStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + directory + "\\" + fileName + ".xlsx" +
                                   ";Provider=Microsoft.ACE.OLEDB.12.0;Extended Properties='Excel 12.0 XML;ReadOnly=False;HDR=Yes;'";
            OleDbConnection conn = new OleDbConnection(connectionStr);
            OleDbCommand cmd = new OleDbCommand();
            try
            {
                cmd.Connection = conn;

                conn.Open();
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                conn.Close();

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

        #endregion
    }
}
