// Stand-in for the Microsoft.ACE.OLEDB.12.0 provider, which exists only on Windows (Mono's OleDb
// throws NotImplementedException). It holds only the members that ExcelUtility calls and reads the
// workbook that Data Source names with ExcelDataReader; the first row of a sheet names its columns.
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private readonly string path;
        internal IExcelDataReader Reader;

        public OleDbConnection(string connectionString)
        {
            path = (string)new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"];
        }

        public void Open()
        {
            Reader = ExcelReaderFactory.CreateReader(File.OpenRead(path));
        }

        public void Close()
        {
            Reader?.Dispose();
        }

        /// <summary>
        /// Ignores both arguments and returns only a TABLE_NAME column, with one "$"-suffixed row
        /// per sheet, whereas the real provider's schema table also has columns such as TABLE_TYPE.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable table = new DataTable();
            table.Columns.Add("TABLE_NAME");
            Reader.Reset();
            do
            {
                table.Rows.Add(Reader.Name + "$");
            } while (Reader.NextResult());
            return table;
        }
    }

    public class OleDbCommand : Component
    {
        internal readonly string CommandText;
        internal readonly OleDbConnection Connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }
    }

    public class OleDbDataAdapter : DataAdapter
    {
        private readonly string sheet;
        private readonly OleDbConnection connection;

        /// <summary>
        /// Keeps only the sheet name between the brackets, whereas the real adapter runs the
        /// command text as a query.
        /// </summary>
        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            string selectCommandText = selectCommand.CommandText;
            int start = selectCommandText.IndexOf('[') + 1;
            sheet = selectCommandText.Substring(start, selectCommandText.LastIndexOf(']') - start).TrimEnd('$');
            connection = selectCommand.Connection;
        }

        public override int Fill(DataSet dataSet)
        {
            IExcelDataReader reader = connection.Reader;
            reader.Reset();
            while (reader.Name != sheet)
            {
                if (!reader.NextResult())
                {
                    throw new InvalidOperationException("The workbook has no sheet '" + sheet + "'.");
                }
            }
            DataTable table = new DataTable();
            if (reader.Read())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(Convert.ToString(reader.GetValue(i)), typeof(object));
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = reader.GetValue(i);
                    }
                    table.Rows.Add(values);
                }
            }
            return Fill(dataSet, "Table", table.CreateDataReader(), 0, 0);
        }
    }
}
