/*
 * Opens the vaccine edit form modally, either for a search result or for an existing historical
 * immunization, with a new view model as its context, and blocks until the form closes. The
 * outcome comes from the view model: None when the form was not saved, Immunization for a current
 * or historical status, and Refusal for a not-done status. The historical overload also attaches
 * its view model to any exception before rethrowing it.
 */
using System;
using NorroTec.Base;
using NorroTec.Enums;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.ViewModel;
using System.Windows;
using RENSAVIO.Common.Extensions;

namespace NorroTec.View
{
  public partial class VaccineEditView : BaseDialogView
  {
    public VaccineEditView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Present the Vaccine Edit Form with the selected vaccine pre-filled or null for a 'new' or 'not done' entry
    /// </summary>
    /// <param name="searchResult">The seelcted vaccine to edit/create or null for a 'new' or 'not done' entry</param>
    /// <param name="ds"></param>
    /// <param name="owner"></param>
    /// <returns></returns>
    public static AddResultType Present(VaccineSearchResult searchResult, DesignSettings ds, Window owner = null)
    {
      var form = new VaccineEditView();
      var vm = new VaccineEditViewModel(searchResult, ds);
      // The context is set before ShowDialog, so bindings see the view model when the form opens.
      form.Context = vm;

      if (owner != null)
        form.Owner = owner;
      else
        form.AttachToProcessMainWindow();
      form.ShowDialog();

      // Closing without saving counts as a cancel, and the status is not checked.
      if (!vm.Saved)
        return AddResultType.None;
      switch (vm.SelectedVaccineStatus)
      {
        case VaccineStatus.Current:
        case VaccineStatus.Historical:
          return AddResultType.Immunization;
        case VaccineStatus.NotDone:
          return AddResultType.Refusal;
        default:
          // A VaccineStatus value with no case here throws instead of being treated as a result.
          throw new NotImplementedException($"Unrecognized VaccineStatus type '{vm.SelectedVaccineStatus}'");
      }
    }
    
    /// <summary>
    /// Present the Vaccine Edit Form with the selected vaccine pre-filled or null for a 'new' or 'not done' entry
    /// </summary>
    /// <param name="item">The seelcted vaccine to edit/create or null for a 'new' or 'not done' entry</param>
    /// <param name="ds"></param>
    /// <param name="owner"></param>
    /// <returns></returns>
    public static AddResultType Present(HistoricalImmunization item, DesignSettings ds, Window owner = null)
    {
      var form = new VaccineEditView();
      var vm = new VaccineEditViewModel(item, ds);
      try
      {
        form.Context = vm; 
        if (owner != null)
          form.Owner = owner;
        else 
          form.AttachToProcessMainWindow();
        form.ShowDialog();

        if (!vm.Saved)
          return AddResultType.None;
        switch (vm.SelectedVaccineStatus)
        {
          case VaccineStatus.Current:
          case VaccineStatus.Historical:
            return AddResultType.Immunization;
          case VaccineStatus.NotDone:
            return AddResultType.Refusal;
          default:
            throw new NotImplementedException($"Unrecognized VaccineStatus type '{vm.SelectedVaccineStatus}'");
        }
      }
      catch (Exception ex)
      {
        // Adds the view model to the exception's data, and the bare throw keeps the original stack
        // trace.
        ex.AddData(vm);
        throw;
      }
    }
  }
}
