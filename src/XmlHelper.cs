/*
 * Returns the inner text of the first node an XPath selects from an XML string. It returns an
 * empty string on no match, and also on a parse error after showing a box.
 */
using System;
using System.Windows.Forms;
using System.Xml;

internal class XmlHelper
{
    public static string GetXmlValue(string xml, string xpath)
    {
        try
        {
            string value = "";
            XmlDocument document = new XmlDocument();
            // With a null resolver, loading never fetches external resources such as DTDs.
            document.XmlResolver = null;
            document.LoadXml(xml);
            XmlNode node = document.DocumentElement.SelectSingleNode(xpath);
            if (node != null)
            {
                value = node.InnerText;
            }
            else
            {
                value = "";
            }
            return value;
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Failed to read the XML value.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return "";
        }
    }
}
