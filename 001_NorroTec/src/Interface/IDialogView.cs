/*
 * A dialog window as its view model sees it.
 */
namespace NorroTec.Interface.View
{
    public interface IDialogView
    {
        void Show();
        bool? ShowDialog();
    }
}
