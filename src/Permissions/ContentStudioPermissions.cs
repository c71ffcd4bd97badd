/*
 * Declares the four Content Studio permissions as static Permission instances. Each is paired with
 * a constant name, so code that needs a compile-time string can use the name. Each display text is
 * created as a localizable source tied to this class.
 */
using OrchardCore.Localization;
using OrchardCore.Security.Permissions;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Permissions;

public static class ContentStudioPermissions
{
    /// <summary>
    /// nameof gives the field name, so UseContentStudioAIName is the string UseContentStudioAI.
    /// Renaming a field therefore changes the permission name that stored role grants refer to.
    /// </summary>
    public const string UseContentStudioName = nameof(UseContentStudio);
    public const string UseContentStudioAIName = nameof(UseContentStudioAI);
    public const string ManageContentStudioAIName = nameof(ManageContentStudioAI);
    public const string UseContentStudioRemoteAuthoringName = nameof(UseContentStudioRemoteAuthoring);

    public static readonly Permission UseContentStudio = new(
        UseContentStudioName,
        LocalizationSource.Create("Use Content Studio", typeof(ContentStudioPermissions)));

    public static readonly Permission UseContentStudioAI = new(
        UseContentStudioAIName,
        LocalizationSource.Create("Use the Content Studio AI assistant", typeof(ContentStudioPermissions)));

    public static readonly Permission ManageContentStudioAI = new(
        ManageContentStudioAIName,
        LocalizationSource.Create("Manage Content Studio AI guidance", typeof(ContentStudioPermissions)));

    public static readonly Permission UseContentStudioRemoteAuthoring = new(
        UseContentStudioRemoteAuthoringName,
        LocalizationSource.Create("Use Content Studio remote authoring", typeof(ContentStudioPermissions)));
}
