/*
 * Fills a ListBox with one item per value of an enum type, under the control's own rules. Setting
 * EnumType, or changing ReverseSort, builds an EnumSelectorItem for each enum value. Each item is
 * labelled with its Description attribute or its name and ordered by the type's SortEnumBy
 * attribute, and the resulting array becomes the base ItemsControl.ItemsSource. A Filter, when
 * set, gets that array and runs its delegate over every item, and again whenever the list is
 * rebuilt. ReverseSort may change before EnumType has a value; the list is then built, in that
 * order, once EnumType is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.UI.Controls
{
	/// <summary>
	/// Interaction logic for EnumSelector.xaml
	/// </summary>
	public partial class EnumSelector:ListBox
	{
		public static readonly DependencyProperty FilterProperty=
			DependencyProperty.Register("Filter",typeof(EnumSelectorFilter),typeof(EnumSelector),new PropertyMetadata(null,_handleFilterChanged));

		public static readonly DependencyProperty EnumTypeProperty=
			DependencyProperty.Register("EnumType",typeof(Type),typeof(EnumSelector),new PropertyMetadata(null,_handleEnumTypeChanged));

		/// <summary>
		/// Hides the inherited ItemsSource behind a separate property with the same name. Using it
		/// in code is a compile error, and its change handler throws if it is ever set, so items
		/// come only from EnumType.
		/// </summary>
		[Obsolete("Assign an enumerable type to the EnumType property instead.",true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static readonly DependencyProperty ItemsSourceProperty=
			DependencyProperty.Register("ItemsSource",typeof(IEnumerable),typeof(EnumSelector),new PropertyMetadata(null,_handleItemsSourceChanged));

		public static readonly DependencyProperty ReverseSortProperty=
			DependencyProperty.Register("ReverseSort",typeof(bool),typeof(EnumSelector),new PropertyMetadata(false,_handleEnumTypeChanged));

		public EnumSelector()
		{
			InitializeComponent();
		}

		public Type EnumType
		{
			get { return (Type)GetValue(EnumTypeProperty); }
			set { SetValue(EnumTypeProperty,value); }
		}

		public EnumSelectorFilter Filter
		{
			get { return (EnumSelectorFilter)GetValue(FilterProperty); }
			set { SetValue(FilterProperty,value); }
		}

		public bool ReverseSort
		{
			get { return (bool)GetValue(ReverseSortProperty); }
			set { SetValue(ReverseSortProperty,value); }
		}

		[Obsolete("Assign an enumerable type to the EnumType property instead.",true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty,value); }
		}

		private string _getDescription(Type enumType,object value)
		{
			var descAttribute=enumType.GetField(value.ToString())
				.GetCustomAttributes(typeof(DescriptionAttribute),false)
				.FirstOrDefault() as DescriptionAttribute;
			return descAttribute?.Description ?? value.ToString();
		}

		private static void _handleEnumTypeChanged(DependencyObject sender,DependencyPropertyChangedEventArgs e)
		{
			var me=(EnumSelector)sender;
			var newType=(Type)me.GetValue(EnumTypeProperty);
			if(newType==null && e.Property==ReverseSortProperty) return;
			if(newType==null) throw new ArgumentNullException("EnumType");

			//support nullable enums
			var underlyingType=Nullable.GetUnderlyingType(newType) ?? newType;
			if(!underlyingType.IsEnum) throw new ArgumentException("Can only assign enum types");

			//get the values assigned to the new type
			var itemSource=Enum.GetValues(underlyingType)
				.Cast<object>()
				.Select(x => new EnumSelectorItem(x,me._getDescription(underlyingType,x)));
			//sort the values
			var sortedSource=_sort(itemSource,underlyingType,(bool)sender.GetValue(ReverseSortProperty));

			//assign the values
			((ItemsControl)me).ItemsSource=sortedSource.ToArray();

			// The cast above writes the array to the base ItemsControl.ItemsSource, which bypasses
			// the hidden property and its throwing handler. The filter still points at the old
			// array, so it is handed the new one and rerun.
			_handleFilterChanged(sender,e);
		}

		private static void _handleFilterChanged(DependencyObject o,DependencyPropertyChangedEventArgs e)
		{
			var me=(EnumSelector)o;

			var newFilter=(EnumSelectorFilter)me.GetValue(FilterProperty);
			if(newFilter==null) return;

			// The array written by the type handler implements ICollection<EnumSelectorItem>.
			// Before EnumType is set the source is null, and the filter waits until a list exists.
			var itemSource=me.GetValue(ItemsControl.ItemsSourceProperty) as ICollection<EnumSelectorItem>;
			if(itemSource!=null) newFilter.SetTarget(itemSource);
		}

		private static void _handleItemsSourceChanged(DependencyObject sender,DependencyPropertyChangedEventArgs e)
		{
			throw new InvalidOperationException("Do not use the ItemsSource property on an EnumSelector control. Instead, set the desired enum type to the EnumType property.");
		}

		//This might have issues with nullable enums
		private static IEnumerable<EnumSelectorItem> _sort(IEnumerable<EnumSelectorItem> items,Type enumType,bool reverse)
		{
			//get our sorting options
			var sortOptions=enumType.GetCustomAttributes(typeof(SortEnumByAttribute),false)
				.FirstOrDefault() as SortEnumByAttribute;
			// Without a SortEnumBy attribute the items keep the Enum.GetValues order, and
			// ReverseSort has no effect.
			if(sortOptions==null) return items;

			IOrderedEnumerable<EnumSelectorItem> sortedItems;
			switch(sortOptions.SortBy) {
				case EnumSortField.Value:
					// The value is an enum, which compares by its numeric value: members Beta=1 and
					// Alpha=2 come out as Beta, Alpha.
					sortedItems=items.OrderBy(x => x.Value);
					break;
				case EnumSortField.Description:
					sortedItems=items.OrderBy(x => x.Description);
					break;
				case EnumSortField.SortOrder:
					// Members without a SortOrder attribute get uint.MaxValue and land after all
					// indexed members. OrderBy is stable, so ties keep their Enum.GetValues order
					// until a reverse flips everything.
					sortedItems=items.OrderBy(x => enumType
						.GetMember(x.Value.ToString())[0]
						.GetCustomAttributes(typeof(SortOrderAttribute),false)
						.Cast<SortOrderAttribute>()
						.FirstOrDefault()
						?.Index ?? uint.MaxValue);
					break;
				default:
					throw new NotImplementedException(string.Format("Unrecognized {0} value: {1}",nameof(EnumSortField),sortOptions.SortBy));
			}

			//reverse the sort if necessary
			return reverse ? sortedItems.Reverse() : sortedItems;
		}
	}

	/// <summary>
	/// Holds a per-item callback and the collection it was last pointed at. Callers change whatever
	/// state the callback reads, then call RequestRefilter to run it over every item again.
	/// </summary>
	public class EnumSelectorFilter
	{
		public delegate void EnumItemFilter(EnumSelectorItem item);

		private readonly EnumItemFilter _filter;
		private ICollection<EnumSelectorItem> _target;

		public EnumSelectorFilter(EnumItemFilter filter)
		{
			_filter=filter;
		}

		public void SetTarget(ICollection<EnumSelectorItem> items)
		{
			_target=items;
			RequestRefilter();
		}

		public void RequestRefilter()
		{
			if(_target==null) return;
			foreach(var item in _target) _applyFilter(item);
		}

		private void _applyFilter(EnumSelectorItem item)
		{
			_filter(item);
		}
	}
}
