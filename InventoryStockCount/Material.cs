/*
 * Reads and saves stock-count settings in MySQL: which materials are counted for an inventory and
 * count type, which material groups are flagged for an inventory, and the count-type, group and
 * department lists used to filter them. Material is both the row object and the service, so the
 * list methods return Material instances with only some properties filled. MaterialList and
 * saveCountConfig filter by the instance's StockCountTypeId, which must be set first, for example
 * through the two-argument constructor. Each save deletes and reinserts its rows in one
 * transaction, rolling back and returning false on a MySqlException, and every method needs an
 * already open connection.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace InventoryStockCount
{
    public class Material
    {
        public int MaterialId { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public int MaterialGroupId { get; set; }
        public string MaterialGroupName { get; set; }
        public int MaterialDeptId { get; set; }
        public string MaterialDeptName { get; set; }
        /// <summary>
        /// Filled by MaterialList with the number of stockcountmaterial rows for this material,
        /// inventory and count type, so a value above zero means the material is selected.
        /// </summary>
        public int MaterialConfig { get; set; }
        public int StockCountTypeId { get; set; }
        public string StockCountName { get; set; }

        public Material()
        {
        }

        /// <summary>
        /// Only the count type is stored; the connection argument is not read.
        /// </summary>
        public Material(int countingType, MySqlConnection conn)
        {
            StockCountTypeId = countingType;
        }

        /// <summary>
        /// A groupId or deptId of 0 turns that filter off, so groupId 3 with deptId 0 returns every
        /// material in any department of group 3. The group test uses the department's group, and
        /// the inner joins drop materials whose department or group row is missing.
        /// </summary>
        public List<Material> MaterialList(CDBUtil dbUtil, MySqlConnection conn, int inventoryId, int groupId, int deptId)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT m.MaterialID, m.MaterialCode, m.MaterialName, g.MaterialGroupName, d.MaterialDeptName, " +
                "(SELECT COUNT(*) FROM stockcountmaterial s WHERE s.MaterialID = m.MaterialID AND s.InventoryID = @inv AND s.StockCountTypeID = @type) " +
                "FROM materials m JOIN materialdept d ON d.MaterialDeptID = m.MaterialDeptID JOIN materialgroup g ON g.MaterialGroupID = d.MaterialGroupID " +
                "WHERE (@group = 0 OR d.MaterialGroupID = @group) AND (@dept = 0 OR d.MaterialDeptID = @dept) ORDER BY m.MaterialCode", conn);
            cmd.Parameters.AddWithValue("@inv", inventoryId);
            cmd.Parameters.AddWithValue("@type", StockCountTypeId);
            cmd.Parameters.AddWithValue("@group", groupId);
            cmd.Parameters.AddWithValue("@dept", deptId);

            List<Material> materialList = new List<Material>();
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Material material = new Material();
                    material.MaterialId = reader.GetInt32(0);
                    material.MaterialCode = reader.GetString(1);
                    material.MaterialName = reader.GetString(2);
                    material.MaterialGroupName = reader.GetString(3);
                    material.MaterialDeptName = reader.GetString(4);
                    // COUNT(*) comes back from MySQL as a 64-bit value, so it is converted here
                    // rather than read with GetInt32.
                    material.MaterialConfig = Convert.ToInt32(reader.GetValue(5));
                    materialList.Add(material);
                }
            }
            return materialList;
        }

        /// <summary>
        /// Replaces the selected materials for the inventory and the instance's count type, but
        /// only inside the groupId/deptId scope, with the same 0-means-all rule as MaterialList.
        /// Rows outside that scope are kept, so pass the same filters the list was loaded with. The
        /// list should hold only the materials to select, and an empty list just clears the scope.
        /// </summary>
        public bool saveCountConfig(CDBUtil dbUtil, MySqlConnection conn, int shopId, int inventoryId, List<Material> materialList, int groupId, int deptId)
        {
            MySqlTransaction trans = conn.BeginTransaction();
            try
            {
                MySqlCommand cmd = new MySqlCommand("DELETE s FROM stockcountmaterial s JOIN materials m ON m.MaterialID = s.MaterialID JOIN materialdept d ON d.MaterialDeptID = m.MaterialDeptID " +
                    "WHERE s.InventoryID = @inv AND s.StockCountTypeID = @type AND (@group = 0 OR d.MaterialGroupID = @group) AND (@dept = 0 OR d.MaterialDeptID = @dept)", conn, trans);
                cmd.Parameters.AddWithValue("@inv", inventoryId);
                cmd.Parameters.AddWithValue("@type", StockCountTypeId);
                cmd.Parameters.AddWithValue("@group", groupId);
                cmd.Parameters.AddWithValue("@dept", deptId);
                // Added now so the same command, whose parameters survive the CommandText change
                // below, can run the inserts; the DELETE ignores it.
                cmd.Parameters.AddWithValue("@material", 0);
                cmd.ExecuteNonQuery();

                cmd.CommandText = "INSERT INTO stockcountmaterial (InventoryID, StockCountTypeID, MaterialID) VALUES (@inv, @type, @material)";
                for (int i = 0; i < materialList.Count; i++)
                {
                    // @inv and @type stay bound from the delete; only the material ID changes per
                    // row.
                    cmd.Parameters["@material"].Value = materialList[i].MaterialId;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return true;
            }
            catch (MySqlException)
            {
                trans.Rollback();
                return false;
            }
        }

        /// <summary>
        /// Replaces every group flag for the inventory, with no scope filter, taking
        /// MaterialGroupId from each item; an empty list clears them all.
        /// </summary>
        public bool saveMaterialGroupCountConfig(CDBUtil dbUtil, MySqlConnection conn, int shopId, int inventoryId, List<Material> materialGroupList)
        {
            MySqlTransaction trans = conn.BeginTransaction();
            try
            {
                MySqlCommand cmd = new MySqlCommand("DELETE FROM stockcountmaterialgroup WHERE InventoryID = @inv", conn, trans);
                cmd.Parameters.AddWithValue("@inv", inventoryId);
                // Bound early for the insert loop, like @material in saveCountConfig.
                cmd.Parameters.AddWithValue("@group", 0);
                cmd.ExecuteNonQuery();

                cmd.CommandText = "INSERT INTO stockcountmaterialgroup (InventoryID, MaterialGroupID) VALUES (@inv, @group)";
                for (int i = 0; i < materialGroupList.Count; i++)
                {
                    cmd.Parameters["@group"].Value = materialGroupList[i].MaterialGroupId;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return true;
            }
            catch (MySqlException)
            {
                trans.Rollback();
                return false;
            }
        }

        /// <summary>
        /// True when the inventory has a stockcountmaterialgroup row for the group, that is, when
        /// saveMaterialGroupCountConfig saved that group.
        /// </summary>
        public bool FindMaterialThatShowOrHideAmount(CDBUtil dbUtil, MySqlConnection conn, int inventoryId, int groupId)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT COUNT(*) FROM stockcountmaterialgroup WHERE InventoryID = @inv AND MaterialGroupID = @group", conn);
            cmd.Parameters.AddWithValue("@inv", inventoryId);
            cmd.Parameters.AddWithValue("@group", groupId);
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// Each count type in language langId becomes a Material with only StockCountTypeId and
        /// StockCountName set.
        /// </summary>
        public List<Material> ListStockCountMaterialSetting(CDBUtil dbUtil, MySqlConnection conn, int langId)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT StockCountTypeID, StockCountName FROM stockcounttype WHERE LangID = @lang ORDER BY StockCountTypeID", conn);
            cmd.Parameters.AddWithValue("@lang", langId);

            List<Material> stockTypeList = new List<Material>();
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Material material = new Material();
                    material.StockCountTypeId = reader.GetInt32(0);
                    material.StockCountName = reader.GetString(1);
                    stockTypeList.Add(material);
                }
            }
            return stockTypeList;
        }

        /// <summary>
        /// Only MaterialGroupId and MaterialGroupName are filled, ordered by group code.
        /// </summary>
        public List<Material> listMaterialGroup(CDBUtil dbUtil, MySqlConnection conn)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT MaterialGroupID, MaterialGroupName FROM materialgroup ORDER BY MaterialGroupCode", conn);

            List<Material> materialGroupList = new List<Material>();
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Material material = new Material();
                    material.MaterialGroupId = reader.GetInt32(0);
                    material.MaterialGroupName = reader.GetString(1);
                    materialGroupList.Add(material);
                }
            }
            return materialGroupList;
        }

        /// <summary>
        /// Unlike MaterialList, there is no 0 wildcard here: groupId 0 matches only departments
        /// whose group is 0.
        /// </summary>
        public List<Material> listMaterialDept(CDBUtil dbUtil, MySqlConnection conn, int groupId)
        {
            MySqlCommand cmd = new MySqlCommand("SELECT MaterialDeptID, MaterialDeptName FROM materialdept WHERE MaterialGroupID = @group ORDER BY MaterialDeptID", conn);
            cmd.Parameters.AddWithValue("@group", groupId);

            List<Material> materialDeptList = new List<Material>();
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Material material = new Material();
                    material.MaterialDeptId = reader.GetInt32(0);
                    material.MaterialDeptName = reader.GetString(1);
                    materialDeptList.Add(material);
                }
            }
            return materialDeptList;
        }
    }
}
