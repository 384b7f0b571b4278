/*
 * Reads the culture, date format and material-quantity format of one language from the Language
 * table into an existing FormatClass, using the caller's open connection.
 */
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class UtilityFunction
    {
        public void FormatParam(ref FormatClass formatClass, int langId, MySqlConnection conn)
        {
            string sql = " SELECT CultureString, DateFormat, MaterialQtyFormat " +
                " FROM Language WHERE LangID=@langId";
            MySqlCommand command = new MySqlCommand(sql, conn);
            command.Parameters.AddWithValue("@langId", langId);
            MySqlDataReader reader = command.ExecuteReader();
            // Only the first matching row is read. When no row has this langId, the FormatClass
            // keeps whatever values it already held and no error is raised.
            if (reader.Read())
            {
                formatClass.CultureString = reader.GetString("CultureString");
                formatClass.DateFormat = reader.GetString("DateFormat");
                formatClass.MaterialQtyFormat = reader.GetString("MaterialQtyFormat");
            }
            reader.Close();
        }
    }
}
