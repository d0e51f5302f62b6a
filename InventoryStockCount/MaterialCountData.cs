/*
 * Holds an array of Material records; the array starts out null.
 */
namespace InventoryStockCount
{
    public class MaterialCountData
    {
        public Material[] StockCountData;
    }
}
