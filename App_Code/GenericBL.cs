using System.Data;
using Mono.Data.Sqlite;

namespace FT.GenericBL
{
    /// <summary>
    /// What a business-layer call answers: its rows and whether it succeeded.
    /// </summary>
    public class GenericResponse
    {
        public DataSet ResponseDataset { get; set; }
        public bool ResponseStatus { get; set; }
    }

    /// <summary>
    /// Runs a query on the SQLite database named by a connection string.
    /// </summary>
    public static class DataAccess
    {
        /// <param name="parameters">pairs of parameter name and value</param>
        public static DataSet FillDataSet(string strConString, string strSql, params object[] parameters)
        {
            DataSet ds = new DataSet();
            using (SqliteConnection con = new SqliteConnection(strConString))
            using (SqliteCommand cmd = new SqliteCommand(strSql, con))
            {
                for (int i = 0; i < parameters.Length; i += 2)
                {
                    cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
                }
                new SqliteDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }
}
