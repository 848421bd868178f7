// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data and the SQL Server it talks to, neither of which can be had here:
// it reads the SQL Server connection string and hands the stored procedure call on to MariaDB through MySqlConnector.
using System.Data.SqlClient;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            SqlConnectionStringBuilder sqlServer = new SqlConnectionStringBuilder(connectionString);
            // Only these four settings carry over; the library itself uses the whole connection
            // string.
            MySqlConnectionStringBuilder mariaDb = new MySqlConnectionStringBuilder
            {
                Server = sqlServer.DataSource,
                Database = sqlServer.InitialCatalog,
                UserID = sqlServer.UserID,
                Password = sqlServer.Password
            };
            using (MySqlConnection connection = new MySqlConnection(mariaDb.ConnectionString))
            using (MySqlCommand command = connection.CreateCommand())
            {
                string[] names = new string[parameterValues.Length];
                for (int i = 0; i < parameterValues.Length; i++)
                {
                    // Values bind by position, whereas the library first reads the procedure's own
                    // parameter list.
                    names[i] = "@p" + i;
                    command.Parameters.AddWithValue(names[i], parameterValues[i]);
                }
                command.CommandText = "CALL " + storedProcedureName + "(" + string.Join(", ", names) + ")";
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }
}
