// Stand-in for Orchard Core: permissions, checked through ASP.NET Core's IAuthorizationService. A role
// holds the permissions of the default stereotypes of the same name, as on a new site.
using System.Security.Claims;
using OrchardCore.Localization;
using OrchardCore.Security.Permissions;

namespace OrchardCore.Localization
{
    /// <summary>
    /// A text to localize, with the type whose resources hold its translations.
    /// </summary>
    public sealed record LocalizationSource(string Text, Type Source)
    {
        public static LocalizationSource Create(string text, Type source) => new(text, source);
    }
}

namespace OrchardCore.Security.Permissions
{
    public sealed record Permission(string Name, LocalizationSource Description) : Microsoft.AspNetCore.Authorization.IAuthorizationRequirement;

    public sealed class PermissionStereotype
    {
        public string Name { get; set; } = "";
        public IEnumerable<Permission> Permissions { get; set; } = [];
    }

    public interface IPermissionProvider
    {
        Task<IEnumerable<Permission>> GetPermissionsAsync();
        IEnumerable<PermissionStereotype> GetDefaultStereotypes();
    }

    public sealed class RolePermissionHandler(IEnumerable<IPermissionProvider> providers) : Microsoft.AspNetCore.Authorization.AuthorizationHandler<Permission>
    {
        protected override Task HandleRequirementAsync(Microsoft.AspNetCore.Authorization.AuthorizationHandlerContext context, Permission requirement)
        {
            if (providers.SelectMany(provider => provider.GetDefaultStereotypes())
                .Any(stereotype => context.User?.IsInRole(stereotype.Name) == true && stereotype.Permissions.Any(permission => permission.Name == requirement.Name)))
            {
                context.Succeed(requirement);
            }

            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.AspNetCore.Authorization
{
    public static class PermissionAuthorizationServiceExtensions
    {
        public static async Task<bool> AuthorizeAsync(this IAuthorizationService service, ClaimsPrincipal? user, Permission permission) =>
            (await service.AuthorizeAsync(user!, null, permission)).Succeeded;
    }
}
