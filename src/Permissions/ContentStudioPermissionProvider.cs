/*
 * Registers the four Content Studio permissions with Orchard Core and supplies the default role
 * grants. Administrator gets all four. Editor, Moderator, Author and Contributor get only
 * UseContentStudio.
 */
using OrchardCore.Security.Permissions;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Permissions;

internal sealed class ContentStudioPermissionProvider : IPermissionProvider
{
    /// <summary>
    /// Both GetPermissionsAsync and the Administrator stereotype return this one array. A
    /// permission added here is therefore both registered and granted to administrators.
    /// </summary>
    private static readonly Permission[] AllPermissions =
    [
        ContentStudioPermissions.UseContentStudio,
        ContentStudioPermissions.UseContentStudioAI,
        ContentStudioPermissions.ManageContentStudioAI,
        ContentStudioPermissions.UseContentStudioRemoteAuthoring
    ];

    public Task<IEnumerable<Permission>> GetPermissionsAsync() => Task.FromResult<IEnumerable<Permission>>(AllPermissions);

    public IEnumerable<PermissionStereotype> GetDefaultStereotypes() =>
    [
        CreateStereotype("Administrator"),
        CreateStereotype("Editor"),
        CreateStereotype("Moderator"),
        CreateStereotype("Author"),
        CreateStereotype("Contributor")
    ];

    /// <summary>
    /// Any role name other than the exact string Administrator gets only UseContentStudio. For
    /// example, a new role added to the list above would get just that one permission.
    /// </summary>
    private static PermissionStereotype CreateStereotype(string role) =>
        new()
        {
            Name = role,
            Permissions = role == "Administrator"
                ? AllPermissions
                : [ContentStudioPermissions.UseContentStudio]
        };
}
