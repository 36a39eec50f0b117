/*
 * A copy of an XML document with the namespaces taken off its elements, so that plain paths such
 * as /ClinicalDocument/component/structuredBody find them (a CDA document's elements all stand in
 * the default namespace urn:hl7-org:v3). Attributes keep theirs (xsi:type).
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace CDACommon.Document
{
  public class FlatXml : XmlDocument
  {
    public FlatXml(string xml)
    {
      var doc = XDocument.Parse(xml);
      foreach (var element in doc.Descendants())
      {
        element.Name = element.Name.LocalName;
        element.Attributes().Where(a => a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None).Remove();
      }
      LoadXml(doc.ToString(SaveOptions.DisableFormatting));
    }
  }
}
