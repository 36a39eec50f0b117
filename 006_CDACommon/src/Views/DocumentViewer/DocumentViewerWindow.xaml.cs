/*
 * Hosts the document viewer control for one clinical document, showing either every section or
 * just one, through a FlatCcda that serves as the viewer's data context. Validation runs off the
 * UI thread through DocumentValidator. While it runs, the window shows a placeholder page and
 * mutes its controls behind an overlay. When the report comes back on the captured synchronization
 * context, the window returns the browser to its previous address. The first report is cached, so
 * later Validate clicks reuse it, and two commands save or reset the section display preferences
 * held by the FlatCcda.
 */
using CDACommon.Document;
using CDACommon.Service.SectionPreference;
using CDACommon.ViewModel;
using CDACommon.Validation;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.Util;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace CDACommon.Views.DocumentViewer
{
    /// <summary>
    /// Interaction logic for DocumentViewerWindow.xaml
    /// </summary>
    public partial class DocumentViewerWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Source for validation, for Copy XML and for the flattened view.
        /// </summary>
        private ICdaDocument _document = default(ICdaDocument);
        
        /// <summary>
        /// Flattened view bound to the viewer; its Preferences object is what the save and reset
        /// commands persist.
        /// </summary>
        private FlatCcda _flatDoc = default(FlatCcda);

        /// <summary>
        /// Null until the first validation callback; after that, Validate shows this report instead
        /// of validating again, so one report serves the window's whole lifetime.
        /// </summary>
        private ValidationReport _validationReport = default(ValidationReport);

        //---------------------------------------------------------------------
        // SingleSectionMode
        //---------------------------------------------------------------------
        private bool _singleSectionMode = false;
        /// <summary>
        /// Raises PropertyChanged so bindings on the window follow it; only the section constructor
        /// sets it to true.
        /// </summary>
        public bool SingleSectionMode
        {
          get { return _singleSectionMode; }
          set 
          {
            _singleSectionMode = value;
            NotifyPropertyChanged("SingleSectionMode");
          }
        }

        //---------------------------------------------------------------------
        // Constructors
        //---------------------------------------------------------------------
        /// <summary>
        /// Constructs a new DocumentViewerWindow for the specified document.
        /// </summary>
        /// <param name="document">The ICdaDocument to view.</param>
        public DocumentViewerWindow(ICdaDocument document)
        {
            InitializeComponent();
            // Done by both document constructors; the designer constructor skips it.
            RENSAVIO.Common.Service.Message.MessageService.RegisterHostWindow(this);

            //use the all section layout
            _document = document;

            //disable validation if we can't/shouldn't validate this document
            if (!DocumentValidator.CanValidate(_document))
                btnValidate.Visibility = Visibility.Hidden;

            //assign the DocumentFlattener to the window data context
            _flatDoc = new FlatCcda(_document, null);
            // A null section is passed here, which the single-section constructor replaces with a
            // real section name.
            ctlViewer.DataContext = _flatDoc;
        }
        /// <summary>
        /// <para>Constructs a new DocumentViewerWindow for the specified document
        /// displaying only the information from the specified section.</para>
        /// </summary>
        /// <param name="document">CCD document to view.</param>
        /// <param name="section">Use a DocumentSections constant.</param>
        public DocumentViewerWindow(ICdaDocument document, string section)
        {
            InitializeComponent();
            RENSAVIO.Common.Service.Message.MessageService.RegisterHostWindow(this);

            // Set before the view is built so SingleSectionMode is already true when FlatCcda is
            // created for the one section below.
            SingleSectionMode = true;
            
            _document = document;

            //assign the DocumentFlattener to the window data context
            _flatDoc = new FlatCcda(document, section);
            ctlViewer.DataContext = _flatDoc;
        }

        /// <summary>
        /// Leaves _document and _flatDoc null, so buttons and commands on such an instance have
        /// nothing to act on.
        /// </summary>
        [Obsolete("Intended for XAML designer use only")]
        public DocumentViewerWindow()
        {
            InitializeComponent();
        }

        #region private methods
        private void btnValidate_Click(object sender, RoutedEventArgs e)
        {
            // A cached report is shown again, so no second validation is queued; a skipped one
            // (not validated) is validated again instead of being shown as valid.
            if (_validationReport != null && !_validationReport.IsValidationSkipped)
            {
                ShowValidationReport(_validationReport);
                return;
            }

            //clear and mute the view
            string documentPath = ctlViewer.Webctl.Address;
            // Captured before navigating to the placeholder so the callback and the catch block
            // can return the browser to the document.
            try
            {
                // Muting comes first so the user can't click again or close the window while the
                // request is pending.
                SetMuted(true);

                ctlViewer.Webctl.NavigateToString(ValidatingMessage);

                // Taken on the UI thread so the validator can marshal the callback back here with
                // Send.
                System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;

                DocumentValidator.QueueValidation(_document, context, 
                  (ValidationReport report) =>
                  {
                      // Cached even when the window has closed, since the report is valid
                      // regardless of the view.
                      _validationReport = report;

                      //validation will return asynchronously -
                      //navigate back to the document and check that the window is still alive
                      if (IsVisible)
                      {
                          // The IsVisible check skips navigation and dialogs if the window was
                          // closed while validation ran.
                          ctlViewer.Webctl.Navigate(documentPath);

                          // A skipped report restores the view without opening any dialog.
                          if (!report.IsValidationSkipped)
                            ShowValidationReport(report);

                          SetMuted(false);
                      }
                  });
            }
            catch (Exception ex)
            {
                // If queuing itself throws, no callback will arrive, so the view is restored here.
                MessageService.ErrorMessage(ex, "Error in DocumentViewerWindow.btnValidate_Click");

                ctlViewer.Webctl.Navigate(documentPath);
                SetMuted(false);
            }
        }
        /// <summary>
        /// Unlike btnValidate_Click, this neither reads nor stores _validationReport: each call
        /// goes to the remote validator and always shows the result.
        /// </summary>
        private void btnApiValidate_Click(object sender, RoutedEventArgs e)
        {
            //clear and mute the view
            string documentPath = ctlViewer.Webctl.Address;
            try
            {
                SetMuted(true);

                ctlViewer.Webctl.NavigateToString(ValidatingMessage);

                System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;

                DocumentValidator.ApiValidate(_document, context,
                  (ValidationReport report) => {

                    //validation will return asynchronously -
                    //navigate back to the document and check that the window is still alive
                    if (IsVisible)
                    {
                        ctlViewer.Webctl.Navigate(documentPath);
                        // A failed call (already reported) comes back skipped: nothing to show.
                        if (!report.IsValidationSkipped)
                            ShowValidationReport(report);
                        SetMuted(false);
                    }

                 });
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error Generating API Validation Report");

                ctlViewer.Webctl.Navigate(documentPath);
                SetMuted(false);
            }
        }
        private void ShowValidationReport(ValidationReport report)
        {
            // A report with neither errors nor warnings gets a short message instead of the
            // results dialog.
            if (!report.HasErrors && !report.HasWarnings)
            {
                MessageService.InfoMessage("There are no errors or warnings for this document.", 
                  "Document is valid");
                return;
            }
            
            ValidationResultsView resultsView = new ValidationResultsView();
            resultsView.DataContext = report;
            // The dialog is owned by this window's own Owner, not by the viewer window.
            resultsView.Owner = Owner;
            resultsView.ShowDialog();
        }
        /// <summary>
        /// The overlay grid sits at ZIndex 1 above the DockPanel; WindowStyle.None removes the
        /// title bar and its close button while muted, so every path that mutes must later call
        /// SetMuted(false).
        /// </summary>
        void SetMuted(bool mute)
        {
            Visibility visibility = mute ? 
              Visibility.Visible : Visibility.Collapsed;

            grdMuteView.Visibility = visibility;
            btnClose.IsEnabled = !mute;
            btnValidate.IsEnabled = !mute;
            btnCopyXml.IsEnabled = !mute;
            ctlViewer.IsEnabled = !mute;
            WindowStyle = (mute) ? WindowStyle.None : WindowStyle.SingleBorderWindow;
        }

        private void btnCopyXml_Click(object sender, RoutedEventArgs e)
        {
            // Copies the document's SourceXml unchanged.
            Clipboard.SetText(_document.SourceXml);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs however the window closes, including from the title bar.
            ctlViewer?.Dispose();
        }
        #endregion
        #region command relays
        ICommand _savePreferencesCommand = null;
        /// <summary>
        /// Created once on first access and always enabled; it saves the preferences as they stand
        /// now.
        /// </summary>
        public ICommand SavePreferencesCommand => _savePreferencesCommand 
          ?? (_savePreferencesCommand = new CommandRelay(
            (x) =>
            {
                SectionPreferencePersistence.SavePreferences(_flatDoc.Preferences);
            },
            (x) => { return true; }
        ));

        ICommand _resetPreferencesCommand = null;
        public ICommand ResetPreferencesCommand => _resetPreferencesCommand
          ?? (_resetPreferencesCommand = new CommandRelay(
            (x) =>
            {
                //inform the user
                InteractionResult result = MessageService.Ask(
                    "Are you sure you wish to reset your CCDA display preferences?",
                    QuestionType.OkCancel, "Reset Preferences");

                // Any answer other than OK, Cancel included, leaves the preferences untouched.
                if (result != InteractionResult.Ok)
                    return;

                //reset user preferences
                UserSectionPreferences preferences = new UserSectionPreferences();
                // The state is rebuilt from fresh default preferences, then whatever FlatCcda now
                // holds is saved, so the reset also persists.
                _flatDoc.RecalculateState(preferences);
                SectionPreferencePersistence.SavePreferences(_flatDoc.Preferences);
            },
            (x) => { return true; }
        ));
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Placeholder page loaded with NavigateToString during validation, centering a heading
        /// both ways with table-cell layout.
        /// </summary>
        private const string ValidatingMessage = @"<!DOCTYPE html>
<html>
  <head>
    <style>
      html {
        position: absolute;
        left: 0;
        top: 0;
        right: 0;
        bottom: 0;
        min-width: 100vh;
        min-height: 100vh;
        overflow: hidden;
      }
      body {
        display: table;
        background-color: #efeff1;
        width: 100%;
        height: 100%;
        overflow: hidden;
      }
      .centered {
        display: table-cell;
        vertical-align: middle;
        text-align: center;
      }
      .centered h1, .centered h3 {
        display: inline-block;
        color: #336291;
      }
    </style>
  </head>
  <body>
    <div class='centered'>
      <h1>Validating Document</h1>
      <p/>
      <h3>Please Wait...</h3>
    </div>
  </body>
</html>";
    }
}
