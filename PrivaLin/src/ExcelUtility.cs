/*
 * Reads worksheets from a workbook file through an OLE DB connection that the constructor opens
 * and that stays open for the object's lifetime. GetSheetNames lists the tables the provider
 * reports, and GetDataBySheet loads one of them into a DataTable with a select-all query. Both use
 * this shared connection, so they must be called before Dispose closes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace PrivaLin
{
    public enum ExcelDriverProviderKind
    {
        /// <summary>
        /// The ace OLEDB_12_0.
        /// </summary>
        ACE_OLEDB_12_0
    }
    public class ExcelUtility : IDisposable
    {
        private OleDbConnection MyConnection;

        public static string GetExcelDriverProvider(ExcelDriverProviderKind prividerKind)
        {
            string prividerName = String.Empty;
            switch (prividerKind)
            {
                case ExcelDriverProviderKind.ACE_OLEDB_12_0:
                    prividerName = "Microsoft.ACE.OLEDB.12.0"; break;
                // A value outside the enum leaves the provider name empty, and that empty name
                // goes into the connection string unchanged.
                default:
                    break;
            }
            return prividerName;
        }

        public ExcelUtility(string path, ExcelDriverProviderKind prividerKind = ExcelDriverProviderKind.ACE_OLEDB_12_0)
        {
            string ConnectionString = string.Format("Provider={0};Data Source={1};Extended Properties={2};", GetExcelDriverProvider(prividerKind), path, "Excel 12.0;");
            MyConnection = new OleDbConnection(ConnectionString);
            // Because the connection opens here, a bad path or provider throws from the
            // constructor, and no object is left to dispose.
            MyConnection.Open();
        }

        /// <summary>
        /// 获取工作簿中所有的SheetName
        /// </summary>
        /// <returns></returns>
        public List<string> GetSheetNames()
        {
            DataTable dtTable = MyConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
            List<string> sheets = new List<string>();
            if(dtTable != null)
            {
                foreach(DataRow dr in dtTable.Rows)
                {
                    sheets.Add(dr["TABLE_NAME"].ToString());
                }
            }
            return sheets;
        }

        /// <summary>
        /// 通过工作簿明获取items
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public DataTable GetDataBySheet(string sheetName)
        {
            // Removing ']' keeps the name inside the bracketed identifier, so "Sheet1$]x" becomes
            // [Sheet1$x], and a null name gives "select * from []".
            string selectStatement = string.Format("select * from [{0}]", (sheetName ?? string.Empty).Replace("]", string.Empty));
            using (OleDbCommand xlsCommand = new OleDbCommand(selectStatement, MyConnection))
            using (OleDbDataAdapter xlsDataAdapter = new OleDbDataAdapter(xlsCommand))
            {
                xlsDataAdapter.TableMappings.Add("Table", "ExcelTable");
                DataSet myDataSet1 = new DataSet();
                xlsDataAdapter.Fill(myDataSet1);
                // The DataSet is local, so the returned table outlives the command and adapter
                // that are disposed here.
                return myDataSet1.Tables[0];
            }
        }

        public void Dispose()
        {
            MyConnection.Close();
        }
    }
}
