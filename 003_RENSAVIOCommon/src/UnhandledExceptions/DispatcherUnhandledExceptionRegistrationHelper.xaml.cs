/*
 * A window created only for its constructor, which hooks the calling thread's WPF dispatcher into
 * unhandled-exception reporting.
 */
using System.Windows;

namespace RENSAVIO.Common.UnhandledExceptions
{
    public partial class DispatcherUnhandledExceptionRegistrationHelper : Window
    {
        public DispatcherUnhandledExceptionRegistrationHelper()
        {
            Service.UnhandledExceptions.UnhandledExceptionLoggingService.RegisterDispatcher(Dispatcher);
        }
    }
}
