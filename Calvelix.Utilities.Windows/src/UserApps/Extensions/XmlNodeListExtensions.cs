/*
 * Searches only an XmlNode's immediate children and attributes, and each method returns the first
 * match or null. Names are compared exactly and ordinally, so a prefixed name such as uap:Scale
 * must be passed with its prefix.
 */
using System.Xml;

namespace Calvelix.Utilities.Windows.UserApps.Extensions;

public static class XmlNodeListExtensions
{
    public static XmlNode? FindChildByName(this XmlNode xmlNodeList, string nodeName)
    {
        return xmlNodeList.ChildNodes
            .Cast<XmlNode>()
            .FirstOrDefault(n => n.Name == nodeName);
    }

    public static XmlNode? FindChildContainingAttribute(this XmlNode xmlNodeList, string attributeName)
    {
        return xmlNodeList.ChildNodes
            .Cast<XmlNode>()
            .FirstOrDefault(n => n.GetFirstOrDefaultAttribute(attributeName) != null);
    }

    public static XmlAttribute? GetFirstOrDefaultAttribute(this XmlNode xmlNodeList, string attributeName)
    {
        var attributes = xmlNodeList.Attributes;

        // Attributes is null for nodes that are not elements, such as text nodes, so they count as
        // having no attributes.
        if (attributes == null)
        {
            return null;
        }

        return attributes
            .Cast<XmlAttribute>()
            .FirstOrDefault(a => a.Name == attributeName);
    }
}
