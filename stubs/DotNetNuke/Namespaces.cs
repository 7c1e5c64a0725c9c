// DNN Platform namespaces that the module's files import (with `using`) but whose types they don't call:
// one internal marker each, so that those `using` lines resolve.
namespace DotNetNuke.Common.Lists { static class NamespaceMarker { } }
namespace DotNetNuke.Entities.Content.Taxonomy { static class NamespaceMarker { } }
namespace DotNetNuke.Entities.Content.Workflow.Entities { static class NamespaceMarker { } }
namespace DotNetNuke.Entities.Controllers { static class NamespaceMarker { } }
namespace DotNetNuke.Entities.Modules.Actions { static class NamespaceMarker { } }
namespace DotNetNuke.ExtensionPoints { static class NamespaceMarker { } }
namespace DotNetNuke.Framework.JavaScriptLibraries { static class NamespaceMarker { } }
namespace DotNetNuke.Framework.Providers { static class NamespaceMarker { } }
namespace DotNetNuke.Instrumentation { static class NamespaceMarker { } }
namespace DotNetNuke.Security.Membership { static class NamespaceMarker { } }
namespace DotNetNuke.Security.Permissions { static class NamespaceMarker { } }
namespace DotNetNuke.Services.Cache { static class NamespaceMarker { } }
namespace DotNetNuke.Services.Exceptions { static class NamespaceMarker { } }
namespace DotNetNuke.Services.Mail { static class NamespaceMarker { } }
namespace DotNetNuke.Services.Tokens { static class NamespaceMarker { } }
namespace DotNetNuke.UI.Modules { static class NamespaceMarker { } }
namespace DotNetNuke.UI.Skins.Controls { static class NamespaceMarker { } }
namespace DotNetNuke.UI.Utilities { static class NamespaceMarker { } }
namespace DotNetNuke.Web.Client.ClientResourceManagement { static class NamespaceMarker { } }
