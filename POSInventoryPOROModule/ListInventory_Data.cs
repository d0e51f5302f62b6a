/*
 * One row from ListInventoryName: a product level's ID and name.
 */
namespace POSInventoryPOROModule
{
    public class ListInventory_Data
    {
        public int InventoryID;
        public string InventoryName;
    }
}
