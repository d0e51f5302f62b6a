/*
 * Loads one productlevel row into this object, matching ProductLevelID against the shopId
 * argument. If no row matches, the properties keep their earlier values, which are null and 0 on a
 * new object. The connection must already be open.
 */
using MySql.Data.MySqlClient;

namespace InventoryStockCount
{
    public class ProductLevel
    {
        public int ProductLevelId { get; set; }
        public string ProductLevelName { get; set; }

        public void GetProductLevel(MySqlConnection conn, int shopId)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT ProductLevelID, ProductLevelName FROM productlevel WHERE ProductLevelID = @shop", conn);
            cmd.Parameters.AddWithValue("@shop", shopId);
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    ProductLevelId = reader.GetInt32(0);
                    ProductLevelName = reader.GetString(1);
                }
            }
        }
    }
}
