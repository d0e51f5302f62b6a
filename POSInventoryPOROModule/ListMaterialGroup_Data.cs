/*
 * One materialgroup row as filled by Material_ListMaterialGroup, in code order.
 */
namespace POSInventoryPOROModule
{
    public class ListMaterialGroup_Data
    {
        public int MaterialGroupID;
        public string MaterialGroupCode;
        public string MaterialGroupName;
    }
}
