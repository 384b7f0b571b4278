/*
 * Opens a MySQL connection from the "pos" connection string in the application configuration and
 * returns it already open. The caller is responsible for closing it.
 */
using System.Configuration;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public const string CONNECTION_NAME = "pos";

        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(
                ConfigurationManager.ConnectionStrings[CONNECTION_NAME].ConnectionString);
            conn.Open();
            return conn;
        }
    }
}
