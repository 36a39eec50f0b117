/*
 * Keeps a RadGridView's column order, visibility and sort in step with a preference list that
 * derived classes load, save and supply defaults for. AttachTo hooks the grid. Once the grid has
 * loaded, the saved list is applied. From then on, every sort, reorder or column visibility change
 * extracts the whole layout and saves it. Saves are skipped before that first apply, while
 * defaults are being reset, and between DeferSaveBegin and DeferSaveEnd. Dispose or another
 * AttachTo removes all handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using GridView=Telerik.Windows.Controls.GridView.GridViewDataControl;
using RENSAVIO.Common.Service.Message;

namespace EAndMWPF.Preferences
{
	public abstract class PreferenceServiceBase : IPreferenceService
	{
		protected RadGridView _linkedRGV;
		bool _deferSave = false;
		bool _pauseEventHandling = false;
		bool _preferencesInitialized = false;

		public abstract List<ColumnPreference> Load();
		public abstract void Save(IEnumerable<ColumnPreference> preferences);
		protected abstract List<ColumnPreference> _getDefaults();

		public virtual void ApplyPreferences(IEnumerable<ColumnPreference> preferences, RadGridView rgv)
		{
			try
			{
				// Layout entries are walked in order of their Index, and each one sets the
				// matching column's DisplayIndex and visibility. Sort entries are only those with
				// a nonzero Sort, taken in SortOrder sequence.
				var columnPrefs = preferences.OrderBy(x => x.Index).ToArray();
				var sortPrefs = preferences.Where(x => x.Sort != 0).OrderBy(x => x.SortOrder).ToArray();
				// Columns are matched on the string form of their Tag, and untagged ones are left
				// alone. Two columns sharing a Tag make ToDictionary throw, so nothing is applied.
				var columnLookup = rgv.Columns.Cast<GridViewColumn>().Where(x => x.Tag != null).ToDictionary(x => x.Tag.ToString(), x => x);
				foreach (var colPref in columnPrefs)
				{
					if (!columnLookup.TryGetValue(colPref.ColumnID, out var column))
						continue;
					column.DisplayIndex = colPref.Index;
					column.IsVisible = !colPref.Hidden;
				}
				rgv.SortDescriptors.Clear();
				// A stored list with no sorted column still gets the default sort.
				if (sortPrefs.Length == 0)
					sortPrefs = _getDefaults().Where(x => x.Sort != 0).OrderBy(x => x.SortOrder).ToArray();
				foreach (var sortPref in sortPrefs)
				{
					if (!columnLookup.TryGetValue(sortPref.ColumnID, out var column))
						continue;
					var rgvSorts = rgv.SortDescriptors;
					var rgvSort = new Telerik.Windows.Controls.GridView.ColumnSortDescriptor { Column = column };
					// A negative Sort means descending and a positive one means ascending.
					// Descriptors are added in order, so the first one becomes the primary sort.
					rgvSort.SortDirection = sortPref.Sort < 0 ? ListSortDirection.Descending : ListSortDirection.Ascending;
					rgvSorts.Add(rgvSort);
				}
			}
			catch(Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error applying E&M column preferences");
			}
		}
		public virtual void AttachTo(RadGridView rgv)
		{
			if (_linkedRGV != null)
				_unhookEvents();
			_linkedRGV = rgv;
			_hookEvents();
		}
		public void DeferSaveBegin()
		{
			_deferSave = true;
		}
		/// <summary>
		/// False drops the deferred changes. True extracts the current layout and saves it in one
		/// call.
		/// </summary>
		public void DeferSaveEnd(bool doSave = true)
		{
			_deferSave = false;
			if(doSave)
			{
				try
				{
					var prefs = ExtractPreferences(_linkedRGV);
					Save(prefs);
				}
				catch(Exception ex)
				{
					MessageService.ErrorMessage(ex, "Error handling E&M colum preference save deferral");
				}
			}
		}
		public void Dispose()
		{
			if (_linkedRGV == null)
				return;
			_unhookEvents();
		}
		public virtual List<ColumnPreference> ExtractPreferences(RadGridView rgv)
		{
			List<ColumnPreference> prefs;
			try
			{
				prefs = new List<ColumnPreference>(rgv.Columns.Count);
				var rgvSortColumns = rgv.SortDescriptors
					.Cast<Telerik.Windows.Controls.GridView.ColumnSortDescriptor>()
					.Select(x => x.Column)
					.ToList();
				var orderedColumns = rgv.Columns.Cast<GridViewColumn>().OrderBy(x => x.DisplayIndex);
				foreach (GridViewColumn col in orderedColumns)
				{
					// Untagged columns are skipped because ApplyPreferences could never match them
					// back.
					if (string.IsNullOrWhiteSpace(col.Tag?.ToString()))
						continue;
					// Sort is 1, -1 or 0 for ascending, descending or unsorted, and SortOrder is
					// the column's index in SortDescriptors. Sorting by TIME descending then CPT
					// ascending gives TIME Sort -1, SortOrder 0 and CPT Sort 1, SortOrder 1. The
					// primary column shares SortOrder 0 with unsorted ones, and the nonzero Sort
					// tells them apart.
					var colPref = new ColumnPreference
					{
						ColumnID = col.Tag.ToString(),
						DisplayName = col.Header?.ToString(),
						Index = col.DisplayIndex,
						Sort = col.SortingState == SortingState.None ? 0 : (col.SortingState == SortingState.Ascending ? 1 : -1),
						SortOrder = col.SortingState == SortingState.None || !rgvSortColumns.Contains(col) ? 0 : rgvSortColumns.IndexOf(col),
						Hidden = !col.IsVisible
					};
					prefs.Add(colPref);
				}
			}
			catch (Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error extracting E&M column preferences from the datagrid");
				// Any failure, such as a descriptor that is not a ColumnSortDescriptor, returns an
				// empty list.
				prefs = new List<ColumnPreference>();
			}
			return prefs;
		}
		public virtual void ResetAndSaveDefaults(RadGridView rgv)
		{
			try
			{
				// Applying defaults raises sort, reorder and visibility events. The flag keeps
				// those handlers from saving partial layouts, so the one Save below stores the
				// full defaults, and finally clears the flag even on error.
				_pauseEventHandling = true;
				var defaultPrefs = _getDefaults();
				ApplyPreferences(defaultPrefs, rgv);
				Save(defaultPrefs);
			}
			catch (Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error resetting and saving E&M column preferences");
			}
			finally
			{
				_pauseEventHandling = false;
			}
		}
		/// <summary>
		/// A grid that is already loaded gets the Loaded handler run at once with a null sender,
		/// which it resolves to _linkedRGV.
		/// </summary>
		protected void _hookEvents()
		{
			//need to wait until this machinery is loaded to do prefs, otherwise they get reset on load
			if (_linkedRGV.IsLoaded)
				_linkedRGV_Loaded(null, null);
			else
				_linkedRGV.Loaded += _linkedRGV_Loaded;

			_linkedRGV.Sorted += _linkedRGV_Sorted;
			_linkedRGV.ColumnReordered += _linkedRGV_ColumnReordered;
		}
		protected void _linkedRGV_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				var rgv = (RadGridView)sender ?? _linkedRGV;
				// Unsubscribing makes this run once per attach, even if the grid is loaded again.
				rgv.Loaded -= _linkedRGV_Loaded;
				var prefs = Load();
				ApplyPreferences(prefs, rgv);
				//hook up IsVisible to a dependency event handler because the GridViewColumn doesn't expose an event for it
				var prop_visiblity_descriptor = DependencyPropertyDescriptor.FromProperty(GridViewColumn.IsVisibleProperty, typeof(GridViewColumn));
				// Visibility listeners are added after the saved layout is applied, and the
				// initialized flag is set last, so applying it never saves. Only columns present
				// now are watched.
				foreach (var col in rgv.Columns)
					prop_visiblity_descriptor.AddValueChanged(col, _columnVisibilityChanged);
				_preferencesInitialized = true;
			}
			catch(Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error in E&M datagrid Loaded event handler");
			}
		}
		protected void _linkedRGV_Sorted(object sender, GridViewSortedEventArgs e)
		{
			if (!_preferencesInitialized || _pauseEventHandling || _deferSave)
				return;
			try
			{
				var rgv = (RadGridView)sender;
				var prefs = ExtractPreferences(rgv);
				Save(prefs);
			}
			catch(Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error handling sort event in E&M datagrid");
			}
		}

		void _columnVisibilityChanged(object sender, EventArgs e)
		{
			if (!_preferencesInitialized || _pauseEventHandling || _deferSave)
				return;
			try
			{
				var prefs = ExtractPreferences(_linkedRGV);
				Save(prefs);
			}
			catch (Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error handling column visibility change event in E&M datagrid");
			}
		}

		void _linkedRGV_ColumnReordered(object sender, GridViewColumnEventArgs e)
		{
			if (!_preferencesInitialized || _pauseEventHandling || _deferSave)
				return;
			try
			{
				var prefs = ExtractPreferences((RadGridView)sender);
				Save(prefs);
			}
			catch (Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error handling column reorder event in E&M datagrid");
			}
		}
		void _unhookEvents()
		{
			_preferencesInitialized = false;
			if (_linkedRGV == null)
				return;
			_linkedRGV.Loaded -= _linkedRGV_Loaded;
			_linkedRGV.Sorted -= _linkedRGV_Sorted;
			_linkedRGV.ColumnReordered -= _linkedRGV_ColumnReordered;
			var prop_visiblity_descriptor = DependencyPropertyDescriptor.FromProperty(GridViewColumn.IsVisibleProperty, typeof(GridViewColumn));
			foreach (var col in _linkedRGV.Columns)
				prop_visiblity_descriptor.RemoveValueChanged(col, _columnVisibilityChanged);
		}
	}
}
