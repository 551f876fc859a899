// Stands in for the namespaces of the ASP.NET Identity and OWIN security libraries, which
// Models/ManageViewModels.cs names but does not use; compiled into the web project.
namespace Microsoft.AspNet.Identity.Owin
{
}

namespace Microsoft.Owin.Security
{
}
