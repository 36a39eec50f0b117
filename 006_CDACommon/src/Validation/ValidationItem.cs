/*
 * One row of a validation report, bindable through ViewModelCore's change notifications. The
 * location is kept in two forms: the raw XPath for querying and a shortened one for display. When
 * built from a document node, the matching XML isn't read until ActualDocumentXml is first
 * requested. The XPath then runs once against the node with the given namespace manager, and each
 * match is written out as indented XML and joined into one string.
 */
using RENSAVIO.Common.UI;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;

namespace CDACommon.Validation
{
  public class ValidationItem : ViewModelCore
  {
    /// <summary>
    /// Captures the element name inside each namespace-agnostic local-name() predicate; the lazy
    /// group keeps neighbouring predicates from merging.
    /// </summary>
    private static Regex _locationFormatter = new Regex(@"\*\[local-name\(\)='(.*?)'\]", RegexOptions.Compiled);

    #region private members
    private string _actualDocumentXml = default(string);
    private string _id = default(string);
    private string _location = default(string);
    private string _rawLocation = default(string);
    private ValidationResultLevel _resultLevel = default(ValidationResultLevel);
    private string _ruleText = default(string);
    private string _testCode = default(string);
    private XmlNode _documentQuery = default(XmlNode);
    private XmlNamespaceManager _nsMan = default(XmlNamespaceManager);
    #endregion
    #region public properties
    public string ActualDocumentXml
    {
      get
      {
        //Helping performance by not running xpath queries until xml preview is requested
        if (string.IsNullOrEmpty(_actualDocumentXml) && _documentQuery != null)
        {
          // Runs at most once: _documentQuery is cleared afterwards, and even an empty match
          // caches "No value found". The value is stored in the field without a change
          // notification.
          _actualDocumentXml = QueryForDocumentValue();
          _documentQuery = null;
        }
        return _actualDocumentXml;
      }
      set
      {
        _actualDocumentXml = value; NotifyPropertyChanged("ActualDocumentXml");
      }
    }

    public string ID
    {
      get { return _id; }
      set { _id = value; NotifyPropertyChanged("ID"); }
    }

    public string Location
    {
      get { return _location; }
      set { _location = value; NotifyPropertyChanged("Location"); }
    }

    public ValidationResultLevel ResultLevel
    {
      get { return _resultLevel; }
      set { _resultLevel = value; NotifyPropertyChanged("ResultLevel"); }
    }

    public string RuleText
    {
      get { return _ruleText; }
      set { _ruleText = value; NotifyPropertyChanged("RuleText"); }
    }

    public string TestCode
    {
      get { return _testCode; }
      set { _testCode = value; NotifyPropertyChanged("TestCode"); }
    }
    #endregion
    #region constructors
    public ValidationItem(string id, string location, string testCode,
        string ruleText, string actualDocumentXml, ValidationResultLevel resultLevel)
    {
      ID = id;
      // The raw path keeps its local-name() predicates, which match elements whatever their
      // namespace; only this form is used for the query.
      _rawLocation = location;
      Location = FormatDisplayLocation(location);
      TestCode = testCode;
      RuleText = ruleText;
      ActualDocumentXml = actualDocumentXml;
      ResultLevel = resultLevel;

    }

    public ValidationItem(string id, string location, string testCode,
        string ruleText, ValidationResultLevel resultLevel,
        XmlNode documentQuery, XmlNamespaceManager nsMan) : this(id, location, testCode, ruleText, string.Empty, resultLevel)
    {
      // Set after the chained constructor has stored an empty string, which leaves the getter free
      // to run the query later.
      _documentQuery = documentQuery;
      _nsMan = nsMan;
    }


    [Obsolete("Intended for Designer use only")]
    public ValidationItem() { }
    #endregion
    #region private methods
    private static string FormatDisplayLocation(string location)
    {
      return _locationFormatter.Replace(location, "$1");
    }
    private string QueryForDocumentValue()
    {
      // Queries relative to the stored node with _rawLocation, resolving prefixes through _nsMan.
      var nodes = _documentQuery.SelectNodes(_rawLocation, _nsMan);
      var xml = NodeToFormattedXml(nodes);
      // Zero matches give an empty string, which turns into the placeholder text.
      if (string.IsNullOrEmpty(xml))
        return "No value found";
      return xml;
    }
    private string NodeToFormattedXml(XmlNodeList nodes)
    {
      StringBuilder combinedNodes = new StringBuilder();
      // Each node goes on its own line, so the combined text ends with a newline.
      foreach(XmlNode node in nodes)
        combinedNodes.AppendLine(NodeToFormattedXml(node));
      return combinedNodes.ToString();
    }
    private string NodeToFormattedXml(XmlNode s)
    {
      // The reader wraps the same stream as the writer and only reads after the stream is rewound.
      using (MemoryStream stream = new MemoryStream())
      using (StreamReader reader = new StreamReader(stream))
      using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
      {
        writer.Formatting = Formatting.Indented;
        // Child elements are indented four spaces per level.
        writer.Indentation = 4;
        s.WriteTo(writer);
        writer.Flush();
        stream.Flush();
        // Rewinds so the reader starts at the first byte the writer produced.
        stream.Position = 0;

        // Trim removes surrounding whitespace left by the indented writer.
        return reader.ReadToEnd().Trim();
      }
    }
    #endregion
  }
}
