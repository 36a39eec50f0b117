/*
 * A provider search view model that queries case managers and reuses the base class's result list,
 * selection and scrolling. It can be built without a view and bound later through AttachTo, which
 * is how the case record dialog opens it.
 */
using System;

using NorroTec.Interface.View;
using NorroTec.Model;
using NorroTec.ViewModel;
using NorroTec.Repository;

using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;


namespace NorroTec.ViewModel
{
    public class CaseManagerSearchViewModel : ProviderSearchViewModel
    {
        #region Construction
        public CaseManagerSearchViewModel(string searchTerm)
        {
            SearchText = searchTerm;
        }


        public CaseManagerSearchViewModel(ISearchView parent, string searchTerm = "")
            : base(parent, searchTerm)
        { }
        #endregion


        #region Methods

        public void AttachTo(ISearchView parent)
        {
            Parent  = parent;
            _dialog = parent;
        }


        /// <summary>
        /// A string argument overrides SearchText. Recording it as the last completed search lets
        /// Enter save rather than search again. On error the message is shown and the earlier
        /// results remain.
        /// </summary>
        protected override void _executeSearch(object obj)
        {
            try
            {
                var searchTerm = obj as string ?? SearchText;
                _lastCompletedSearch = searchTerm;
                SearchResults = ImmunizationRepo.SearchCaseManagers(searchTerm).AsObservable();
                _scrollToSearchTextMatch();
                ItemManuallySelected = false;
            }
            catch (Exception e)
            {
                e.AddData(this);
                MessageService.ErrorMessage(e, "Error during search");
            }
        }
        #endregion
    }
}
