/*
 * The local validator: runs the Schematron rules shipped with this library (Rules/ccda.sch) over a
 * document and reports in SVRL, the form ValidationReport reads. Only the plain core of Schematron
 * is run, in XPath 1.0: ns declarations, then per pattern its rules, whose context is an XPath
 * that selects the nodes to check, and their asserts. Each pattern is reported as an
 * active-pattern followed by its failed asserts; patterns whose id ends in "-errors" hold errors,
 * the others warnings.
 */
using CDACommon.Document;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CDACommon.Validation
{
  public static class SchematronValidator
  {
    private static readonly XNamespace Sch = "http://purl.oclc.org/dsdl/schematron";
    private static readonly XNamespace Svrl = "http://purl.oclc.org/dsdl/svrl";

    public static SchematronResult Validate(ICdaDocument doc)
    {
      XDocument rules;
      using (var stream = typeof(SchematronValidator).Assembly.GetManifestResourceStream("CDACommon.Validation.Rules.ccda.sch"))
        rules = XDocument.Load(stream);

      var source = new XmlDocument();
      source.LoadXml(doc.SourceXml);
      var nsm = new XmlNamespaceManager(source.NameTable);
      foreach (var ns in rules.Root.Elements(Sch + "ns"))
        nsm.AddNamespace((string)ns.Attribute("prefix"), (string)ns.Attribute("uri"));

      var output = new XElement(Svrl + "schematron-output", new XAttribute(XNamespace.Xmlns + "svrl", Svrl.NamespaceName));
      var errorIDs = new List<string>();
      foreach (var pattern in rules.Root.Elements(Sch + "pattern"))
      {
        var patternId = (string)pattern.Attribute("id");
        if (patternId.EndsWith("-errors"))
          errorIDs.Add(patternId);
        output.Add(new XElement(Svrl + "active-pattern", new XAttribute("id", patternId)));
        foreach (var rule in pattern.Elements(Sch + "rule"))
          foreach (XmlNode node in source.SelectNodes((string)rule.Attribute("context"), nsm))
            foreach (var assert in rule.Elements(Sch + "assert"))
            {
              var test = (string)assert.Attribute("test");
              if ((bool)node.CreateNavigator().Evaluate($"boolean({test})", nsm))
                continue;
              output.Add(new XElement(Svrl + "failed-assert",
                new XAttribute("id", (string)assert.Attribute("id")),
                new XAttribute("location", Location(node)),
                new XAttribute("test", test),
                new XElement(Svrl + "text", assert.Value.Trim())));
            }
      }
      return new SchematronResult(output.ToString(), errorIDs);
    }

    /// <summary>The node's path from the root in namespace-free steps, e.g. /*[local-name()='ClinicalDocument']/*[local-name()='component'][1].</summary>
    private static string Location(XmlNode node)
    {
      var steps = new List<string>();
      for (; node is XmlElement e; node = node.ParentNode)
      {
        var step = $"*[local-name()='{e.LocalName}']";
        if (e.ParentNode is XmlElement)
          step += $"[{e.ParentNode.ChildNodes.OfType<XmlElement>().TakeWhile(x => x != e).Count(x => x.LocalName == e.LocalName) + 1}]";
        steps.Insert(0, step);
      }
      return "/" + string.Join("/", steps);
    }
  }
}
