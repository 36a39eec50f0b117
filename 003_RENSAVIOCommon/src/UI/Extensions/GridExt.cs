/*
 * Attached ColumnDefs and RowDefs string properties that rebuild a Grid's column or row
 * definitions from a compact list. Each change callback clears the existing definitions, splits
 * the string and converts every token with the shared GridLengthConverter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RENSAVIO.Common.UI.Extensions
{
  public class GridExt : DependencyObject
  {
    /// <summary>
    /// NotDataBindable means the value can't be set through a binding, so it is written as a
    /// literal in markup.
    /// </summary>
    public static readonly DependencyProperty ColumnDefsProperty =
      DependencyProperty.RegisterAttached("ColumnDefs", typeof(string), typeof(GridExt), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.NotDataBindable, _handleColumnDefinitions));

    public static readonly DependencyProperty RowDefsProperty =
      DependencyProperty.RegisterAttached("RowDefs", typeof(string), typeof(GridExt), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.NotDataBindable, _handleRowDefinitions));

    [AttachedPropertyBrowsableForType(typeof(Grid))]
    public static void SetColumnDefs(Grid element, string value)
    {
      element.SetValue(ColumnDefsProperty, value);
    }

    [AttachedPropertyBrowsableForType(typeof(Grid))]
    public static string GetColumnDefs(Grid element)
    {
      return (string) element.GetValue(ColumnDefsProperty);
    }

    [AttachedPropertyBrowsableForType(typeof(Grid))]
    public static void SetRowDefs(Grid element, string value)
    {
      element.SetValue(RowDefsProperty, value);
    }

    [AttachedPropertyBrowsableForType(typeof(Grid))]
    public static string GetRowDefs(Grid element)
    {
      return (string) element.GetValue(RowDefsProperty);
    }

    private static void _handleColumnDefinitions(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var grid = (Grid) sender;
      // Clearing happens first, so a null or empty value leaves the grid with no definitions,
      // including any declared directly in markup.
      grid.ColumnDefinitions.Clear();
      var lengths = grid.GetValue(ColumnDefsProperty) as string;
      if (string.IsNullOrEmpty(lengths)) return;
      // Spaces and commas both separate tokens, so "Auto, *,2* 100" yields Auto, one star, two
      // stars and 100 pixels. An unparseable token throws from the converter.
      var colDefs = lengths.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (var st in colDefs) grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(st) });
    }

    private static void _handleRowDefinitions(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var grid = (Grid) sender;
      grid.RowDefinitions.Clear();
      // Reads the current value from the grid, which equals e.NewValue at this point.
      var lengths = grid.GetValue(RowDefsProperty) as string;
      if (string.IsNullOrEmpty(lengths)) return;
      var rowDefs = lengths.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (var st in rowDefs) grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength(st) });
    }

    public static GridLength ParseGridLength(string input)
    {
      // The converter is created on the first parse, whether a definitions callback or another
      // caller makes it.
      if (_gridLengthConverter == null) _gridLengthConverter = TypeDescriptor.GetConverter(typeof(GridLength));
      return (GridLength) _gridLengthConverter.ConvertFrom(input);
    }

    private static TypeConverter _gridLengthConverter;
  }
}
