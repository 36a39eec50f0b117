/*
 * A clinical document as the viewer and the validators read it: its name, its class and version
 * (which decide whether it can be validated) and its XML text.
 */
namespace CDACommon.Document
{
  public interface ICdaDocument
  {
    /// <summary>"CCDA", "CCD", or the document's own code when it is neither.</summary>
    string Class { get; }

    /// <summary>"2.1", "2.0" or "1.1" for a CCDA; empty when the header names no release.</summary>
    string DocumentVersion { get; }

    /// <summary>Where the document came from (its file name); shown as the document's name.</summary>
    string Source { get; }

    /// <summary>The whole document as XML text.</summary>
    string SourceXml { get; }
  }
}
