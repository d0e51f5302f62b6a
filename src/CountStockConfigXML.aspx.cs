/*
 * Serves as a request endpoint for stock-count settings. Page_Load opens a MySQL connection, reads
 * staff, language and filter values from the request into fields, then runs one handler chosen by
 * the "action" parameter. Each handler reads materials, material groups, departments, inventories
 * or counting types through the InventoryStockCount and POSInventoryPOROModule types and writes
 * them out as grid XML or JSON, or deserializes a posted saveParam JSON and saves a count
 * configuration. The handlers share the connection, dbUtil and the parsed fields, so Page_Load's
 * parsing must finish before any handler runs. A missing or unknown action writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using POSMySQL.POSControl;
using POSInventoryPOROModule;
using InventoryStockCount;
using JSONUtil;

/// <summary>
/// Implementing IRequiresSessionState makes session state available to this page while a request
/// runs.
/// </summary>
public class Inventory_DataXML_CountStockConfigXML : System.Web.UI.Page, IRequiresSessionState
{
    protected DefaultProfile Profile
    {
        // The cast throws InvalidCastException if the context profile is not a DefaultProfile.
        get { return (DefaultProfile)Context.Profile; }
    }
    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    /// <summary>
    /// This empty connection is replaced in Page_Load by the one EstablishConnection returns, and
    /// every handler uses that replacement.
    /// </summary>
    private MySqlConnection conn = new MySqlConnection();
    private CDBUtil dbUtil = new CDBUtil();
    private POSInventoryPOROModule.POSInventoryPOROModule posInv;
    private POSInventoryPOROModule.Document_Data docData;
    /// <summary>
    /// The default of 2 never reaches a handler, because Page_Load always overwrites it.
    /// Convert.ToInt32 of a missing parameter returns 0, so a request without langId uses 0.
    /// </summary>
    private int langId = 2;
    private string resultText = "";
    private int staffId;
    private int staffRole;
    /// <summary>
    /// Stays 0 when the DBShopID setting is missing or not numeric, because that parse failure is
    /// swallowed below.
    /// </summary>
    private int defaultInv;
    private string dbShopId = "0";
    private string action;
    private string ctf;
    private string inv;
    private string matGroupId;
    private string matDeptId;
    /// <summary>
    /// Keeps "1" when the request has no countingType or sends the literal "undefined". Handlers
    /// read it with Int32.Parse, so a non-numeric value throws there.
    /// </summary>
    private string countingType = "1";

    protected void Page_Load(object source, EventArgs e)
    {
        try
        {
            conn = dbUtil.EstablishConnection();
            try
            {
                // A missing setting makes Int32.Parse throw ArgumentNullException, and non-digits
                // make it throw FormatException. Both are caught, so the page continues with
                // defaultInv at 0.
                dbShopId = System.Configuration.ConfigurationSettings.AppSettings["DBShopID"];
                defaultInv = Int32.Parse(dbShopId);
            }
            catch (Exception)
            {
            }
            // A missing value converts to 0. A non-numeric value throws FormatException, and the
            // outer catch rethrows it, ending the request.
            staffId = Convert.ToInt32(Request.Params.Get("staffId"));
            staffRole = Convert.ToInt32(Request.Params.Get("staffRole")); 
            langId = Convert.ToInt32(Request.Params.Get("langId")); 
        }
       catch
        { throw; }

        // When action stays null, the switch below falls to default and the response is empty.
        if (Request.Params["action"] != null) { action = Request.Params["action"]; }
        if (Request.Params["cft"] != null) { ctf = Request.Params["ctf"]; }
        // The literal "undefined" becomes "0". An absent parameter leaves the field null, and
        // Convert.ToInt32(null) is also 0, so both cases filter the same way in the handlers.
        if (Request.Params["inv"] != null) { inv = Request.Params["inv"] != "undefined" ? Request.Params["inv"] : "0"; }
        if (Request.Params["matGroupId"] != null) { matGroupId = Request.Params["matGroupId"] != "undefined" ? Request.Params["matGroupId"] : "0"; }
        if (Request.Params["matDeptId"] != null) { matDeptId = Request.Params["matDeptId"] != "undefined" ? Request.Params["matDeptId"] : "0"; }
        if (Request.Params["countingType"] != null){ if (Request.Params["countingType"] != "undefined") { countingType = Request.Params["countingType"]; } }

        // Each action runs exactly one handler, and each handler writes its own response body.
        switch (action)
        {
            /* ---------- View Material Group Config ---------- */
            case "listMaterial":
                ListMaterial();
                break;
            case "save":
                SaveStockCountConfig();
                break;
            case "genConfigGrid":
                GenConfigGrid();
                break;
            case "saveMaterialGroupAmount":
                SaveStockCountAmountConfig();
                break;
            case "loadInv":
                LoadInv();
                break;
            case "loadCountingType":
                LoadCountingType();
                break;
            case "loadMaterialGroup":
                LoadMaterialGroup();
                break;
            case "loadMaterialDept":
                LoadMaterialDept();
                break;
            default:
                break;
        }
    }

    protected void ListMaterial()
    {
        // The counting type chooses how Material queries. Then inv, matGroupId and matDeptId
        // narrow the list, with 0 when a value is absent or "undefined".
        InventoryStockCount.Material material = new InventoryStockCount.Material(Int32.Parse(countingType),conn);
        List<InventoryStockCount.Material> materialList = material.MaterialList(dbUtil, conn, Convert.ToInt32(inv), Convert.ToInt32(matGroupId), Convert.ToInt32(matDeptId));

        if (materialList.Count > 0)
        {
            GenerateXMLDoc(materialList);
        }
        else
        {
            // With no materials the reply is a small JSON object instead of XML, so the client
            // must handle both shapes.
            Response.Write("{\"res\":\"0\"}");
        }
    }

    protected void SaveStockCountConfig()
    {
        string saveParam = Request.Params["saveParam"];
        // The posted JSON must contain a StockCountData array. If it is null, the loop below
        // throws NullReferenceException.
        InventoryStockCount.MaterialCountData matListArray = (InventoryStockCount.MaterialCountData)JavaScriptConvert.DeserializeObject(saveParam, typeof(InventoryStockCount.MaterialCountData));

        List<InventoryStockCount.Material> materialConfigList = new List<InventoryStockCount.Material>();
        // Only MaterialId is copied into each new Material. An empty array gives an empty list,
        // which is still passed to the save.
        for (int i = 0; i < matListArray.StockCountData.Length; i++)
        {
            InventoryStockCount.Material material = new InventoryStockCount.Material();
            material.MaterialId = matListArray.StockCountData[i].MaterialId;
            materialConfigList.Add(material);
        }

        int materialGroupId = Convert.ToInt32(matGroupId);
        int materialDeptId = Convert.ToInt32(matDeptId);
        InventoryStockCount.Material toSaveMaterial = new InventoryStockCount.Material(Int32.Parse(countingType),conn);
        // The boolean result alone picks the status the client sees. This reply sets no content
        // type, unlike SaveStockCountAmountConfig.
        bool save = toSaveMaterial.saveCountConfig(dbUtil, conn, Convert.ToInt32(inv), Convert.ToInt32(inv), materialConfigList, materialGroupId, materialDeptId);

        if (save)
        {
            // The status is "1" for success and "0" for failure, each with a fixed message text.
            Response.Write("{\"status\":\"1\", \"mesg\":\"บันทึกการตั้งค่าเรียบร้อย.\"}");
        }
        else
        {
            Response.Write("{\"status\":\"0\", \"mesg\":\"ไม่สามารถบันทึกการตั้งค่าได้.\"}");
        }
    }

    protected void SaveStockCountAmountConfig()
    {
        // Same flow as SaveStockCountConfig, except that it copies MaterialGroupId and saves
        // through saveMaterialGroupCountConfig. The reply is built first and then written as JSON.
        StringBuilder sb = new StringBuilder();

        string saveParam = Request.Params["saveParam"];
        InventoryStockCount.MaterialCountData matListArray = (InventoryStockCount.MaterialCountData)JavaScriptConvert.DeserializeObject(saveParam, typeof(InventoryStockCount.MaterialCountData));

        List<InventoryStockCount.Material> materialGroupList = new List<InventoryStockCount.Material>();
        for (int i = 0; i < matListArray.StockCountData.Length; i++)
        {
            InventoryStockCount.Material material = new InventoryStockCount.Material();
            material.MaterialGroupId = matListArray.StockCountData[i].MaterialGroupId;
            materialGroupList.Add(material);
        }

        InventoryStockCount.Material toSaveMaterial = new InventoryStockCount.Material(Int32.Parse(countingType),conn);
        bool save = toSaveMaterial.saveMaterialGroupCountConfig(dbUtil, conn, Convert.ToInt32(inv), Convert.ToInt32(inv), materialGroupList);

        if (save)
        {
            sb.Append("{\"status\":\"1\", \"mesg\":\"บันทึกการตั้งค่าเรียบร้อย.\"}");
        }
        else
        {
            sb.Append("{\"status\":\"0\", \"mesg\":\"ไม่สามารถบันทึกการตั้งค่าได้.\"}");
        }

        // Clear drops anything already buffered, so the body holds only the status object.
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(sb.ToString());
    }

    /*---------------------------- Generate XML ----------------------*/
    public void GenerateXMLDoc(List<InventoryStockCount.Material> materialList)
    {
        // Writes the grid XML: a rows root, a page element, empty total and records elements, then
        // one row per material. Each row has an id equal to its 1-based position and seven cells.
        // For example, the second material becomes row id "2" with first cell "2".
        Response.Clear();
        Response.ContentType = "text/xml";

        // The writer streams straight into the response with UTF-8, so the content type must be
        // set before anything is written.
        XmlTextWriter xmlDoc = new XmlTextWriter(Response.OutputStream, Encoding.UTF8);
        xmlDoc.WriteStartDocument();

        xmlDoc.WriteStartElement("rows");

        xmlDoc.WriteElementString("page", "1");
        xmlDoc.WriteElementString("total", "");
        xmlDoc.WriteElementString("records", "");

        if (materialList.Count > 0)
        {
            for (int i = 0; i <= materialList.Count - 1; i++)
            {
                xmlDoc.WriteStartElement("row");
                xmlDoc.WriteAttributeString("id", (i + 1).ToString());

                // The cell order is position, id, code, name, group name, department name, config.
                // The client's columns are matched to this order.
                xmlDoc.WriteElementString("cell", (i + 1).ToString());
                xmlDoc.WriteElementString("cell", materialList[i].MaterialId.ToString());
                xmlDoc.WriteElementString("cell", materialList[i].MaterialCode.ToString());
                // The name goes in CDATA so that characters such as < or & in it need no escaping.
                xmlDoc.WriteStartElement("cell");
                xmlDoc.WriteCData(materialList[i].MaterialName.ToString());
                xmlDoc.WriteEndElement();
                xmlDoc.WriteElementString("cell", materialList[i].MaterialGroupName.ToString());
                xmlDoc.WriteElementString("cell", materialList[i].MaterialDeptName.ToString());
                xmlDoc.WriteElementString("cell", materialList[i].MaterialConfig.ToString());

                xmlDoc.WriteEndElement();
            }
        }

        xmlDoc.WriteEndElement();
        xmlDoc.WriteEndDocument();

        // Flush must come before Response.End. End stops the request with a ThreadAbortException,
        // and unflushed writer content would be lost.
        xmlDoc.Flush();
        Response.End();
    }

    /*---------------------------- Material Group Config ----------------------*/

    protected void GenConfigGrid()
    {
        // Builds the JSON for the material-group grid. It loads every material group, asks for
        // each group whether remaining amounts are shown for the current inv, and combines
        // colNames, colModel and an optional dataset into one object.
        posInv = new POSInventoryPOROModule.POSInventoryPOROModule(dbUtil, conn, staffId, defaultInv, langId);
        docData = new POSInventoryPOROModule.Document_Data();
        List<POSInventoryPOROModule.ListMaterialGroup_Data> materialGroupList = new List<POSInventoryPOROModule.ListMaterialGroup_Data>();

        posInv.Material_ListMaterialGroup(docData, ref materialGroupList, ref resultText);

        StringBuilder sbGrid = new StringBuilder();
        StringBuilder sbGridColModel = new StringBuilder();
        StringBuilder sbGridColNames = new StringBuilder();
        StringBuilder sbGridData = new StringBuilder();

        sbGrid.Append("{");

        //start column
        sbGridColNames.Append("\"colNames\":[\"#\", \"รหัสกลุ่มวัตถุดิบ\", \"ชื่อกลุ่มวัตถุดิบ\", \"การตั้งค่า\", \"materialGroupId\", \"config\"],");
        // There are six entries, one for each colNames item, in the same order. materialgroupid
        // and config are hidden, so each row carries them without displaying them.
        sbGridColModel.Append("\"colModel\":[");
        sbGridColModel.Append("{\"index\":\"id\", \"name\":\"id\", \"jsonmap\":\"id\", \"width\":5, \"align\":\"right\"},");
        sbGridColModel.Append("{\"index\":\"materialgroupcode\", \"name\":\"materialgroupcode\", \"jsonmap\":\"materialgroupcode\", \"width\":90, \"sortable\":false},");
        sbGridColModel.Append("{\"index\":\"materialgroupname\", \"name\":\"materialgroupname\", \"jsonmap\":\"materialgroupname\", \"width\":120, \"sortable\":false},");
        sbGridColModel.Append("{\"index\":\"configtext\", \"name\":\"configtext\", \"jsonmap\":\"configtext\", \"width\":40, \"align\":\"center\", \"sortable\":false},");
        sbGridColModel.Append("{\"index\":\"materialgroupid\", \"name\":\"materialgroupid\", \"jsonmap\":\"materialgroupid\", \"hidden\":true},");
        sbGridColModel.Append("{\"index\":\"config\", \"name\":\"config\", \"jsonmap\":\"config\", \"hidden\":true}");
        sbGridColModel.Append("]");

        //start data
        if (materialGroupList.Count > 0)
        {
            // The dataset is added only when groups exist. With none, the reply has only colNames
            // and colModel. The leading comma joins this part to colModel.
            sbGridData.Append(",\"materialGroupList\":{\"dataset\":[");
            for (int i = 0; i <= materialGroupList.Count - 1; i++)
            {
                InventoryStockCount.Material material = new InventoryStockCount.Material();
                string isConfigText = "ไม่แสดงจำนวนคงเหลือ";
                int isConfig = 0;

                // One query runs per group, so 20 groups means 20 calls. true gives the first
                // label with config 1; false gives the other label with config 0.
                if (material.FindMaterialThatShowOrHideAmount(dbUtil, conn, Convert.ToInt32(inv), materialGroupList[i].MaterialGroupID) == true)
                {
                    isConfigText = "แสดงจำนวนคงเหลือ";
                    isConfig = 1;
                }
                else
                {
                    isConfigText = "ไม่แสดงจำนวนคงเหลือ";
                    isConfig = 0;
                }

                // Codes and names go through JavaScriptStringEncode, so a quote or backslash in
                // them cannot break the JSON. The numeric id and group id are joined in directly.
                // Row i=0 gets "id":"1".
                sbGridData.Append("{\"id\":\"" + (i + 1) + "\", \"materialgroupcode\": \"" + HttpUtility.JavaScriptStringEncode(materialGroupList[i].MaterialGroupCode) + "\",");
                sbGridData.Append("\"materialgroupname\":\"" + HttpUtility.JavaScriptStringEncode(materialGroupList[i].MaterialGroupName) + "\",");
                sbGridData.Append("\"configtext\":\"" + isConfigText + "\",\"materialgroupid\":\"" + materialGroupList[i].MaterialGroupID + "\",");
                sbGridData.Append("\"config\":\"" + isConfig + "\"}");

                // A comma is written only between items, never after the last one, so the array
                // stays valid JSON.
                if (i < materialGroupList.Count - 1) { sbGridData.Append(","); }
            }

            // pager, records and total are fixed values and are not computed from the list.
            sbGridData.Append("],\"pager\":1,\"records\":0,\"total\":0}");
        }

        sbGrid.Append(sbGridColNames.ToString());
        sbGrid.Append(sbGridColModel.ToString());
        sbGrid.Append(sbGridData.ToString());
        sbGrid.Append("}");

        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(sbGrid.ToString());
    }

    /*---------------------------- Load inventory name ----------------------*/
    protected void LoadInv()
    {
        posInv = new POSInventoryPOROModule.POSInventoryPOROModule(dbUtil, conn, staffId, defaultInv, langId);
        List<POSInventoryPOROModule.ListInventory_Data> inventoryList = new List<POSInventoryPOROModule.ListInventory_Data>();

        // Fills inventoryList by reference with the inventories for the staff role. The reply is a
        // JSON array named invList.
        posInv.ListInventoryName(staffRole, 24, ref inventoryList, ref resultText);
       
        JSONUtil.JSONArray arrList = new JSONUtil.JSONArray();
        arrList.JsonArrName = "invList";

        if (inventoryList.Count > 0)
        {
            Dictionary<string, string> dic;
            for (int i = 0; i <= inventoryList.Count - 1; i++)
            {
                // A new dictionary is created for each inventory, so each array item holds exactly
                // one id-to-name pair and repeated ids cannot collide in Add.
                dic = new Dictionary<string, string>();
                dic.Add(inventoryList[i].InventoryID.ToString(), inventoryList[i].InventoryName);
                arrList.DicList.Add(dic);
            }
        }
        else
        {
            // When no inventory comes back, the product level for defaultInv is used as the single
            // entry, so the list is never empty.
            InventoryStockCount.ProductLevel productLevel = new InventoryStockCount.ProductLevel();
            productLevel.GetProductLevel(conn, defaultInv);
            Dictionary<string, string> dic;

            dic = new Dictionary<string, string>();
            dic.Add(productLevel.ProductLevelId.ToString(), productLevel.ProductLevelName);
            arrList.DicList.Add(dic);
        }

        JSONFormat jFormat = new JSONFormat(arrList);
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(jFormat.JsonFormatString());
    }
    /*---------------------------- Load counting type name ----------------------*/
    protected void LoadCountingType()
    {
        InventoryStockCount.Material material = new InventoryStockCount.Material();
        // Loads the counting types for the request language. Each one becomes a one-pair
        // id-to-name item in a JSON array named countingTypeList.
        List<InventoryStockCount.Material> stockTypeList = material.ListStockCountMaterialSetting(dbUtil, conn, langId);
       
        System.Globalization.CultureInfo MyCultureInfo = new System.Globalization.CultureInfo("en-US");
        // This switches the current thread to en-US for the rest of the request, including the
        // countTypeId.ToString() calls below.
        System.Threading.Thread.CurrentThread.CurrentCulture = MyCultureInfo;
        System.Threading.Thread.CurrentThread.CurrentUICulture = MyCultureInfo;
        this.Page.DataBind();

        // The first pass copies the id and name into CountType; the second pass turns each one
        // into its own dictionary.
        List<CountType> list = new List<CountType>();
        for (int i = 0; i <= stockTypeList.Count - 1; i++)
        {
            CountType countTypeListIns = new CountType();
            countTypeListIns.countTypeId = stockTypeList[i].StockCountTypeId;
            countTypeListIns.countTypeName = stockTypeList[i].StockCountName;
            list.Add(countTypeListIns);
        }

        JSONUtil.JSONArray arrList = new JSONUtil.JSONArray();
        arrList.JsonArrName = "countingTypeList";
        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(list[i].countTypeId.ToString(), list[i].countTypeName);
            arrList.DicList.Add(dic);

        }
        JSONFormat jFormat = new JSONFormat(arrList);

        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(jFormat.JsonFormatString());
    }

    protected void LoadMaterialGroup()
    {
        InventoryStockCount.Material material = new InventoryStockCount.Material();
        // JavaScriptSerializer writes every public property of each Material, so fields this query
        // leaves unset still appear with their default values.
        List<InventoryStockCount.Material> materialGroupList = material.listMaterialGroup(dbUtil, conn);

        JavaScriptSerializer serializer = new JavaScriptSerializer();
        String jsonString = serializer.Serialize(materialGroupList);

        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(jsonString);
    }

    protected void LoadMaterialDept()
    {
        InventoryStockCount.Material material = new InventoryStockCount.Material();
        // Departments are filtered by matGroupId. An absent value converts to 0, and "undefined"
        // was already mapped to "0".
        List<InventoryStockCount.Material> materialGroupList = material.listMaterialDept(dbUtil, conn,Convert.ToInt32(matGroupId));

        JavaScriptSerializer serializer = new JavaScriptSerializer();
        String jsonString = serializer.Serialize(materialGroupList);

        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(jsonString);
    }

    /// <summary>
    /// Holds just an id and a name between the Material list and the JSON dictionaries in
    /// LoadCountingType.
    /// </summary>
    private class CountType
    {
        public int countTypeId;
        public string countTypeName;
    }
}
