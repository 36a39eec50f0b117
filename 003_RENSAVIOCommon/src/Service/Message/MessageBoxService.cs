/*
 * Shows questions and information, warning and error boxes as WPF message boxes, owned by the
 * window set through SetHost when there is one. Each public method shows its box inside
 * UiSyncContext.OnUI. For questions, the button pressed is mapped to an InteractionResult.
 * Retry/cancel questions use Windows Forms instead, because only Forms has that button set, and
 * WindowWrapper turns the WPF host into a Forms owner. With no host, error and retry boxes use the
 * ServiceNotification option, while information, warning and question boxes show without an owner.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using RENSAVIO.Common.Threading;
using Application = System.Windows.Forms.Application;
using IWin32Window = System.Windows.Forms.IWin32Window;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using FormsMsgBox = System.Windows.Forms.MessageBox;
using FormsMsgBoxButton = System.Windows.Forms.MessageBoxButtons;
using FormsMsgBoxDefBtn = System.Windows.Forms.MessageBoxDefaultButton;
using FormsMsgBoxIcon = System.Windows.Forms.MessageBoxIcon;
using FormsMsgBoxOptions = System.Windows.Forms.MessageBoxOptions;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Service.Message{
    public class MessageBoxService : IMessageService, IDisposable {
        /// <summary>
        /// Owner for every box. It is null until SetHost runs and again after Dispose, which sends
        /// every method to its unowned branch.
        /// </summary>
        private Window _hostWindow;

        /// <summary>
        /// MessageService calls this before each message with the last active registered window, so
        /// a null argument is normal when no such window is active.
        /// </summary>
        public void SetHost(Window host)
            => this._hostWindow = host;

        /// <summary>
        /// RetryCancel is routed away first because _getButtons throws for it. A null title becomes
        /// an empty caption, and isWarning only adds the exclamation icon.
        /// </summary>
        public InteractionResult Ask(string message, QuestionType qType, string title = null, bool isWarning = false) {
            if (qType == QuestionType.RetryCancel)
                return this._askRetryCancel(message, title);

            var mButtons = this._getButtons(qType);
            // response is read after OnUI returns. If the lambda has not run by then, the value is
            // still None, which _getResult maps to NoResponse.
            var response = MessageBoxResult.None;

            UiSyncContext.OnUI(() => {
                if (this._hostWindow != null) {
                    // Owner needs to be set
                    if (isWarning)
                        response = MessageBox.Show(this._hostWindow, message, title ?? "", mButtons, MessageBoxImage.Exclamation);
                    else
                        response = MessageBox.Show(this._hostWindow, message, title ?? "", mButtons);
                } else {
                    if (isWarning)
                        response = MessageBox.Show(message, title ?? "", mButtons, MessageBoxImage.Exclamation);
                    else
                        response = MessageBox.Show(message, title ?? "", mButtons);
                }
            });

            return this._getResult(response);
        }


        /// <summary>
        /// Uses Windows Forms because the WPF button set has no retry/cancel pair. A null title
        /// becomes "Retry or Cancel".
        /// </summary>
        private InteractionResult _askRetryCancel(string message, string title) {
            var response = DialogResult.None;
            UiSyncContext.OnUI(() => {
                if (this._hostWindow != null) {
                    // Owner needs to be set
                    var hwndWrapper = new WindowWrapper(this._hostWindow);
                    response = FormsMsgBox.Show(hwndWrapper, message, title ?? "Retry or Cancel", FormsMsgBoxButton.RetryCancel);
                } else {
                    // Not possible to show a MessageBox. Is we are here its due to a ServiceNotification
                    response = FormsMsgBox.Show(message, title ?? "Retry or Cancel", FormsMsgBoxButton.RetryCancel, FormsMsgBoxIcon.Exclamation, FormsMsgBoxDefBtn.Button1, FormsMsgBoxOptions.ServiceNotification);
                }
            });
            return this._getResult(response);
        }

        /// <summary>
        /// Folds the exception text into the message before delegating. Example: "Save failed" with
        /// ex.Message "Disk full" becomes "Save failed", a line of 40 dashes, then "Disk full". An
        /// empty message takes ex.Message alone, and with neither present the text is "Unspecified
        /// error". Exception text that the message already contains is not added again.
        /// </summary>
        public void ErrorMessage(string message, Exception ex, string title = null) {
            if (String.IsNullOrEmpty(message)) message = String.IsNullOrEmpty(ex?.Message) ? "Unspecified error" : ex.Message;
            if (!String.IsNullOrEmpty(ex?.Message) && !message.Contains(ex.Message)) message = message + "\n" + new string('-', 40) + "\n" + ex.Message;
            this.ErrorMessage(message, title);
        }

        /// <summary>
        /// Shows an error icon with a default "Error" caption. Nothing is returned, so the caller
        /// cannot tell whether the box was seen.
        /// </summary>
        public void ErrorMessage(string message, string title = null)
            => UiSyncContext.OnUI(() => {
                if (this._hostWindow != null)
                    // Owner needs to be set
                    MessageBox.Show(this._hostWindow, message, title ?? "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                else
                    // Not possible to show a MessageBox. Is we are here its due to a ServiceNotification
                    MessageBox.Show(message, title ?? "Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
            });

        public void InfoMessage(string message, string title = null)
            => UiSyncContext.OnUI(() => {
                if (this._hostWindow != null)
                    // Owner needs to be set
                    MessageBox.Show(this._hostWindow, message, title ?? "", MessageBoxButton.OK);
                else
                    MessageBox.Show(message, title ?? "", MessageBoxButton.OK);
            });

        /// <summary>
        /// Uses the exclamation icon and a "Warning" default caption. Unlike ErrorMessage, it has
        /// no ServiceNotification fallback.
        /// </summary>
        public void WarnMessage(string message, string title = null)
            => UiSyncContext.OnUI(() => {
                if (this._hostWindow != null)
                    // Owner needs to be set
                    MessageBox.Show(this._hostWindow, message, title ?? "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                else
                    MessageBox.Show(message, title ?? "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            });


        /// <summary>
        /// Maps only OkCancel and YesNo. Any other QuestionType throws, so a new enum value must be
        /// handled here before Ask can use it.
        /// </summary>
        private MessageBoxButton _getButtons(QuestionType qType) {
            switch (qType) {
            case QuestionType.OkCancel: return MessageBoxButton.OKCancel;
            case QuestionType.YesNo: return MessageBoxButton.YesNo;
            case QuestionType.RetryCancel: throw new ArgumentException("Retry/Cancel has no System.Windows.MessageBoxButton corollary. Call AskRetryCancel instead.");
            default: throw new NotImplementedException($"Undefined MessageBoxButton corollary for QuestionType '{qType}'");
            }
        }

        /// <summary>
        /// Any result other than OK, Cancel, Yes or No, including None, becomes NoResponse.
        /// </summary>
        private InteractionResult _getResult(DialogResult rslt) {
            switch (rslt) {
            case DialogResult.OK: return InteractionResult.Ok;
            case DialogResult.Cancel: return InteractionResult.Cancel;
            case DialogResult.Yes: return InteractionResult.Yes;
            case DialogResult.No: return InteractionResult.No;
            default: return InteractionResult.NoResponse;
            }
        }

        /// <summary>
        /// WPF counterpart of the mapping above, with the same four answers and NoResponse for
        /// everything else.
        /// </summary>
        private InteractionResult _getResult(MessageBoxResult rslt) {
            switch (rslt) {
            case MessageBoxResult.OK: return InteractionResult.Ok;
            case MessageBoxResult.Cancel: return InteractionResult.Cancel;
            case MessageBoxResult.Yes: return InteractionResult.Yes;
            case MessageBoxResult.No: return InteractionResult.No;
            default: return InteractionResult.NoResponse;
            }
        }

        public void Dispose()
            => this._hostWindow = null;

        #region Nested type: WindowWrapper
        /// <summary>
        /// Adapts a WPF Window to the Forms owner interface. The handle is read once, at
        /// construction, through WindowInteropHelper.
        /// </summary>
        private class WindowWrapper : IWin32Window {
            private readonly IntPtr _hwnd;

            public WindowWrapper(Window window)
                => this._hwnd = new WindowInteropHelper(window).Handle;

            public IntPtr Handle => this._hwnd;
        }
        #endregion
    }
}
