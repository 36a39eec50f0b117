/*
 * Result of a Schematron run: the SVRL report text plus the rule IDs that count as errors, or a
 * marker that validation was skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CDACommon.Validation
{
  public class SchematronResult
  {
    private IEnumerable<string> _errorIDs = default(IEnumerable<string>);

    public string SvrlDocument { get; }
    public bool ValidationWasSkipped { get; }

    public SchematronResult(string svrlDocument, IEnumerable<string> errorIDs)
    {
      SvrlDocument = svrlDocument;
      _errorIDs = errorIDs;
    }
    /// <summary>
    /// A skipped result has no SVRL text and no error ID list.
    /// </summary>
    SchematronResult(bool skipped)
    {
      ValidationWasSkipped = skipped;
    }

    public static SchematronResult SkippedResult()
    {
      return new SchematronResult(true);
    }

    /// <summary>
    /// Linear search through the given sequence on every call.
    /// </summary>
    public bool IsErrorID(string id) => _errorIDs.Contains(id);
  }
}
