/*
 * Wires the module into dependency injection. It registers one migration and one permission
 * provider, display drivers for two content parts and for part settings, a shared AI settings
 * editor with four drivers that cover type, part, type-part and field definitions, and two option
 * classes bound from configuration. The sample site constructs this class with the site
 * configuration and calls ConfigureServices once, before the app is built.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.ContentManagement.Display.ContentDisplay;
using OrchardCore.ContentTypes.Editors;
using OrchardCore.Data.Migration;
using OrchardCore.Modules;
using OrchardCore.Security.Permissions;
using ZenriTra.OrchardCore.ContentStudio.Core.Drivers;
using ZenriTra.OrchardCore.ContentStudio.Core.Migrations;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;
using ZenriTra.OrchardCore.ContentStudio.Core.Permissions;

namespace ZenriTra.OrchardCore.ContentStudio.Core;

/// <summary>
/// Registers the module's migration, permissions, editors and options with the host.
/// </summary>
public sealed class Startup : StartupBase
{
    /// <summary>
    /// Kept from the constructor because the options are bound inside ConfigureServices, which
    /// receives only the service collection.
    /// </summary>
    private readonly IConfiguration _configuration;

    public Startup(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public override void ConfigureServices(IServiceCollection services)
    {
        // Registered under the DataMigration base type so the host can resolve it together with
        // every other migration and run it at start.
        services.AddScoped<DataMigration, ContentStudioMigrations>();
        services.AddScoped<IPermissionProvider, ContentStudioPermissionProvider>();

        // Several drivers share each driver interface, so the host resolves all of them as one
        // sequence and calls each in turn; registering a second class under the same interface
        // adds to the set and does not replace the first.
        services.AddScoped<IContentPartDisplayDriver, ContentStudioMenuPartDisplayDriver>();
        services.AddScoped<IContentPartDisplayDriver, ContentStudioTaxonomyPartDisplayDriver>();
        services.AddScoped<IContentTypePartDefinitionDisplayDriver, ContentStudioPartSettingsDisplayDriver>();

        // Registered by its own class rather than an interface, so only code that asks for this
        // exact type gets it, once per scope.
        services.AddScoped<ContentStudioAISettingsEditor>();
        services.AddScoped<IContentTypeDefinitionDisplayDriver, ContentStudioAITypeSettingsDisplayDriver>();
        services.AddScoped<IContentPartDefinitionDisplayDriver, ContentStudioAIPartSettingsDisplayDriver>();
        services.AddScoped<IContentTypePartDefinitionDisplayDriver, ContentStudioAITypePartSettingsDisplayDriver>();
        services.AddScoped<IContentPartFieldDefinitionDisplayDriver, ContentStudioAIFieldSettingsDisplayDriver>();

        // Each options class binds to the configuration section named by its SectionName; a
        // missing section binds nothing and leaves the values the class sets itself.
        services.Configure<ContentStudioAIOptions>(_configuration.GetSection(ContentStudioAIOptions.SectionName));
        services.Configure<ContentStudioRemoteAuthoringOptions>(_configuration.GetSection(ContentStudioRemoteAuthoringOptions.SectionName));
    }
}
