/*
 * Checks how the module registers itself, using a bare service collection and the in-memory
 * example site: extension providers, migrated part definitions, what each stock role is granted,
 * and options binding. Each test that needs a host builds its own and disposes it, so the tests
 * share no state.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OrchardCore.ContentManagement.Metadata.Settings;
using OrchardCore.Security.Permissions;
using ZenriTra.OrchardCore.ContentStudio.Core.Extensions;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;
using ZenriTra.OrchardCore.ContentStudio.Core.Permissions;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Tests;

public sealed class ModuleTests
{
    [Fact]
    public void EachAddContentStudioExtensionCallAddsAProvider()
    {
        var fields = new ContentStudioExtensionDescriptor("Fields", "1.0.0", "/fields.js", []);
        var styles = new ContentStudioExtensionDescriptor("Styles", "2.0.0", "/styles.js", [], ["/styles.css"]);
        using var services = new ServiceCollection().AddContentStudioExtension(fields).AddContentStudioExtension(styles).BuildServiceProvider();

        // Assert.Equal compares the sequences in order, so the providers must resolve in the order
        // the two calls registered them.
        Assert.Equal([fields, styles], services.GetServices<IContentStudioExtensionProvider>().Select(provider => provider.Descriptor));
    }

    [Fact]
    public void MigrationMakesTheFourPartsAttachableWithTheirDescriptions()
    {
        using var site = new Site();
        // A part counts only if it is attachable and its description has text, so a part missing
        // either setting drops out of the expected list.
        var parts = site.Definitions.Parts.Where(part => part.GetSettings<ContentPartSettings>() is { Attachable: true, Description.Length: > 0 });

        Assert.Equal(
            [nameof(ContentStudioPart), nameof(ContentStudioMenuPart), nameof(ContentStudioTaxonomyPart), nameof(ContentStudioSettingsPart)],
            parts.Select(part => part.Name));
    }

    [Fact]
    public async Task AdministratorGetsEveryPermissionAndTheOtherStockRolesUseContentStudioOnly()
    {
        using var site = new Site();
        using var scope = site.Services.CreateScope();
        var permissions = await scope.ServiceProvider.GetRequiredService<IPermissionProvider>().GetPermissionsAsync();
        var authorization = scope.ServiceProvider.GetRequiredService<IAuthorizationService>();

        // Exactly four permissions are expected, and the loop below checks every one of them for
        // each role.
        Assert.Equal(4, permissions.Count());
        foreach (var role in new[] { "Administrator", "Editor", "Moderator", "Author", "Contributor" })
        {
            // The "Test" authentication type makes the identity authenticated, and the role claim
            // is the only thing that differs between users.
            var user = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Role, role)], "Test"));
            foreach (var permission in permissions)
            {
                // For example, Editor with UseContentStudio expects true, but Editor with any
                // other permission expects false, while Administrator expects true for all four.
                Assert.Equal(role == "Administrator" || permission == ContentStudioPermissions.UseContentStudio, await authorization.AuthorizeAsync(user, permission));
            }
        }
    }

    [Fact]
    public void OptionsAreBoundFromTheirSectionsWithDefaultsWhereAbsent()
    {
        // The indexed key ":0" binds the first element of the AllowedContentTypes list.
        using var site = new WebApplicationFactory<Program>().WithWebHostBuilder(host => host
            .UseSetting("ContentStudio:AI:Enabled", "true")
            .UseSetting("ContentStudio:AI:MaxPromptLength", "500")
            .UseSetting("ContentStudio:AI:AllowedContentTypes:0", "Article"));
        var ai = site.Services.GetRequiredService<IOptions<ContentStudioAIOptions>>().Value;
        var remote = site.Services.GetRequiredService<IOptions<ContentStudioRemoteAuthoringOptions>>().Value;

        // Only Enabled and MaxPromptLength come from the settings above, so 10, 20, true and false
        // are the defaults.
        Assert.Equal((true, 500, 10, 20, true, false), (ai.Enabled, ai.MaxPromptLength, ai.MaxRequestsPerMinute, ai.MaxOperations, ai.AllowCreate, ai.AllowPublish));
        Assert.Equal(["Article"], ai.AllowedContentTypes);
        // No remote authoring keys are set, so every value here is a default.
        Assert.Equal((false, true, true, false, false, 20), (remote.Enabled, remote.AllowCreate, remote.AllowUpdate, remote.AllowRemoveBlocks, remote.AllowSaveDraft, remote.MaxOperations));
        Assert.Empty(remote.AllowedContentTypes);
    }
}
