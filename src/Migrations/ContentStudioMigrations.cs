/*
 * This Orchard Core data migration defines the four Content Studio content parts as attachable
 * parts, each with an editor description, so they can be added to content types. CreateAsync
 * alters the main part first and then calls the three helpers. The helpers do not depend on each
 * other, so their order does not matter.
 */
using ZenriTra.OrchardCore.ContentStudio.Core.Models;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.ContentManagement.Metadata.Settings;
using OrchardCore.Data.Migration;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Migrations;

internal sealed class ContentStudioMigrations : DataMigration
{
    private readonly IContentDefinitionManager _contentDefinitionManager;

    public ContentStudioMigrations(IContentDefinitionManager contentDefinitionManager)
    {
        _contentDefinitionManager = contentDefinitionManager;
    }

    public async Task<int> CreateAsync()
    {
        // The part name comes from nameof, so renaming a model class changes the definition name
        // stored for the tenant.
        await _contentDefinitionManager.AlterPartDefinitionAsync(nameof(ContentStudioPart), part => part
            .Attachable()
            .WithDescription("Adds versioned Content Studio editor layout metadata to a content type."));

        await ConfigureMenuPartAsync();
        await ConfigureTaxonomyPartAsync();
        await ConfigureSettingsPartAsync();

        // Returning 1 records schema version 1, so a later migration step has to be named
        // UpdateFrom1Async to run after this one.
        return 1;
    }

    Task ConfigureMenuPartAsync() => _contentDefinitionManager.AlterPartDefinitionAsync(nameof(ContentStudioMenuPart), part => part
        .Attachable()
        .WithDescription("Adds Content Studio menu-depth and item-type constraints to a menu."));

    Task ConfigureTaxonomyPartAsync() => _contentDefinitionManager.AlterPartDefinitionAsync(nameof(ContentStudioTaxonomyPart), part => part
        .Attachable()
        .WithDescription("Adds Content Studio hierarchy constraints to a taxonomy."));

    Task ConfigureSettingsPartAsync() => _contentDefinitionManager.AlterPartDefinitionAsync(nameof(ContentStudioSettingsPart), part => part
        .Attachable()
        .WithDescription("Makes a Custom Settings section available to authorized Content Studio users."));
}
