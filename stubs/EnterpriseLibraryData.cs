// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data (not served here): the two members the site
// calls, handing on to MySqlConnector, with MariaDB standing in for SQL Server.
using System;
using System.Data;
using System.Linq;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>
        /// A database from a connection string (every caller passes one, with true)
        /// </summary>
        public static Database CreateDatabase(string strConnectionString, bool bIsConnectionString)
        {
            return new Database(strConnectionString);
        }
    }

    public class Database
    {
        readonly string strConnectionString;

        public Database(string strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Calls a stored procedure with the values as its parameters, in order, and returns its result sets
        /// </summary>
        public DataSet ExecuteDataSet(string strProcedure, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(strConnectionString))
            using (MySqlCommand cmd = new MySqlCommand("CALL " + strProcedure + "(" + string.Join(",", values.Select((v, i) => "@p" + i)) + ")", conn))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                DataSet ds = new DataSet();
                new MySqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }
    }
}
