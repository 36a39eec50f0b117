/*
 * Extension methods that search the WPF visual tree. FindChildOfType returns the first match
 * depth-first and counts the start object itself. FindChildren lazily yields matching descendants
 * but never the start object.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace NorroTec.Util
{
  public static class UiUtil
  {
    /// <summary>
    /// Searches recursively for the first DependencyObject of type T, starting with the object itself and then its visual children
    /// </summary>
    /// <param name="me"></param>
    /// <returns></returns>
    public static T FindChildOfType<T>(this DependencyObject me) where T : DependencyObject
    {
      // The start object itself can be the result.
      var tVal = me as T;
      if (tVal != null)
        return tVal;
      // Depth-first: the first child's whole subtree is searched before the second child is looked
      // at. An element whose template is not yet applied has no visual children, so the result is
      // null.
      for (var i = 0; i < VisualTreeHelper.GetChildrenCount(me); i++)
      {
        var child = VisualTreeHelper.GetChild(me, i);
        var result = FindChildOfType<T>(child);
        if (result != null)
          return result;
      }
      return null;
    }

    public static IEnumerable<T> FindChildren<T>(this DependencyObject me, bool recurse)
    where T : DependencyObject
    {
      // Lazy: the tree is read as the caller iterates, not when the method is called.
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(me); i++)
      {
        var child = VisualTreeHelper.GetChild(me, i);
        var childT = child as T;
        if (childT != null)
        {
          yield return childT;
        }

        // A match's own children are searched too, so nested matches are all yielded, each parent
        // before its children.
        if (recurse)
        {
          foreach (var t in child.FindChildren<T>(true))
          {
            yield return t;
          }
        }
      }
    }
  }
}
