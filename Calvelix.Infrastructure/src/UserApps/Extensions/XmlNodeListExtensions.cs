/*
 * Small lookups on an XmlNode's direct children and attributes by exact, case-sensitive name, each
 * returning the first match or null. FindChildContainingAttribute relies on
 * GetFirstOrDefaultAttribute to test each child.
 */
using System.Xml;
using System.Linq;

namespace Calvelix.Infrastructure.UserApps.Extensions
{
    public static class XmlNodeListExtensions
    {
        public static XmlNode FindChildByName(this XmlNode xmlNodeList, string nodeName)
        {
            // Only direct children are searched, not deeper descendants. Name includes any prefix,
            // so "ns:item" must be matched in full.
            return xmlNodeList.ChildNodes.Cast<XmlNode>().FirstOrDefault(a => a.Name == nodeName);
        }
        
        public static XmlNode FindChildContainingAttribute(this XmlNode xmlNodeList, string attributeName)
        {
            return xmlNodeList.ChildNodes.Cast<XmlNode>().FirstOrDefault(a => a.GetFirstOrDefaultAttribute(attributeName) != null);
        }
        
        public static XmlAttribute GetFirstOrDefaultAttribute(this XmlNode xmlNodeList, string attributeName)
        {
            var attributes = xmlNodeList.Attributes;
            
            // Non-element nodes such as text have no attribute collection, so null here means not
            // found rather than an error.
            if (attributes == null)
                return null;
            
            return attributes.Cast<XmlAttribute>().FirstOrDefault(a => a.Name == attributeName);
        }
    }
}
