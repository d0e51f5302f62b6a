/*
 * Uses a caller-supplied open MySQL connection to fill caller-owned lists with material groups and
 * with the inventories a staff role may use. Results are appended through ref lists, which must
 * not be null and are not cleared first, so reusing a list adds duplicate rows. Neither method
 * sets resultText.
 */
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSInventoryPOROModule
{
    public class POSInventoryPOROModule
    {
        private MySqlConnection conn;

        /// <summary>
        /// Only the connection is kept, and it must stay open for as long as the module is used.
        /// </summary>
        public POSInventoryPOROModule(CDBUtil dbUtil, MySqlConnection conn, int staffId, int shopId, int langId)
        {
            this.conn = conn;
        }

        public void Material_ListMaterialGroup(Document_Data docData, ref List<ListMaterialGroup_Data> materialGroupList, ref string resultText)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT MaterialGroupID, MaterialGroupCode, MaterialGroupName FROM materialgroup ORDER BY MaterialGroupCode", conn);
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ListMaterialGroup_Data data = new ListMaterialGroup_Data();
                    data.MaterialGroupID = reader.GetInt32(0);
                    data.MaterialGroupCode = reader.GetString(1);
                    data.MaterialGroupName = reader.GetString(2);
                    materialGroupList.Add(data);
                }
            }
        }

        public void ListInventoryName(int staffRole, int permissionItem, ref List<ListInventory_Data> inventoryList, ref string resultText)
        {
            // Inventories are productlevel rows: staffpermission.InventoryID is matched to
            // ProductLevelID, so the role gets each level where it holds the given permission
            // item.
            MySqlCommand cmd = new MySqlCommand("SELECT p.ProductLevelID, p.ProductLevelName FROM staffpermission s JOIN productlevel p ON p.ProductLevelID = s.InventoryID " +
                "WHERE s.StaffRoleID = @role AND s.PermissionItemID = @item ORDER BY p.ProductLevelID", conn);
            cmd.Parameters.AddWithValue("@role", staffRole);
            cmd.Parameters.AddWithValue("@item", permissionItem);
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ListInventory_Data data = new ListInventory_Data();
                    data.InventoryID = reader.GetInt32(0);
                    data.InventoryName = reader.GetString(1);
                    inventoryList.Add(data);
                }
            }
        }
    }
}
