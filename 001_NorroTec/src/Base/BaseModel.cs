/*
 * Base of the bindable models: change notification, as 003's ViewModelCore gives it.
 */
using RENSAVIO.Common.UI;

namespace NorroTec.Base
{
    public abstract class BaseModel : ViewModelCore
    {
    }
}
