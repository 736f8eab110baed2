/*
 * Parses an XML string and indexes every element with a given tag name by the value of a chosen
 * attribute.
 */
using System.Collections.Generic;
using System.Xml;

namespace GalriLor
{
    /// <summary>
    /// xml工具
    /// </summary>
    public class XmlTool : Singleton<XmlTool>
    {
        /// <summary>
        /// 获取Xml节点列表（key关键字:值节点）
        /// </summary>
        public Dictionary<string, XmlElement> GetXmlElement(string xmlStr, string nodeName, string keyAttr)
        {
            Dictionary<string, XmlElement> dict = new Dictionary<string, XmlElement>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            doc.XmlResolver = null;
            // Malformed XML makes LoadXml throw XmlException.
            doc.LoadXml(xmlStr);
            XmlNodeList nodeList = doc.GetElementsByTagName(nodeName);
            foreach(XmlNode node in nodeList)
            {
                XmlElement e = (XmlElement)node;
                string key = e.GetAttribute(keyAttr);
                // On duplicate keys the first element in document order is kept.
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, e);
                }
            }
            return dict;
        }
    }
}
