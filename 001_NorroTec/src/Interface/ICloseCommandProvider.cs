/*
 * A view model that offers a Close command.
 */
using System.Windows.Input;

namespace NorroTec.Interface.ViewModel
{
    public interface ICloseCommandProvider
    {
        ICommand CloseCommand { get; }
    }
}
