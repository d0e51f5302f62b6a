/*
 * Has no members; Material_ListMaterialGroup accepts one but reads nothing from it.
 */
namespace POSInventoryPOROModule
{
    public class Document_Data
    {
    }
}
