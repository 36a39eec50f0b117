/*
 * Turns any object into indented, brace-delimited text by choosing a formatter for its type, with
 * every formatter writing into one shared StringBuilder. Stringify clears the buffer and picks a
 * formatter for the root object. Each formatter asks the supplier for formatters for nested
 * values, so collections and reflected fields and properties recurse until a depth, loop, length
 * or ignored-type rule stops them. Tab and logical depth counters, the call tree and the
 * large-string cache are instance state carried through the whole recursion, so one instance
 * formats one object at a time. Large strings are replaced by numbered references and written out
 * at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Threading;
using RENSAVIO.Common.Util;
using Control = System.Windows.Forms.Control;

namespace RENSAVIO.Common.Debugging {
    public class ObjectDataFormatter {
        #region Class ext.
        /// <summary>
        /// Holds the formatter registry and the call tree, which is the list of objects whose
        /// members are being written right now. An object is added before its members are formatted
        /// and removed afterwards, so cycles on the current path are caught while the same object
        /// can still appear in sibling positions. Contains uses default equality, so types that
        /// override Equals match by value.
        /// </summary>
        private class FormatterSupplier {
            private List<object> _callTree = new List<object>();
            private List<OutputFormatter> _formatters = new List<OutputFormatter>();

            public void CallTreeAdd(object item) { _callTree.AddOnce(item); }

            public bool CallTreeContains(object item) { return _callTree.Contains(item); }

            public void CallTreeRemove(object item) { _callTree.Remove(item); }

            /// <summary>
            /// Searches from the most recently registered formatter backwards, so later
            /// registrations override earlier ones. Because the catch-all is registered first, a
            /// formatter is always found once the defaults are in place. Example: a string
            /// satisfies both the IEnumerable and the string predicates, and the string formatter
            /// wins because it was registered later.
            /// </summary>
            public OutputFormatter FormatterFor(Type t) {
                for(var i = _formatters.Count - 1; i >= 0; i--)
                    if (_formatters[i].CanHandle(t))
                        return _formatters[i];

                return null;
            }

            public void Register(OutputFormatter formatter) { _formatters.Add(formatter); }

            public void Register(Func<Type, bool> canHandle, Action<object, FormatterSupplier> formatter) { _formatters.Add(new OutputFormatter(canHandle, formatter)); }
        }

        /// <summary>
        /// Pairs a type predicate with the action that writes a value of that type; the action
        /// receives the supplier so it can look up formatters for nested values.
        /// </summary>
        private class OutputFormatter {
            protected Func<Type, bool> _canHandle;
            protected Action<object, FormatterSupplier> _formatter;

            public OutputFormatter(Func<Type, bool> canHandle, Action<object, FormatterSupplier> formatter) {
                _canHandle = canHandle;
                _formatter = formatter;
            }

            public virtual bool CanHandle(Type t) { return _canHandle(t); }

            public virtual void Format(object item, FormatterSupplier supplier) { _formatter(item, supplier); }
        }
        #endregion

        #region Static Members
        public const string NULL = "<NULL>";
        public const string OUT_OF_RANGE = "Max depth exceeded";
        public const string EXCLUDE_ATTRIBUTE_DEFINED = "(DebugLogExcludeAttribute is defined)";
        /// <summary>
        /// Characters stripped from the end of the buffer before a closing brace, which removes the
        /// last member's comma and line break.
        /// </summary>
        private static readonly char[] _trimChars = { ',', '\n', '\r', '\t' };

        /// <summary>
        /// Default for MaxLength; once the buffer is longer than this, every further formatter
        /// lookup returns the out-of-characters formatter.
        /// </summary>
        private const int DEFAULT_MAX_CHARS = 1000000;
        /// <summary>
        /// Quoted strings longer than this, quotes included, go to the reference section instead of
        /// being written inline.
        /// </summary>
        private const int LARGE_STRING_THRESHOLD = 500;
        #endregion

        #region Private Members
        /// <summary>
        /// Distinct large strings met during one Stringify call; a string's index in this list is
        /// its StringRef number, and the list is cleared after the references are written.
        /// </summary>
        private readonly List<string> _largeStringCache = new List<string>();
        private readonly StringBuilder _sb = new StringBuilder();

        /// <summary>
        /// Null means the default applies; see MaxLength.
        /// </summary>
        private int? _maxLength;

        /// <summary>
        /// Root object of the current Stringify call, used to label references back to it. Its type
        /// exempts the root from the ignored-type checks and decides whether large strings are
        /// stored by reference.
        /// </summary>
        private Object _requestOriginObject;
        private Type _requestSourceType;

        /// <summary>
        /// Types are matched by assignability, so subclasses and implementers are skipped too; for
        /// example, any WinForms control derives from Control and is written as "(Ignored type:
        /// System.Windows.Forms.Control)".
        /// </summary>
        private List<Type> _ignoreTypes = new List<Type>() {
            typeof(ICommand),
            typeof(Delegate),
            typeof(Control),
            typeof(FrameworkElement),
            typeof(System.Xml.XmlDocument),
            typeof(System.Windows.Threading.Dispatcher),
            typeof(System.Threading.Timer),
            typeof(System.Windows.DependencyObjectType)
        };

        /// <summary>
        /// Exact full type names to skip.
        /// </summary>
        private List<string> _ignoreTypesByName = new List<string>() {
            "System.__ComObject"
        };

        /// <summary>
        /// Full type name prefixes that cause a type to be skipped.
        /// </summary>
        private List<string> _ignoreTypesByPrefix = new List<string>() {
            "Telerik.",
            "Infragistics."
        };

        /// <summary>
        /// Nesting level used for the MaxStructureDepth check; it moves together with _tabDepth
        /// but, unlike it, is not set by SetTabDepth.
        /// </summary>
        private int _logicalDepth = 0;

        /// <summary>
        /// Deepest logical level still expanded; with 10, a collection or object reached at level
        /// 11 prints OUT_OF_RANGE instead.
        /// </summary>
        private int _maxDepth = 10;

        private FormatterSupplier _supplier;

        /// <summary>
        /// Number of tabs written by _prefix; SetTabDepth sets its starting value, so every
        /// prefixed line is shifted right by that many tabs.
        /// </summary>
        private int _tabDepth = 0;
        #endregion

        #region Constructors
        public ObjectDataFormatter() { _registerDefaultFormatters(); }
        #endregion

        #region Public Methods

        /// <summary>
        /// The getter never returns null, because an unset or null value falls back to
        /// DEFAULT_MAX_CHARS. The limit is tested only when a formatter is looked up, so the text
        /// may run past it by whatever the current formatter appends.
        /// </summary>
        public int? MaxLength {
            get { return _maxLength ?? DEFAULT_MAX_CHARS; }
            set { _maxLength = value; }
        }

        public int MaxStructureDepth {
            get { return _maxDepth; }
            set { _maxDepth = value; }
        }

        /// <summary>
        /// Sets the indentation that nested output starts from; it does not affect the depth limit.
        /// </summary>
        public void SetTabDepth(int depth) { _tabDepth = depth; }

        /// <summary>
        ///     Converts the given <paramref name="item" /> to its string representation
        ///     based on it's properties
        /// </summary>
        /// <param name="item">Object to convert</param>
        /// <returns>(string)/>Formatted object</returns>
        public string Stringify(Object item) {
            // Null returns NULL without touching any state.
            if (item == null)
                return NULL;

            _requestOriginObject = item;
            _requestSourceType = item.GetType();

            // Empties the shared buffer so the previous call's text is discarded; the same
            // StringBuilder is reused.
            _sb.Length = 0;
            // The catch-all formatter guarantees a non-null result here.
            var formatter = _supplier.FormatterFor(item.GetType());
            formatter.Format(item, _supplier);

            // Appends stored large strings after the main text so the StringRef_n markers inside
            // it resolve. Only the root reference is cleared afterwards; _requestSourceType keeps
            // its value until the next call.
            _insertLargeStringReferences();
            _requestOriginObject = null;
            return _sb.ToString();
        }
        #endregion

        #region Private Methods

        /// <summary>
        ///     Appends the <paramref name="value" /> character to the output
        /// </summary>
        private void _append(char value) { _sb.Append(value); }

        /// <summary>
        ///     Appends the <paramref name="value" /> to the output
        /// </summary>
        /// <param name="value">string to append</param>
        private void _append(string value) { _sb.Append(value); }

        /// <summary>
        ///     Appends the <paramref name="value" /> to the output and adds a line break at the end
        /// </summary>
        /// <param name="value">string to append</param>
        private void _appendLine(string value = null) {
            if (value == null) {
                _sb.AppendLine();
            } else
                _sb.AppendLine(value);
        }

        /// <summary>
        ///     Decrements the 'depth'
        /// </summary>
        private void _depthDecrease() {
            _tabDepth--;
            _logicalDepth--;
        }

        /// <summary>
        ///     Increments the 'depth'
        /// </summary>
        private void _depthIncrease() {
            _tabDepth++;
            _logicalDepth++;
        }

        /// <summary>
        ///     Handles the formatting of how the object ends.
        /// </summary>
        private void _endObject() {
            _prefix();
            _append("}");
        }

        /// <summary>
        ///     Gets the contents of a generic collection
        /// </summary>
        /// <param name="item">The collection of items</param>
        /// <param name="supplier">Method collection to find suitable formatters</param>
        private void _formatIenumerable(object item, FormatterSupplier supplier) {
            // Checked before any UI marshalling, so an over-deep collection is reported without
            // being enumerated.
            if (_logicalDepth > _maxDepth) {
                _append(OUT_OF_RANGE);
                return;
            }

            // When ProgramContext.IsEhr is true, the enumeration runs through UiSyncContext.OnUI,
            // so the items are read there rather than on the calling thread.
            if (ProgramContext.IsEhr)
                UiSyncContext.OnUI(x => _formatIenumerableInternalAction(item, supplier));
            else
                _formatIenumerableInternalAction(item, supplier);
        }

        /// <summary>
        ///     Gets the contents of a generic collection internal Ui Sync Context calling logic
        /// </summary>
        /// <param name="item">The collection of items</param>
        /// <param name="supplier">Method collection to find suitable formatters</param>
        private void _formatIenumerableInternalAction(object item, FormatterSupplier supplier) {
            // Collections are not put on the call tree, so only a direct reference back to the
            // root object is detected here. The check is skipped at depth zero, where the item is
            // the root itself.
            if (_logicalDepth != 0 && item == _requestOriginObject) {
                _append("(Reference loop to root object)");
                return;
            }

            var e = (IEnumerable)item;
            // Probes for an enumerator first, so a collection whose GetEnumerator throws or
            // returns null prints a note instead of failing the whole Stringify call.
            try {
                var g = e.GetEnumerator();
                if (g == null) throw new NullReferenceException("Enumerator is null");
            } catch(Exception oops) {
                _append("(No enumerator available--COM object? '" + oops.Message + "')");
                return;
            }

            // A fresh enumerator is used for the emptiness test and foreach asks for another one,
            // so the collection is enumerated from its start each time.
            if (!e.GetEnumerator().MoveNext()) {
                _append("(Empty collection)");
                return;
            }

            // For a list holding 1 and null at tab depth 0, this writes a line break and then the
            // lines "{", "\t[0]=1,", "\t[1]=<NULL>" and "}"; the last item's trailing comma is
            // removed by _trimEnd.
            _appendLine();
            _startObject();
            _appendLine();
            
            _depthIncrease();

            var index = -1;
            foreach(var aItem in e) {
                index++;
                if (aItem == null) {
                    _prefix();
                    _appendLine(string.Format("[{0}]={1},", index, NULL));
                } else {
                    // The formatter is chosen by each item's runtime type, so a mixed collection
                    // formats each element its own way.
                    var f = supplier.FormatterFor(aItem.GetType());

                    _prefix();
                    _append(string.Format("[{0}]=", index));

                    f.Format(aItem, supplier);
                    _appendLine(",");
                }
            }

            _depthDecrease();
            // Strips the last item's comma and line break so the closing brace follows the final
            // value on a new line.
            _trimEnd();
            _appendLine();
            _endObject();
        }

        /// <summary>
        ///     Handles the formatting of 'NonSerializableDataWrapper' objects.
        /// </summary>
        /// <param name="item">The object to format</param>
        /// <param name="supplier">Method collection to find suitable formatters</param>
        private void _formatNonSerializableDataObject(object item, FormatterSupplier supplier) {
            var d = (NonSerializableDataWrapper)item;
            var tabs = new string('\t', _tabDepth);

            // Indents every continuation line of the wrapped text to the current tab depth, so
            // multi-line values stay aligned under their member name.
            var val = d.StringValue.Replace(Environment.NewLine, Environment.NewLine + tabs);
            _append(val);
        }

        /// <summary>
        ///     Formatter for handling the 'Out of character' condition
        /// </summary>
        /// <param name="item">The object to format (not used in this formatter)</param>
        /// <param name="supplier">Method collection to find suitable formatters (not used in this formatter)</param>
        private void _formatOutOfCharacters(object item, FormatterSupplier supplier) { _append(string.Format("(MAXIMUM LENGTH EXCEEDED ({0} characters))", MaxLength)); }

        /// <summary>
        ///     Handles the formatting of string objects.
        /// </summary>
        /// <param name="item">The object to format</param>
        /// <param name="supplier">Method collection to find suitable formatters</param>
        private void _formatString(object item, FormatterSupplier supplier) {
            // Wraps the value in double quotes, so the length compared below is two more than the
            // string's own.
            var result = item == null ? NULL : "\"" + item + "\"";

            // if the string is large and doesn't appear to be the string value of the thing we're requesting, add a reference
            if (result.Length > LARGE_STRING_THRESHOLD && _requestSourceType != typeof(string)) {
                // Example: with a class as the root, a 600-character string becomes 602 characters
                // when quoted, exceeds 500 and is written as a StringRef marker; an equal string
                // met later gets the same index through IndexOf. When the root itself is a string,
                // it is always written inline.
                var index = _largeStringCache.IndexOf(result);
                if (index == -1) {
                    _largeStringCache.Add(result);
                    index = _largeStringCache.Count - 1;
                }

                _append("(Max string length exceeded. String stored at StringRef_" + index + ")");
                return;
            }

            // Indents every continuation line of the string to the current tab depth.
            result = result.Replace(Environment.NewLine, Environment.NewLine + new string('\t', _tabDepth));
            _append(result);
        }

        /// <summary>
        ///     Formatter for handling anything else
        /// </summary>
        /// <param name="item">The object to format</param>
        /// <param name="supplier">Method collection to find suitable formatters</param>
        private void _formatViaReflection(object item, FormatterSupplier supplier) {
            // The depth check comes first, so even null or looping values past the limit are
            // reported as exceeding it.
            if (_logicalDepth > _maxDepth) {
                _append(OUT_OF_RANGE);
                return;
            }

            #region Non-reflectable screenarios
            if (item == null) {
                _append(NULL);
                return;
            }

            // An object whose members are being written further up the current path prints this
            // marker instead of recursing forever.
            if (supplier.CallTreeContains(item)) {
                _append("(Reference loop detected)");
                return;
            }

            if (_logicalDepth != 0 && item == _requestOriginObject) {
                _append("(Reference loop to root object)");
                return;
            }
            #endregion

            string message;
            var t = item.GetType();
            // The root's own type is never ignored, so an ignored type passed directly to
            // Stringify is still expanded.
            if (_requestSourceType != t && (message = _ignoredTypeMessage(t)) != null) {
                _append(message);
                return;
            }

            #region Get value setup
            // ToString decides the mode. Output that differs from the type's full name, as with
            // numbers, enums or types that override ToString, is written as is. A result equal to
            // the full name, which Object.ToString gives when it is not overridden, triggers
            // member expansion.
            string itemStr = null;
            try {
                itemStr = item.ToString();
            } catch(InvalidOperationException e) when (e.Message == "The calling thread cannot access this object because a different thread owns it.") {
                // A cross-thread access error, matched by its exact message, is retried through
                // UiSyncContext.OnUI; any other failure is written as an error note instead of
                // stopping the output.
                try {
                    UiSyncContext.OnUI(x => {
                        itemStr = item.ToString();
                    });
                } catch(Exception ex) {
                    itemStr = "(Error getting value: " + ex.Message + ")";
                }
            } catch(Exception ex) {
                itemStr = "(Error getting value: " + ex.Message + ")";
            }
            #endregion

            if (itemStr != t.FullName) {
                _append(itemStr);
            } else {
                // The item joins the call tree before its members are read and the finally block
                // removes it, so depth, braces and the call tree stay balanced even when the
                // member walk returns early or throws.
                supplier.CallTreeAdd(item);
                try {
                    _appendLine("[" + t.FullName + "]");
                    _startObject();
                    _appendLine();
                    _depthIncrease();

                    // Public and non-public instance fields are written before properties.
                    var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (fields.Length != 0) {
                        foreach(var field in fields) {
                            // Backing fields of auto-properties, whose names contain
                            // k__BackingField, are skipped because the property itself is written
                            // below.
                            if (field.Name.Contains("k__BackingField")) continue;

                            _prefix();
                            var ft = field.FieldType;

                            // The ignored-type check and the formatter choice below use the
                            // field's declared type, not the runtime type of its value.
                            if ((message = _ignoredTypeMessage(ft)) != null) {
                                _appendLine(field.Name + "=" + message);
                                continue;
                            }

                            #region fieldValue determination/assignment
                            object fieldValue = null;
                            try {
                                fieldValue = field.GetValue(item);
                            } catch(InvalidOperationException e) when (e.Message == "The calling thread cannot access this object because a different thread owns it.") {
                                try {
                                    UiSyncContext.OnUI(x => {
                                        fieldValue = field.GetValue(item);
                                    });
                                } catch(Exception ex) {
                                    _appendLine(field.Name + "=(Error getting value: " + ex.Message + "),");
                                    continue;
                                }
                            } catch(Exception ex) {
                                _appendLine(field.Name + "=(Error getting value: " + ex.Message + "),");
                                continue;
                            }
                            #endregion

                            if (fieldValue == null) {
                                _appendLine(field.Name + "=" + NULL + ",");
                                continue;
                            }

                            // Example: a field declared as object that holds a string gets the
                            // reflection formatter. There the string's ToString differs from its
                            // type name, so it is written without quotes and never stored as a
                            // large-string reference.
                            var f = supplier.FormatterFor(ft);
                            _append(field.Name + "=");
                            f.Format(fieldValue, supplier);
                            _appendLine(",");
                        }
                    }

                    var properties = t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // A type with fields but no properties still gets this note; the return passes
                    // through the finally block, which closes the brace.
                    if (properties.Length == 0) {
                        _prefix();
                        _append("(No browsable properties for " + t.FullName + ")");
                        return;
                    }

                    foreach(var prop in properties) {
                        _prefix();
                        var pt = prop.PropertyType;

                        // Ignored property types are reported before the DebugLogExclude check, so
                        // such a property shows the ignored-type message.
                        if ((message = _ignoredTypeMessage(pt)) != null) {
                            _appendLine(prop.Name + "=" + message + ",");
                            continue;
                        }

                        if (prop.HasAttribute<DebugLogExcludeAttribute>()) {
                            _appendLine(prop.Name + "=" + EXCLUDE_ATTRIBUTE_DEFINED);
                            continue;
                        }

                        #region propValue determination/assignment
                        object propValue = null;
                        try {
                            // Indexer properties need arguments, so GetValue with null arguments
                            // throws for them and they are written as an error note.
                            propValue = prop.GetValue(item, null);
                        } catch(InvalidOperationException e) when (e.Message == "The calling thread cannot access this object because a different thread owns it.") {
                            try {
                                UiSyncContext.OnUI(x => {
                                    propValue = prop.GetValue(item, null);
                                });
                            } catch(Exception ex) {
                                _appendLine(prop.Name + "=(Error getting value: " + ex.Message + "),");
                                continue;
                            }
                        } catch(Exception ex) {
                            _appendLine(prop.Name + "=(Error getting value: " + ex.Message + "),");
                            continue;
                        }
                        #endregion

                        if (propValue == null) {
                            _appendLine(prop.Name + "=" + NULL + ",");
                            continue;
                        }

                        // As with fields, the declared property type picks the formatter.
                        var f = supplier.FormatterFor(pt);

                        _append(prop.Name + "=");
                        f.Format(propValue, supplier);
                        _appendLine(",");
                    }
                } finally {
                    _depthDecrease();
                    _trimEnd();
                    _appendLine();
                    _endObject();
                    supplier.CallTreeRemove(item);
                }
            }
        }

        /// <summary>
        ///     Handles the formatting of XmlNode objects.
        /// </summary>
        /// <param name="item">The object to format</param>
        /// <param name="supplier">Method collection to find suitable formatters</param>
        private void _formatXmlNode(object item, FormatterSupplier supplier) {
            var xml = (System.Xml.XmlNode)item;
            _append(xml.OuterXml);
        }

        /// <summary>
        ///     Check for message used for object types that have been ignored
        /// </summary>
        /// <param name="t">The type to check</param>
        /// <returns></returns>
        private string _ignoredTypeMessage(Type t) {
            // The root type is exempt here as well, so fields and properties of the root's own
            // type are also expanded.
            if (_requestSourceType == t)
                return null;

            // Checks run in this order: exclusion attribute on the type, then assignability to
            // _ignoreTypes, then exact name, then name prefix; the first match decides the
            // message.
            if (t.HasAttribute<DebugLogExcludeAttribute>())
                return EXCLUDE_ATTRIBUTE_DEFINED;

            foreach(var type in _ignoreTypes) {
                if (type.IsAssignableFrom(t))
                    return "(Ignored type: " + type.Namespace + "." + type.Name + ")";
            }

            return _ignoreTypesByName.Contains(t.FullName) || _ignoreTypesByPrefix.Any(x => t.FullName.StartsWith(x))
                ? "(Ignored type: " + t.FullName + ")"
                : null;
        }

        /// <summary>
        ///     Appends the large string references
        /// </summary>
        private void _insertLargeStringReferences() {
            // Writes nothing when no string was stored.
            if (_largeStringCache.Count == 0)
                return;

            _appendLine();
            _appendLine();
            _appendLine("String references:");
            // Each entry is written as "[StringRef_n]=" followed by the quoted string and a blank
            // line; clearing the cache afterwards restarts the numbering at 0 for the next call.
            for(var i = 0; i < _largeStringCache.Count; i++) {
                _appendLine(string.Format("[StringRef_{0}]={1}", i, _largeStringCache[i]));
                _appendLine();
            }

            _largeStringCache.Clear();
        }

        /// <summary>
        ///     Appends the desired number of tabs based on current 'column depth'
        /// </summary>
        private void _prefix() { _sb.Append(new string('\t', _tabDepth)); }

        /// <summary>
        ///     Registers formatters for known object types
        /// </summary>
        private void _registerDefaultFormatters() {
            // Order matters because lookup runs from last to first. The reflection catch-all comes
            // first, so it is the fallback, and the length guard comes last, so it overrides
            // everything once the buffer passes MaxLength. XmlNode is enumerable, and its later
            // registration makes it print OuterXml instead of a list of children.
            _supplier = new FormatterSupplier();
            _supplier.Register(
                (x) => true,
                _formatViaReflection);
            _supplier.Register(
                (x) => typeof(IEnumerable).IsAssignableFrom(x),
                _formatIenumerable);
            _supplier.Register(
                (x) => x == typeof(String),
                _formatString);
            _supplier.Register(
                (x) => x == typeof(NonSerializableDataWrapper),
                _formatNonSerializableDataObject);
            _supplier.Register(
                (x) => typeof(System.Xml.XmlNode).IsAssignableFrom(x),
                _formatXmlNode);
            // This predicate ignores the type and reads the buffer length at lookup time.
            _supplier.Register(
                (x) => _sb.Length > MaxLength,
                _formatOutOfCharacters);
        }

        /// <summary>
        ///     Handles the formatting of how the object starts.
        /// </summary>
        private void _startObject() {
            _prefix();
            _append("{");
        }

        /// <summary>
        ///     Remove unwanted content from the last formatted line.
        /// </summary>
        private void _trimEnd() {
            // Stops at the first character not in _trimChars, or when the buffer is empty.
            while (_sb.Length != 0 && _trimChars.Contains(_sb[_sb.Length - 1]))
                _sb.Length--;
        }
        #endregion
    }
}
