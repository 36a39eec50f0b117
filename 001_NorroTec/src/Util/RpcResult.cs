/*
 * A list of fields from one delimited server reply, indexed from 1 the same way as
 * SplitWithRpmsIndexing, so "A^B^C" gives {"", "A", "B", "C"}. P gives bounded reads past the end,
 * and ToString returns the raw reply.
 */
using System.Collections.Generic;

namespace NorroTec.Util
{
  /// <summary>
  /// This class represents an array of string that is delimited from a total result string using
  /// delimiter characters and adds an empty string at index 0 so results are as if the total 
  /// result were pre-pended with the delimiter (so that index 1 would be the first delimited item).
  /// Example: "A^B^C".Split() => {"A", "B", "C"} versus: RpcResult("A^B^C") => {"", "A", "B", "C"}
  /// </summary>
  public class RpcResult : List<string>
  {
    public RpcResult(string result, char delimiter = '^') : base(4)
    {
      _originalResult = result;
      // A null reply leaves the list empty rather than {""}, so P returns empty for every index
      // and ToString returns null.
      if (result == null)
        return;
      Add(string.Empty);
      AddRange(result.Split(delimiter));
    }

    private string _originalResult;

    public static List<RpcResult> From(IEnumerable<string> lines)
    {
      var L = new List<RpcResult>();
      // Each line uses the default caret delimiter.
      foreach (var s in lines) 
        L.Add(new RpcResult(s));
      return L;
    }

    public string P(int ind)
    {
      // Indexes past the end give an empty string; a negative index still throws from the list
      // indexer.
      if (ind >= Count) return string.Empty;
      return this[ind];
    }

    public override string ToString() => _originalResult;
  }
}
