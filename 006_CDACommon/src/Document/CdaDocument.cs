/*
 * A clinical document loaded from XML. Its class and version come from the header's templateId
 * elements: the C-CDA US Realm Header makes it a CCDA (the template's extension tells the release:
 * 2015-08-01 is 2.1, 2014-06-09 is 2.0, none is 1.1), the HL7 CCD template makes it a CCD.
 */
using System.IO;
using System.Linq;
using System.Xml;

namespace CDACommon.Document
{
  public class CdaDocument : ICdaDocument
  {
    private const string UsRealmHeader = "2.16.840.1.113883.10.20.22.1.1";
    private const string CcdTemplate = "2.16.840.1.113883.10.20.1";

    public string Class { get; }
    public string DocumentVersion { get; }
    public string Source { get; }
    public string SourceXml { get; }

    public CdaDocument(string source, string sourceXml)
    {
      Source = source;
      SourceXml = sourceXml;
      var header = new FlatXml(sourceXml).DocumentElement;
      var templates = header.SelectNodes("templateId").Cast<XmlElement>().ToList();
      var realm = templates.FirstOrDefault(t => t.GetAttribute("root") == UsRealmHeader);
      if (realm != null)
      {
        Class = "CCDA";
        var extension = realm.GetAttribute("extension");
        DocumentVersion = extension == "2015-08-01" ? "2.1" : extension == "2014-06-09" ? "2.0" : extension == "" ? "1.1" : extension;
      }
      else if (templates.Any(t => t.GetAttribute("root") == CcdTemplate))
      {
        Class = "CCD";
        DocumentVersion = "";
      }
      else
      {
        Class = (header.SelectSingleNode("code") as XmlElement)?.GetAttribute("code") ?? "";
        DocumentVersion = "";
      }
    }

    public static CdaDocument Load(string path) => new CdaDocument(Path.GetFileName(path), File.ReadAllText(path));
  }
}
