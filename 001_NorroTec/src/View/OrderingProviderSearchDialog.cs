/*
 * A provider search dialog that uses an OrderingProviderSearchViewModel as its context; when given
 * a term, it fills the search box and runs the search at once.
 */
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using NorroTec.Converters;
using NorroTec.Util;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;

namespace NorroTec.View
{
    public class OrderingProviderSearchDialog : ProviderSearchDialog
    {
        #region Constructors

        public OrderingProviderSearchDialog(Window owner)
        {
            // With no owner window given, the dialog attaches to the process's main window.
            if (owner != null)
                Owner = owner;
            else
                this.AttachToProcessMainWindow();
            InitializeComponent();
            tbSearchText.Focus();

            _vm = new OrderingProviderSearchViewModel(this, "");
            Context = _vm;
        }

        /// <summary>
        /// Chaining to the owner constructor creates _vm before it is used below; a null term skips
        /// the search, while an empty string still runs one.
        /// </summary>
        public OrderingProviderSearchDialog(string searchTerm, Window owner = null) : this(owner)
        {
            if (searchTerm != null)
            {
                _vm.SearchText = searchTerm;
                tbSearchText.Text = searchTerm;
                tbSearchText.SelectAll();
                _vm.ExecuteSearchCommand.Execute(searchTerm);
            }
        }

        #endregion Constructors
    }
}
