/*
 * The document flattener: reads a clinical document's header and body sections into a plain list
 * and renders the sections the user's preferences show (or the one section asked for) into one
 * HTML page on disk, whose path is the viewer's address. Showing or hiding a section updates the
 * preferences and renders the page again.
 */
using CDACommon.Service.SectionPreference;
using RENSAVIO.Common.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace CDACommon.Document
{
  public class FlatCcda : ViewModelCore
  {
    /// <summary>CDA narrative elements and the HTML elements they become; others give just their content.</summary>
    private static readonly Dictionary<string, string> NarrativeTags = new Dictionary<string, string>
    {
      ["paragraph"] = "p", ["content"] = "span", ["list"] = "ul", ["item"] = "li", ["caption"] = "caption",
      ["table"] = "table", ["thead"] = "thead", ["tbody"] = "tbody", ["tfoot"] = "tfoot", ["tr"] = "tr",
      ["th"] = "th", ["td"] = "td", ["br"] = "br", ["sub"] = "sub", ["sup"] = "sup", ["linkHtml"] = "a",
    };

    private readonly string _section;
    private string _address;

    public string Title { get; }
    public string Patient { get; }
    public List<FlatSection> Sections { get; }
    /// <summary>True when the viewer shows only the section asked for.</summary>
    public bool IsSingleSection => _section != null;
    public UserSectionPreferences Preferences { get; private set; }

    /// <summary>The rendered page's path.</summary>
    public string Address
    {
      get => _address;
      private set { _address = value; NotifyPropertyChanged(); }
    }

    /// <param name="section">A DocumentSections code, or null for every section.</param>
    public FlatCcda(ICdaDocument document, string section)
    {
      _section = section;
      var xml = new FlatXml(document.SourceXml);
      Title = xml.SelectSingleNode("/ClinicalDocument/title")?.InnerText ?? document.Source;
      var name = xml.SelectSingleNode("/ClinicalDocument/recordTarget/patientRole/patient/name");
      Patient = name == null ? "" : string.Join(" ", name.SelectNodes("given|family").Cast<XmlNode>().Select(n => n.InnerText));
      Sections = xml.SelectNodes("/ClinicalDocument/component/structuredBody/component/section").Cast<XmlElement>()
        .Select(s => new FlatSection(this, s.SelectSingleNode("code/@code")?.Value ?? "", s.SelectSingleNode("title")?.InnerText ?? "", s.SelectSingleNode("text")))
        .Where(s => section == null || s.Code == section).ToList();
      RecalculateState(SectionPreferencePersistence.LoadPreferences());
    }

    /// <summary>Takes these preferences: shows the sections they don't hide and renders the page.</summary>
    public void RecalculateState(UserSectionPreferences preferences)
    {
      Preferences = preferences;
      foreach (var s in Sections)
        s.SetShown(IsSingleSection || !preferences.HiddenSections.Contains(s.Code));
      Render();
    }

    internal void OnSectionShownChanged(FlatSection section)
    {
      Preferences.HiddenSections.Remove(section.Code);
      if (!section.IsShown)
        Preferences.HiddenSections.Add(section.Code);
      Render();
    }

    private void Render()
    {
      var html = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset='utf-8'><style>table{border-collapse:collapse}td,th{border:1px solid #999;padding:2px 6px}</style></head><body>");
      html.Append("<h1>").Append(WebUtility.HtmlEncode(Title)).Append("</h1>");
      if (Patient != "")
        html.Append("<p>Patient: ").Append(WebUtility.HtmlEncode(Patient)).Append("</p>");
      foreach (var s in Sections.Where(x => x.IsShown))
        html.Append("<h2>").Append(WebUtility.HtmlEncode(s.Title)).Append("</h2>").Append(s.Html);
      html.Append("</body></html>");

      var folder = Path.Combine(Path.GetTempPath(), "CDACommon");
      Directory.CreateDirectory(folder);
      var old = Address;
      var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".html");
      File.WriteAllText(path, html.ToString());
      Address = path;
      if (old != null)
        File.Delete(old);
    }

    internal static string NarrativeToHtml(XmlNode node)
    {
      var html = new StringBuilder();
      if (node != null)
        WriteNarrative(node, html);
      return html.ToString();
    }

    private static void WriteNarrative(XmlNode node, StringBuilder html)
    {
      foreach (XmlNode n in node.ChildNodes)
      {
        if (n is XmlCharacterData && !(n is XmlComment))
          html.Append(WebUtility.HtmlEncode(n.Value));
        if (!(n is XmlElement e))
          continue;
        if (!NarrativeTags.TryGetValue(e.Name, out var tag))
        {
          WriteNarrative(e, html);
          continue;
        }
        if (tag == "ul" && e.GetAttribute("listType") == "ordered")
          tag = "ol";
        html.Append('<').Append(tag);
        foreach (var a in new[] { "colspan", "rowspan", "href" })
          if (e.HasAttribute(a))
            html.Append(' ').Append(a).Append("=\"").Append(WebUtility.HtmlEncode(e.GetAttribute(a))).Append('"');
        html.Append('>');
        if (tag == "br")
          continue;
        WriteNarrative(e, html);
        html.Append("</").Append(tag).Append('>');
      }
    }
  }

  /// <summary>One body section of a flattened document; IsShown is what the viewer's section list binds.</summary>
  public class FlatSection : ViewModelCore
  {
    private readonly FlatCcda _owner;
    private bool _isShown;

    public string Code { get; }
    public string Title { get; }
    public string Html { get; }

    public bool IsShown
    {
      get => _isShown;
      set
      {
        if (_isShown == value)
          return;
        SetShown(value);
        _owner.OnSectionShownChanged(this);
      }
    }

    internal FlatSection(FlatCcda owner, string code, string title, XmlNode text)
    {
      _owner = owner;
      Code = code;
      Title = title;
      Html = FlatCcda.NarrativeToHtml(text);
    }

    internal void SetShown(bool shown)
    {
      _isShown = shown;
      NotifyPropertyChanged(nameof(IsShown));
    }
  }
}
