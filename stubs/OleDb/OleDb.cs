/*
 * Stand-in for System.Data.OleDb with the Microsoft Jet 4.0 dBASE IV and ACE 12.0 Excel providers,
 * which work on Windows only. Used where FarStat is built elsewhere; on Windows the real package is
 * referenced. It runs the statements Convertor sends: CREATE TABLE name ([column] type, ...),
 * INSERT INTO name VALUES('...', ...) and SELECT * FROM name. dBASE tables are .dbf files in the
 * Data Source folder (shared/formats.md); Excel tables are sheets of the .xlsx named by Data
 * Source, column names in the first row, read and written through the MiniExcel package.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    /// <summary>
    /// Picks a dBASE folder or an Excel workbook store from Extended Properties; commands match
    /// their text against three statement patterns and call that store, and the adapter copies a
    /// SELECT result into the caller's table.
    /// </summary>
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbConnection : IDisposable
    {
        private readonly ITableStore store;

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string source = Convert.ToString(builder["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
            string properties = builder.TryGetValue("Extended Properties", out object value) ? Convert.ToString(value) : "";
            if (properties.IndexOf("dBASE", StringComparison.OrdinalIgnoreCase) >= 0) store = new DbaseFolder(source);
            else if (properties.IndexOf("Excel", StringComparison.OrdinalIgnoreCase) >= 0) store = new ExcelWorkbook(source);
            else throw new NotSupportedException("Only the dBASE IV and Excel providers stand in here.");
        }

        internal ITableStore Store { get { if (!IsOpen) throw new InvalidOperationException("The connection is closed."); return store; } }

        private bool IsOpen { get; set; }

        public void Open() { store.Open(); IsOpen = true; }

        public void Close()
        {
            if (IsOpen) store.Close();
            IsOpen = false;
        }

        public void Dispose() { Close(); }

        /// <summary>A TABLE_NAME row per table.</summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // This stub ignores schema and restrictions and gives only a TABLE_NAME column, while
            // the real provider filters by them and adds columns such as TABLE_TYPE.
            var table = new DataTable();
            table.Columns.Add("TABLE_NAME");
            foreach (string name in Store.TableNames()) table.Rows.Add(name);
            return table;
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        private static readonly Regex Create = new Regex(@"^\s*create\s+table\s+\[?([^\[\]\(]+?)\]?\s*\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Insert = new Regex(@"^\s*insert\s+into\s+\[?([^\[\]\(]+?)\]?\s*values\s*\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Select = new Regex(@"^\s*select\s+\*\s+from\s+\[?([^\[\]]+?)\]?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex ColumnDefinition = new Regex(@"\[([^\]]+)\]\s*([^,]*)");
        private static readonly Regex Literal = new Regex(@"'((?:[^']|'')*)'");

        public OleDbCommand() { }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }

        public string CommandText { get; set; }

        public int ExecuteNonQuery()
        {
            Match match = Create.Match(CommandText);
            if (match.Success)
            {
                var columns = ColumnDefinition.Matches(match.Groups[2].Value).Select(m => (m.Groups[1].Value, m.Groups[2].Value.Trim())).ToList();
                Connection.Store.CreateTable(match.Groups[1].Value.Trim(), columns);
                return 0;
            }
            match = Insert.Match(CommandText);
            if (match.Success)
            {
                var values = Literal.Matches(match.Groups[2].Value).Select(m => m.Groups[1].Value.Replace("''", "'")).ToList();
                Connection.Store.Insert(match.Groups[1].Value.Trim(), values);
                return 1;
            }
            throw new InvalidOperationException("Statement not supported: " + CommandText);
        }

        internal DataTable ExecuteSelect()
        {
            Match match = Select.Match(CommandText);
            if (!match.Success) throw new InvalidOperationException("Statement not supported: " + CommandText);
            return Connection.Store.Select(match.Groups[1].Value.Trim().TrimEnd('$'));
        }

        public void Dispose() { }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand command) { this.command = command; }

        public int Fill(DataTable dataTable)
        {
            // Here the connection must already be open, because Store throws when it is closed,
            // while the real DbDataAdapter.Fill opens a closed connection itself and closes it
            // again.
            DataTable result = command.ExecuteSelect();
            foreach (DataColumn column in result.Columns) dataTable.Columns.Add(column.ColumnName);
            foreach (DataRow row in result.Rows) dataTable.Rows.Add(row.ItemArray);
            return result.Rows.Count;
        }
    }

    /// <summary>The tables of one data source; every value is kept as text.</summary>
    internal interface ITableStore
    {
        void Open();
        void Close();
        IEnumerable<string> TableNames();
        void CreateTable(string name, List<(string Name, string Type)> columns);
        void Insert(string name, List<string> values);
        DataTable Select(string name);
    }
}
