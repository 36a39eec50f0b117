/*
 * A search dialog that scrolls its result list to a row.
 */
namespace NorroTec.Interface.View
{
    public interface ISearchView : IDialogView
    {
        void ScrollResultsToItemAtIndex(int index);
    }
}
