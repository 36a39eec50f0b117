/*
 * Specializes the provider search dialog logic so that lookups query ordering providers only.
 * Search text handling, result selection, Enter-key behavior and closing are all inherited
 * unchanged from ProviderSearchViewModel.
 */
using System;
using System.Collections.Generic;
using NorroTec.Interface.View;
using NorroTec.Model;
using NorroTec.Repository;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;

namespace NorroTec.ViewModel
{
    /// <summary>
    /// Viewmodel for an ordering provider search
    /// </summary>
    public class OrderingProviderSearchViewModel : ProviderSearchViewModel
    {
        #region Construction

        public OrderingProviderSearchViewModel(ISearchView parent, string searchTerm = "")
            : base(parent, searchTerm)
        {
        }

        #endregion //Construction

        #region Actions

        /// <summary>
        /// Follows the same error rule as the base lookup: a failed query is reported to the user
        /// and yields an empty list, so the results are never left null.
        /// </summary>
        protected override List<Provider> _performLookup(string searchText)
        {
            try
            {
                return ImmunizationRepo.SearchOrderingProviders(searchText);
            }
            catch (Exception e)
            {
                e.AddData("searchText", searchText);
                MessageService.ErrorMessage(e, "Error during search");
            }
            return new List<Provider>();
        }

        #endregion //Actions
    }
}
