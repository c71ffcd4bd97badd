// Stand-in for Orchard Core: the host. It adds the services the module relies on, runs the module's
// migrations at start, signs each request in as the role in its "role" query value (Administrator
// when absent) and serves the admin pages that show the module's editors.
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.ContentManagement;
using OrchardCore.ContentManagement.Display.ContentDisplay;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.ContentManagement.Metadata.Builders;
using OrchardCore.ContentTypes.Editors;
using OrchardCore.Data.Migration;
using OrchardCore.DisplayManagement.Handlers;
using OrchardCore.DisplayManagement.Views;
using OrchardCore.Security.Permissions;

namespace OrchardCore.Data.Migration
{
    /// <summary>
    /// The host calls each registered migration's CreateAsync once, at start.
    /// </summary>
    public abstract class DataMigration;
}

namespace OrchardCore.Modules
{
    /// <summary>
    /// Only ConfigureServices is offered here; Orchard Core's StartupBase also has Configure and an
    /// Order that sets when each startup runs.
    /// </summary>
    public abstract class StartupBase
    {
        public virtual void ConfigureServices(IServiceCollection services)
        {
        }
    }

    public static class OrchardCoreHostExtensions
    {
        public static IServiceCollection AddOrchardCoreStandIn(this IServiceCollection services)
        {
            services.AddControllersWithViews(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true)
                .AddViewLocalization();
            services.AddHttpContextAccessor();
            services.AddScoped<IAuthorizationHandler, RolePermissionHandler>();
            services.AddSingleton<ContentDefinitionStore>();
            services.AddSingleton<IContentDefinitionManager>(provider => provider.GetRequiredService<ContentDefinitionStore>());
            services.AddSingleton<List<ContentItem>>();
            return services;
        }

        public static async Task UseOrchardCoreStandInAsync(this WebApplication app)
        {
            using (var scope = app.Services.CreateScope())
            {
                foreach (var migration in scope.ServiceProvider.GetServices<DataMigration>())
                {
                    // Calls CreateAsync on every start and ignores the version number it returns;
                    // Orchard Core runs it once per tenant, records that version and afterwards
                    // runs only the UpdateFrom steps.
                    await (Task)migration.GetType().GetMethod("CreateAsync")!.Invoke(migration, null)!;
                }
            }

            app.Use((context, next) =>
            {
                var role = context.Request.Query["role"].FirstOrDefault() ?? "Administrator";
                context.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Role, role)], "StandIn"));
                return next(context);
            });
            app.MapControllers();
        }
    }
}

namespace OrchardCore.Admin
{
    [Route("Admin")]
    public sealed class AdminController(ContentDefinitionStore definitions, List<ContentItem> items) : Controller, IUpdateModel
    {
        [HttpGet("")]
        public IActionResult Index() => View();

        [AcceptVerbs("GET", "POST", Route = "Item/{id}")]
        public Task<IActionResult> Item(string id, [FromServices] IEnumerable<IContentPartDisplayDriver> drivers)
        {
            var item = items.Single(item => item.Id == id);
            // Drivers change copies of the parts, which replace the stored ones after a valid post only.
            var parts = item.Parts.Select(part => (ContentPart)JsonSerializer.Deserialize(JsonSerializer.Serialize(part, part.GetType()), part.GetType())!).ToList();
            return EditAsync(drivers, parts, new ContentManagement.Display.Models.UpdatePartEditorContext(this), () => item.Parts = parts);
        }

        [AcceptVerbs("GET", "POST", Route = "Type/{name}")]
        public Task<IActionResult> Type(string name, [FromServices] IEnumerable<IContentTypeDefinitionDisplayDriver> drivers)
        {
            var type = definitions.Types.Single(type => type.Name == name);
            var builder = new ContentTypeDefinitionBuilder(type);
            return EditAsync(drivers, [type], new UpdateTypeEditorContext(this, builder), builder.Build);
        }

        [AcceptVerbs("GET", "POST", Route = "Part/{name}")]
        public Task<IActionResult> Part(string name, [FromServices] IEnumerable<IContentPartDefinitionDisplayDriver> drivers)
        {
            var part = definitions.Parts.Single(part => part.Name == name);
            var builder = new ContentPartDefinitionBuilder(part);
            return EditAsync(drivers, [part], new UpdatePartEditorContext(this, builder), builder.Build);
        }

        [AcceptVerbs("GET", "POST", Route = "TypePart/{typeName}/{name}")]
        public Task<IActionResult> TypePart(string typeName, string name, [FromServices] IEnumerable<IContentTypePartDefinitionDisplayDriver> drivers)
        {
            var part = definitions.Types.Single(type => type.Name == typeName).Parts.Single(part => part.Name == name);
            var builder = new ContentTypePartDefinitionBuilder(part);
            return EditAsync(drivers, [part], new UpdateTypePartEditorContext(this, builder), builder.Build);
        }

        [AcceptVerbs("GET", "POST", Route = "Field/{partName}/{name}")]
        public Task<IActionResult> Field(string partName, string name, [FromServices] IEnumerable<IContentPartFieldDefinitionDisplayDriver> drivers)
        {
            var field = definitions.Parts.Single(part => part.Name == partName).Fields.Single(field => field.Name == name);
            var builder = new ContentPartFieldDefinitionBuilder(field);
            return EditAsync(drivers, [field], new UpdatePartFieldEditorContext(this, builder), builder.Build);
        }

        /// <summary>
        /// A GET shows each driver's editor; a POST runs each driver's update and saves only when no
        /// driver reported an error, otherwise the editors are shown again with their errors.
        /// </summary>
        private async Task<IActionResult> EditAsync<TModel, TBuildContext, TUpdateContext>(IEnumerable<IDisplayDriver<TModel, TBuildContext, TUpdateContext>> drivers, List<TModel> models, TUpdateContext context, Action save)
            where TUpdateContext : TBuildContext
        {
            var post = HttpMethods.IsPost(Request.Method);
            var shapes = new List<ShapeResult>();
            foreach (var model in models)
            {
                foreach (var driver in drivers)
                {
                    if (await (post ? driver.UpdateEditorAsync(model, context) : driver.BuildEditorAsync(model, context)) is ShapeResult shape)
                    {
                        shapes.Add(shape);
                    }
                }
            }

            if (post && ModelState.IsValid)
            {
                save();
                return Redirect(Request.Path + Request.QueryString);
            }

            return View("Editor", shapes);
        }
    }
}
