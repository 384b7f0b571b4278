/*
 * Loads the material lines of one stock-count document of a given period type. Each public method
 * passes its fixed document type to historyDetail. historyDetail runs one parameterised query on
 * the caller's open connection and maps each row to a Material, in material-code order.
 */
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace InventoryStockCount
{
    public class StockCountHistory
    {
        /// <summary>
        /// These values are compared with Document.DocumentTypeID, so a document is only found
        /// through the method for its own period type.
        /// </summary>
        public const int DAILY_DOCUMENT_TYPE = 1;
        public const int WEEKLY_DOCUMENT_TYPE = 2;
        public const int MONTHLY_DOCUMENT_TYPE = 3;

        public List<Material> stockCountDailyHistoryDetail(CDBUtil dbUtil, MySqlConnection conn,
            int inventoryId, int documentId, bool showPrice)
        {
            return historyDetail(conn, DAILY_DOCUMENT_TYPE, inventoryId, documentId);
        }

        public List<Material> stockCountWeeklyHistoryDetail(CDBUtil dbUtil, MySqlConnection conn,
            int inventoryId, int documentId, bool showPrice)
        {
            return historyDetail(conn, WEEKLY_DOCUMENT_TYPE, inventoryId, documentId);
        }

        public List<Material> stockCountMonthlyHistoryDetail(CDBUtil dbUtil, MySqlConnection conn,
            int inventoryId, int documentId, bool showPrice)
        {
            return historyDetail(conn, MONTHLY_DOCUMENT_TYPE, inventoryId, documentId);
        }

        /// <summary>
        /// ID, shop and type must all match. A document of another type, or an unknown ID, gives an
        /// empty list rather than an error; for example, daily document 1 asked for as weekly
        /// returns no lines.
        /// </summary>
        private List<Material> historyDetail(MySqlConnection conn, int documentTypeId,
            int inventoryId, int documentId)
        {
            List<Material> materialList = new List<Material>();
            // The inner join with Materials leaves out detail lines whose MaterialID has no row in
            // Materials. The join with Document exists to check the document type.
            string sql = " SELECT m.MaterialCode, m.MaterialName, m.UnitName, " +
                " d.ProductAmount, d.ProductDiscountAmount " +
                " FROM DocDetail d INNER JOIN Materials m ON d.MaterialID=m.MaterialID " +
                " INNER JOIN Document a ON d.DocumentID=a.DocumentID AND d.ShopID=a.ShopID " +
                " WHERE d.DocumentID=@documentId AND d.ShopID=@inventoryId " +
                " AND a.DocumentTypeID=@documentTypeId ORDER BY m.MaterialCode";
            MySqlCommand command = new MySqlCommand(sql, conn);
            command.Parameters.AddWithValue("@documentId", documentId);
            command.Parameters.AddWithValue("@inventoryId", inventoryId);
            command.Parameters.AddWithValue("@documentTypeId", documentTypeId);
            // The connection must already be open and have no other open reader, since a
            // MySqlConnection allows only one active reader at a time.
            MySqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Material material = new Material();
                material.MaterialCode = reader.GetString("MaterialCode");
                material.MaterialName = reader.GetString("MaterialName");
                material.MaterialUnitName = reader.GetString("UnitName");
                // ProductAmount becomes the counted amount and ProductDiscountAmount the balance
                // on hand, the two values DiffAmount subtracts. GetString and GetDecimal throw on
                // a NULL column.
                material.MaterialAmount = reader.GetDecimal("ProductAmount");
                material.ProductDiscountAmount = reader.GetDecimal("ProductDiscountAmount");
                materialList.Add(material);
            }
            // Closing the reader frees the connection for the caller's next command.
            reader.Close();
            return materialList;
        }
    }
}
