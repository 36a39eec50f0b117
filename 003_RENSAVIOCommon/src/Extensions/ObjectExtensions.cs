/*
 * Extension members on numbers, collections, disposable and COM objects, attribute providers,
 * windows and the host's context objects. Disposal helpers swallow and log failures.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using CSS_Encounter;
using CSS_Patient;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Threading;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Extensions
{
    public static class ObjectExtensions
    {
        public static int Clamp(this int value, int lo, int hi) => Utility.EnforceRange(value, lo, hi);

        /// <summary>
        /// Disposes the object and logs a failure. With otherThread, a call made off the UI thread
        /// is queued to the UI thread, where the object was made.
        /// </summary>
        public static void TryDispose(this IDisposable d, bool otherThread = false)
        {
            if (otherThread && !UiSyncContext.IsUiAccess && UiSyncContext.IsInitialized) {
                UiSyncContext.OnUIQueue(() => d.TryDispose());
                return;
            }
            try {
                d?.Dispose();
            } catch (Exception x) {
                LogService.Error(x, $"Error disposing {d.GetType().Name}");
            }
        }

        /// <summary>
        /// Disposes a disposable object, or releases a COM object's runtime wrapper.
        /// </summary>
        public static void DisposeOrRelease(this object o)
        {
            if (o is IDisposable d) d.Dispose();
            else if (o != null && Marshal.IsComObject(o)) Marshal.ReleaseComObject(o);
        }

        public static T GetAttribute<T>(this ICustomAttributeProvider p, bool inherit = true) where T : Attribute
            => (T)p.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();

        public static bool HasAttribute<T>(this ICustomAttributeProvider p, bool inherit = true) where T : Attribute
            => p.IsDefined(typeof(T), inherit);
    }

    public static class CollectionExtensions
    {
        public static ObservableCollection<T> AsObservable<T>(this IEnumerable<T> items) => new ObservableCollection<T>(items);

        public static void AddRange<T>(this ObservableCollection<T> c, IEnumerable<T> items)
        {
            foreach (var i in items) c.Add(i);
        }

        public static int RemoveAll<T>(this ObservableCollection<T> c, Func<T, bool> match)
        {
            var remove = c.Where(match).ToArray();
            foreach (var i in remove) c.Remove(i);
            return remove.Length;
        }

        public static BindingList<T> ToBindingList<T>(this IEnumerable<T> items) => new BindingList<T>(items.ToList());

        public static void AddOnce<T>(this List<T> list, T item)
        {
            if (!list.Contains(item)) list.Add(item);
        }
    }

    public static class WindowExtensions
    {
        public static void AttachToProcessMainWindow(this Window wnd) => ProgramContext.SetProcessMainWindowAsOwner(wnd);
    }

    public static class ContextExtensions
    {
        public static bool IsSelected(this ICSS_Patient patient) => patient.Handle > 0;

        public static bool IsSelected(this ICSS_Encounter encounter) => encounter.Handle > 0;
    }
}
