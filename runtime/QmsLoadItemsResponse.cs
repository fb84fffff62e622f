/*
 * Converts an item load SOAP response into the QMS response through a table of field names.
 * QmsBridge reaches it for a SOAP method element Load_ItemsResponse: underscores are dropped,
 * giving QmsLoadItemsResponse. QmsLoadResponse loads the QMS template first.
 */
using System.Collections.Generic;
namespace dortezo.runtime { 
    using System.Xml;

    /// <summary>
    /// QmsLoadItemsResponse implements the QmsLoadResponse.
    /// LoadItemsResponse has the following paramaters:
    /// Item, RelatedItem, Container, Description, Material, Size, Standard, ItemType,
    /// ItemGroup, STOItem, ContainerItem, InventoryUnit, WeightUnit, Warehouse, Weight.
    /// </summary>
    internal class QmsLoadItemsResponse : QmsLoadResponse {

        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode) {
            // When the SOAP body is empty nothing is written, and the QMS response keeps only the
            // template.
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null) {
                // Keys are the SOAP element names and values the QMS names, fifteen pairs in all;
                // a repeated key would make Add throw.
                Dictionary<string, string> replaceDictionary = new Dictionary<string, string>();
                
                replaceDictionary.Add("item", "Item");
                replaceDictionary.Add("reli", "RelatedItem");
                replaceDictionary.Add("cntr", "Container");
                replaceDictionary.Add("dsca", "Description");
                replaceDictionary.Add("dscb", "Material");
                replaceDictionary.Add("dscc", "Size");
                replaceDictionary.Add("dscd", "Standard");
                replaceDictionary.Add("kitm", "ItemType");
                replaceDictionary.Add("citg", "ItemGroup");
                replaceDictionary.Add("cpha", "STOItem");
                replaceDictionary.Add("cont", "ContainerItem");
                replaceDictionary.Add("cuni", "InventoryUnit");
                replaceDictionary.Add("cuqp", "WeightUnit");
                replaceDictionary.Add("cwar", "Warehouse");
                replaceDictionary.Add("wght", "Weight");

                XmlUtilities.ConvertSoapResponseToQmsResponse(
                    soapResponseBodyNode, qmsResponseNode, replaceDictionary,
                    "SelectItemResponse", "tcibd001", null, null, null, null);
            }
        }
    }
}
