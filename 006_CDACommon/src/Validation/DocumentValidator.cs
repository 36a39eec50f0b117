/*
 * Validates clinical documents away from the UI thread and always delivers the report through a
 * SynchronizationContext the caller supplies. QueueValidation puts work on a queue that one
 * background thread drains; that thread checks a command-line switch to choose between the remote
 * reference validator and local Schematron rules. ApiValidate skips the queue and always calls the
 * remote validator on a thread-pool thread. Failures on either path show an error and send back a
 * non-validatable report, so callbacks still run.
 */
using CDACommon.Validation.Validators;
using CDACommon.Document;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace CDACommon.Validation
{
  public static class DocumentValidator
  {
    /// <summary>
    /// Shared between callers on the UI thread and the single worker, hence the concurrent queue.
    /// </summary>
    static ConcurrentQueue<QueueItem> _queue = new ConcurrentQueue<QueueItem>();
    private class QueueItem
    {
      public QueueItem(ICdaDocument doc, SynchronizationContext context, Action<ValidationReport> validatedCallback)
      {
        Doc = doc;
        Context = context;
        ValidatedCallback = validatedCallback;
      }

      public ICdaDocument Doc { get; set; }
      public SynchronizationContext Context { get; set; }
      public Action<ValidationReport> ValidatedCallback { get; set; }
    }

    /// <summary>
    /// Only one worker exists at a time; EnsureSetup starts a new one whenever the last one has
    /// exited.
    /// </summary>
    private static Thread _validationThread = null;
    private static bool? _useApiValidation = null;
    private static bool UseApiValidation
    {
      // Read once and cached: the remote validator is used unless the program was started with the
      // ccdavalidatelocal argument.
      get => _useApiValidation ?? (_useApiValidation = !RENSAVIO.Common.Util.ProgramContext.HasArgument("ccdavalidatelocal", true)).Value;
    }

    public static bool CanValidate(ICdaDocument doc)
    {
      // Only the CCDA class at version 2.1 or 1.1 qualifies, so a CCDA at version 2.0 returns
      // false; any CCD qualifies whatever its version.
      if (doc.Class == "CCDA" && (doc.DocumentVersion == "2.1" || doc.DocumentVersion == "1.1"))
        return true;

      if (doc.Class == "CCD")
        return true;

      return false;
    }


    /// <summary>
    /// Mirrors QueueValidation in behavior but triggers the 
    /// validatedCallback Action as a result of a call to the SITE API
    /// for validation. This means for documents without embedded validation data
    /// we can validate against schematrons that only exist remotely.
    /// </summary>
    public static void ApiValidate(ICdaDocument doc, SynchronizationContext context, Action<ValidationReport> validated)
    {
      System.Threading.ThreadPool.QueueUserWorkItem(state =>
      {
        ValidationReport report = null;
        try
        {
          var validator = new ReferenceValidatorAPI();
          report = validator.GetSITEValidationReport(doc);
        }
        catch (Exception ex)
        {
          MessageService.ErrorMessage(ex, "Error generating API validation report");
          // The caller still gets a report, so its callback runs and its muted view is restored.
          report = ValidationReport.GetNonValidatableReport(doc);
        }
        // Send blocks this worker until the callback has run on the caller's context.
        context.Send(state2 => { validated(report); }, null);
      }, null);

    }
    public static void QueueValidation(ICdaDocument doc, SynchronizationContext context, Action<ValidationReport> validated)
    {
      if (!CanValidate(doc))
      {
        // Not queued: the non-validatable report goes to the callback right away through Send.
        context.Send(e => { validated(ValidationReport.GetNonValidatableReport(doc)); }, null);
        return;
      }

      _queue.Enqueue(new QueueItem(doc, context, validated));
      // Started after the item is in the queue, so a worker that is just ending can't miss it.
      EnsureSetup();
    }
    public static void CancelQueuedValidations()
    {
      // Empties the queue without calling any callbacks, so whatever waits on them gets no report.
      while (_queue.TryDequeue(out var item)) { }
    }
    private static readonly object _setupLock = new object();
    private static void EnsureSetup()
    {
      lock (_setupLock)
      {
        if (_validationThread != null)
          return;
        _validationThread = new System.Threading.Thread(ValidationLoop)
        {
          Name = "C-CDA Document Validation Thread",
          IsBackground = true
        };
        _validationThread.Start();
      }
    }
    private const int loopSleepInterval = 100;
    /// <summary>
    /// Takes one item every 100 ms and exits once the queue is empty; the next QueueValidation
    /// starts a fresh thread.
    /// </summary>
    private static void ValidationLoop()
    {
      while (true)
      {
        if (_queue.TryDequeue(out QueueItem item))
        {
          try
          {
            LogService.Debug($"Retrieving validation report using API: {UseApiValidation}");
            ValidationReport report = null;
            if (UseApiValidation)
              report = new ReferenceValidatorAPI().GetSITEValidationReport(item.Doc);
            else
            {
              var result = SchematronValidator.Validate(item.Doc);
              report = new ValidationReport(item.Doc, result);
            }
            // Report is built on this thread and handed to the callback through the item's own
            // context.
            item.Context.Send(e => { item.ValidatedCallback?.Invoke(report); }, null);
          }
          catch (Exception ex)
          {
            MessageService.ErrorMessage($"An error was encountered validating the document '{item.Doc.Source}'", ex, "Error Validating Document");
            try
            {
              // Falls back to a non-validatable report; the inner catch keeps a failing callback
              // from ending the loop.
              item.Context.Send(e => { item.ValidatedCallback?.Invoke(ValidationReport.GetNonValidatableReport(item.Doc)); }, null);
            }
            catch (Exception ex2)
            {
              MessageService.ErrorMessage($"An error was encountered raising the ValidatedCallback for the document '{item.Doc.Source}'.", ex2, "Error Raising ValidatedCallback");
            }
          }
        }
        else
        {
          // The worker ends under the setup lock, so an item queued meanwhile starts a new one.
          lock (_setupLock)
          {
            if (!_queue.IsEmpty)
              continue;
            _validationThread = null;
          }
          break;
        }
        // Waits 100 ms after each processed item before taking the next.
        Thread.Sleep(loopSleepInterval);
      }
    }
  }
}
