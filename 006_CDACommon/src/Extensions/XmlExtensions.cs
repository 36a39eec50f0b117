/*
 * Short forms for reading XML nodes: an attribute's value and a child element by its qualified
 * name (prefix included, as it stands in the document).
 */
using System.Linq;
using System.Xml;

namespace CDACommon.Extensions
{
  public static class XmlExtensions
  {
    /// <summary>The attribute's value, or null when the node or the attribute is missing.</summary>
    public static string Attr(this XmlNode node, string name) => node?.Attributes?[name]?.Value;

    /// <summary>The first child element with this qualified name, or null.</summary>
    public static XmlNode Child(this XmlNode node, string name) => node?.ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Name == name);
  }
}
