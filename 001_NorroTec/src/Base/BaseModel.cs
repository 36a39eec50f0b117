/*
 * Base of the bindable models: change notification, as vcCommon's ViewModelCore gives it.
 */
using RENSAVIO.Common.UI;

namespace NorroTec.Base
{
    public abstract class BaseModel : ViewModelCore
    {
    }
}
