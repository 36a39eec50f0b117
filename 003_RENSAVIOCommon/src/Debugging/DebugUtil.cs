/*
 * Debugging support: the debug-session switch that turns on debug logging, the attribute that
 * keeps a type or property out of object dumps, and the serializable text form of an object that
 * exception data can hold.
 */
using System;

namespace RENSAVIO.Common.Debugging
{
    public static class DebugUtil
    {
        /// <summary>
        /// Set from the Debug Options screen; Debug log requests are dropped while false.
        /// </summary>
        public static bool IsDebugSession { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public class DebugLogExcludeAttribute : Attribute { }

    [Serializable]
    public class NonSerializableDataWrapper
    {
        public NonSerializableDataWrapper(object value) { StringValue = new ObjectDataFormatter().Stringify(value); }

        public string StringValue { get; }

        public override string ToString() => StringValue;
    }
}
