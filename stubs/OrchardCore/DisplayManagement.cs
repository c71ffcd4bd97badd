// Stand-in for Orchard Core: display drivers and their editor contexts. A driver's shape carries its
// model, the shape type that names its view, and the driver's prefix for the form's field names.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc.Localization;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor.Internal;
using OrchardCore.ContentManagement;
using OrchardCore.ContentManagement.Metadata.Builders;
using OrchardCore.ContentManagement.Metadata.Models;
using OrchardCore.ContentTypes.Editors;
using OrchardCore.DisplayManagement.Handlers;
using OrchardCore.DisplayManagement.Views;

namespace OrchardCore.DisplayManagement.Views
{
    public interface IDisplayResult;

    public sealed class ShapeResult(string shapeType, object model, string prefix) : IDisplayResult
    {
        public string ShapeType => shapeType;
        public object Model => model;
        public string Prefix => prefix;

        /// <summary>
        /// The stand-in shows shapes in the order their drivers return them, so placement is not used.
        /// </summary>
        public ShapeResult Location(string location) => this;
    }

    /// <summary>
    /// Drivers are called by the host through this interface; the model is a content part or a
    /// content definition.
    /// </summary>
    public interface IDisplayDriver<TModel, TBuildContext, TUpdateContext>
    {
        Task<IDisplayResult?> BuildEditorAsync(TModel model, TBuildContext context);
        Task<IDisplayResult?> UpdateEditorAsync(TModel model, TUpdateContext context);
    }

    public abstract class DisplayDriverBase
    {
        protected string Prefix => GetType().Name;

        /// <summary>
        /// The initializer runs at once here; Orchard Core runs it later, when the shape is applied
        /// for display.
        /// </summary>
        protected ShapeResult Initialize<TModel>(string shapeType, Action<TModel> initialize) where TModel : new()
        {
            var model = new TModel();
            initialize(model);
            return new ShapeResult(shapeType, model, Prefix);
        }
    }
}

namespace OrchardCore.DisplayManagement.Handlers
{
    public interface IUpdateModel
    {
        ModelStateDictionary ModelState { get; }
        Task<bool> TryUpdateModelAsync<TModel>(TModel model, string prefix, params Expression<Func<TModel, object?>>[] includeExpressions) where TModel : class;
    }

    public class BuildEditorContext(IUpdateModel updater)
    {
        public IUpdateModel Updater => updater;
    }

    public class UpdateEditorContext(IUpdateModel updater) : BuildEditorContext(updater);
}

namespace OrchardCore.DisplayManagement.Razor
{
    /// <summary>
    /// Base page of the module's views: T localizes their texts.
    /// </summary>
    public abstract class RazorPage<TModel> : Microsoft.AspNetCore.Mvc.Razor.RazorPage<TModel>
    {
        [RazorInject]
        public IViewLocalizer T { get; set; } = default!;
    }
}

namespace OrchardCore.Mvc.ModelBinding
{
    public static class ModelStateDictionaryExtensions
    {
        public static void AddModelError(this ModelStateDictionary modelState, string prefix, string key, string errorMessage) =>
            modelState.AddModelError($"{prefix}.{key}", errorMessage);
    }
}

namespace OrchardCore.ContentManagement.Display.Models
{
    public class BuildPartEditorContext(IUpdateModel updater) : BuildEditorContext(updater);

    public class UpdatePartEditorContext(IUpdateModel updater) : BuildPartEditorContext(updater);
}

namespace OrchardCore.ContentManagement.Display.ContentDisplay
{
    using OrchardCore.ContentManagement.Display.Models;

    public interface IContentPartDisplayDriver : IDisplayDriver<ContentPart, BuildPartEditorContext, UpdatePartEditorContext>;

    /// <summary>
    /// Edits the parts of type TPart; other parts are left to their own drivers.
    /// </summary>
    public abstract class ContentPartDisplayDriver<TPart> : DisplayDriverBase, IContentPartDisplayDriver where TPart : ContentPart
    {
        public abstract Task<IDisplayResult> EditAsync(TPart part, BuildPartEditorContext context);
        public abstract Task<IDisplayResult> UpdateAsync(TPart part, UpdatePartEditorContext context);

        public async Task<IDisplayResult?> BuildEditorAsync(ContentPart part, BuildPartEditorContext context) =>
            part is TPart typed ? await EditAsync(typed, context) : null;

        public async Task<IDisplayResult?> UpdateEditorAsync(ContentPart part, UpdatePartEditorContext context) =>
            part is TPart typed ? await UpdateAsync(typed, context) : null;
    }
}

namespace OrchardCore.ContentTypes.Editors
{
    public class UpdateDefinitionEditorContext<TBuilder>(IUpdateModel updater, TBuilder builder) : UpdateEditorContext(updater)
    {
        public TBuilder Builder => builder;
    }

    public class UpdateTypeEditorContext(IUpdateModel updater, ContentTypeDefinitionBuilder builder) : UpdateDefinitionEditorContext<ContentTypeDefinitionBuilder>(updater, builder);
    public class UpdatePartEditorContext(IUpdateModel updater, ContentPartDefinitionBuilder builder) : UpdateDefinitionEditorContext<ContentPartDefinitionBuilder>(updater, builder);
    public class UpdateTypePartEditorContext(IUpdateModel updater, ContentTypePartDefinitionBuilder builder) : UpdateDefinitionEditorContext<ContentTypePartDefinitionBuilder>(updater, builder);
    public class UpdatePartFieldEditorContext(IUpdateModel updater, ContentPartFieldDefinitionBuilder builder) : UpdateDefinitionEditorContext<ContentPartFieldDefinitionBuilder>(updater, builder);

    public interface IContentTypeDefinitionDisplayDriver : IDisplayDriver<ContentTypeDefinition, BuildEditorContext, UpdateTypeEditorContext>;
    public interface IContentPartDefinitionDisplayDriver : IDisplayDriver<ContentPartDefinition, BuildEditorContext, UpdatePartEditorContext>;
    public interface IContentTypePartDefinitionDisplayDriver : IDisplayDriver<ContentTypePartDefinition, BuildEditorContext, UpdateTypePartEditorContext>;
    public interface IContentPartFieldDefinitionDisplayDriver : IDisplayDriver<ContentPartFieldDefinition, BuildEditorContext, UpdatePartFieldEditorContext>;

    public abstract class ContentDefinitionDisplayDriver<TDefinition, TUpdateContext> : DisplayDriverBase, IDisplayDriver<TDefinition, BuildEditorContext, TUpdateContext>
        where TUpdateContext : BuildEditorContext
    {
        public abstract Task<IDisplayResult?> EditAsync(TDefinition definition, BuildEditorContext context);
        public abstract Task<IDisplayResult?> UpdateAsync(TDefinition definition, TUpdateContext context);

        protected virtual bool CanHandle(TDefinition definition) => true;

        public async Task<IDisplayResult?> BuildEditorAsync(TDefinition definition, BuildEditorContext context) =>
            CanHandle(definition) ? await EditAsync(definition, context) : null;

        public async Task<IDisplayResult?> UpdateEditorAsync(TDefinition definition, TUpdateContext context) =>
            CanHandle(definition) ? await UpdateAsync(definition, context) : null;
    }

    public abstract class ContentTypeDefinitionDisplayDriver : ContentDefinitionDisplayDriver<ContentTypeDefinition, UpdateTypeEditorContext>, IContentTypeDefinitionDisplayDriver;
    public abstract class ContentPartDefinitionDisplayDriver : ContentDefinitionDisplayDriver<ContentPartDefinition, UpdatePartEditorContext>, IContentPartDefinitionDisplayDriver;
    public abstract class ContentTypePartDefinitionDisplayDriver : ContentDefinitionDisplayDriver<ContentTypePartDefinition, UpdateTypePartEditorContext>, IContentTypePartDefinitionDisplayDriver;
    public abstract class ContentPartFieldDefinitionDisplayDriver : ContentDefinitionDisplayDriver<ContentPartFieldDefinition, UpdatePartFieldEditorContext>, IContentPartFieldDefinitionDisplayDriver;

    /// <summary>
    /// Edits a type's use of the part TPart only.
    /// </summary>
    public abstract class ContentTypePartDefinitionDisplayDriver<TPart> : ContentTypePartDefinitionDisplayDriver where TPart : ContentPart
    {
        /// <summary>
        /// Compares the type part's own name; Orchard Core compares the name of its part
        /// definition, which differs when a part is added to a type under another name.
        /// </summary>
        protected override bool CanHandle(ContentTypePartDefinition definition) => definition.Name == typeof(TPart).Name;
    }
}
