// A short site that plays the host: it adds the stand-in for Orchard Core, starts the module and
// seeds a type and two content items to edit from /Admin.
using OrchardCore.ContentManagement;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.Modules;
using ZenriTra.OrchardCore.ContentStudio.Core;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddOrchardCoreStandIn();
new Startup(builder.Configuration).ConfigureServices(builder.Services);

var app = builder.Build();
await app.UseOrchardCoreStandInAsync();

var definitions = app.Services.GetRequiredService<IContentDefinitionManager>();
await definitions.AlterPartDefinitionAsync("Article", part => part.WithField("Subtitle"));
await definitions.AlterTypeDefinitionAsync("Article", type => type.WithPart("Article").WithPart(nameof(ContentStudioPart)));
app.Services.GetRequiredService<List<ContentItem>>().AddRange(
[
    new() { Id = "main-menu", DisplayText = "Main Menu", Parts = [new ContentStudioMenuPart()] },
    new() { Id = "categories", DisplayText = "Categories", Parts = [new ContentStudioTaxonomyPart()] },
]);

app.Run();

public partial class Program;
