/*
 * A view model that offers a Save command.
 */
using System.Windows.Input;

namespace NorroTec.Interface.ViewModel
{
    public interface ISaveCommandProvider
    {
        ICommand SaveCommand { get; }
    }
}
