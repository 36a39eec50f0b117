/*
 * What a search dialog reads from its view model.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace NorroTec.Interface.ViewModel
{
    /// <summary>
    /// T is one result's type; SearchResults is an ObservableCollection, so a bound list follows
    /// each new search as rows are added or cleared.
    /// </summary>
    public interface ISearchViewModel<T>
    {
        bool Canceled { get; }
        T SelectedSearchResult { get; }
        string SearchText { get; set; }
        ICommand ExecuteSearchCommand { get; }
        /// <summary>
        /// It has the same name and type as ISaveCommandProvider's member, so one property can
        /// serve both interfaces.
        /// </summary>
        ICommand SaveCommand { get; }
        ObservableCollection<T> SearchResults { get; }
        int SelectedResultIndex { get; set; }
        bool ItemManuallySelected { get; set; }
    }
}
