/*
 * Describes one command-line option and reads its state lazily through ProgramContext's static
 * lookups by Name. Each answer is cached in a nullable field, so the process arguments are scanned
 * at most once per property.
 */
using System;
using RENSAVIO.Common.Extensions;

namespace RENSAVIO.Common.Util
{
  public class Argument
  {
    private bool? _isAffirmative;
    private bool? _isNegative;
    private bool? _isPresent;
    private string _value;

    public Argument(string name, string description, bool acceptsValue = false, Type argType = null, object defaultValue = null, object minValue = null, object maxValue = null, bool requiresDebug = false)
    {
      AcceptsValue = acceptsValue;
      ArgType = argType ?? typeof(string);
      DefaultValue = defaultValue;
      Description = description;
      MaxValue = maxValue;
      MinValue = minValue;
      Name = name;
      RequiresDebug = requiresDebug;
    }

    public bool AcceptsValue { get; }

    public Type ArgType { get; }

    public object DefaultValue { get; }

    public string Description { get; }

    public bool IsAffirmative
    {
      get
      {
        var b = _isAffirmative.GetValueOrDefault();
        if (_isAffirmative.HasValue) return b;
        // When the option is absent, bare and as "Name=value", and its default is true, the answer
        // is true without looking at the arguments. Otherwise the value after "Name=" must appear
        // in the affirmative list, so a bare flag with no value reads as false.
        b = IsPresent || Value != null || !true.Equals(DefaultValue) ? ProgramContext.ArgumentIsAffirmative(Name) : true;
        _isAffirmative = b;
        return b;
      }
    }

    public bool IsNegative
    {
      get
      {
        var b = _isNegative.GetValueOrDefault();
        if (_isNegative.HasValue) return b;
        // Mirrors IsAffirmative: an option absent in both forms with a default of false yields
        // true; otherwise the "Name=" value is checked against the negative list.
        b = IsPresent || Value != null || !false.Equals(DefaultValue) ? ProgramContext.ArgumentIsNegative(Name) : true;
        _isNegative = b;
        return b;
      }
    }

    public bool IsPresent
    {
      get
      {
        var b = _isPresent.GetValueOrDefault();
        if (_isPresent.HasValue) return b;
        // Exact match ignoring leading slashes, so "/Name" counts as present but "/Name=5" does
        // not.
        b = ProgramContext.HasArgument(Name, false);
        _isPresent = b;
        return b;
      }
    }

    public object MaxValue { get; }

    public object MinValue { get; }

    public string Name { get; }

    public bool RequiresDebug { get; }

    private int? _asInt;
    public int AsInt {
      get
      {
        var b = _asInt.GetValueOrDefault();
        if (_asInt.HasValue) return b;
        int i, hi = int.MaxValue, lo = int.MinValue;
        // The bounds fall back to the full int range when MinValue or MaxValue isn't a boxed int.
        // If parsing fails and DefaultValue isn't an int either, _asInt stays empty and 0 is
        // returned.
        if (int.TryParse(Value, out i)) {
          if (MinValue is int) lo = (int) MinValue;
          if (MaxValue is int) hi = (int) MaxValue;
          _asInt = i.Clamp(lo, hi);
        } else {
          if (DefaultValue is int) {
            b = (int) DefaultValue;
            _asInt = b;
          }
        }

        return _asInt.GetValueOrDefault();
      }
    }

    /// <summary>
    /// A null result, meaning the option wasn't given as "Name=value", is not cached, so later
    /// reads scan the arguments again.
    /// </summary>
    public string Value => _value ?? (_value = ProgramContext.GetArgumentValue(this.Name));

    // Implicitly converts an instance of Argument to the string value of its Name property.
    public static implicit operator string(Argument a) => a.Name;

    public override string ToString() { return this.Name; }
  }
}
