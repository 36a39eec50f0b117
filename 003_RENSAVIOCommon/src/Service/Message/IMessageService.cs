/*
 * The contract of a service that shows messages and questions to the user, and the kinds of
 * messages, questions and answers.
 */
using System;

namespace RENSAVIO.Common.Service.Message
{
    public interface IMessageService
    {
        InteractionResult Ask(string message, QuestionType qType, string title = null, bool isWarning = false);
        void ErrorMessage(string message, string title = null);
        void ErrorMessage(string message, Exception ex, string title = null);
        void InfoMessage(string message, string title = null);
        void WarnMessage(string message, string title = null);
    }

    public enum InteractionResult { NoResponse, Ok, Cancel, Yes, No }

    public enum QuestionType { OkCancel, YesNo, RetryCancel }

    public enum MessageType { Info, Warning, Error, Question }
}
