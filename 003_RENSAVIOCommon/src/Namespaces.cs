/*
 * Namespaces the components import that hold no public type. A namespace is seen by another
 * assembly only through a type in it, so each holds one empty internal class.
 */
namespace RENSAVIO.Common.ActiveForms { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.Collections { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.Domains { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.Enums { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.Service.Interfaces.Logging { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.VueCentric.Security { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.VueCentric.Vista { internal static class NamespaceHolder { } }
namespace RENSAVIO.Common.VueCentric.Vista.Models.Visit { internal static class NamespaceHolder { } }
