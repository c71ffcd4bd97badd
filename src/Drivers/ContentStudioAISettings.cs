/*
 * Shows and saves ContentStudioAISettings in Orchard's admin settings editors for content types,
 * content parts, parts on a type and fields on a part. All four drivers share one editor instance.
 * On edit, a driver shows nothing unless the current user has ManageContentStudioAI; otherwise it
 * builds the ContentStudioAISettings_Edit shape at Content:20 from the stored settings. On update,
 * the shared editor binds the posted values over the stored ones; a non-null result goes to the
 * driver's definition builder, and the driver then re-renders through EditAsync.
 */
using System.Linq.Expressions;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;
using ZenriTra.OrchardCore.ContentStudio.Core.Permissions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using OrchardCore.ContentManagement.Metadata.Models;
using OrchardCore.ContentTypes.Editors;
using OrchardCore.DisplayManagement.Handlers;
using OrchardCore.DisplayManagement.Views;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Drivers;

/// <summary>
/// Shared logic for the four Orchard settings editors that surface
/// <see cref="ContentStudioAISettings"/> (content type, content part, type-part and part-field).
/// Each driver is responsible for writing the populated model into the matching builder.
/// </summary>
public sealed class ContentStudioAISettingsEditor
{
    private readonly IAuthorizationService _authorizationService;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public ContentStudioAISettingsEditor(
        IAuthorizationService authorizationService,
        IHttpContextAccessor httpContextAccessor)
    {
        _authorizationService = authorizationService;
        _httpContextAccessor = httpContextAccessor;
    }

    /// <summary>
    /// Checks the current request's user against ManageContentStudioAI. Both the edit and update
    /// paths call this, so one permission gates both showing and saving.
    /// </summary>
    public Task<bool> CanManageAsync() =>
        _authorizationService.AuthorizeAsync(_httpContextAccessor.HttpContext?.User, ContentStudioPermissions.ManageContentStudioAI);

    /// <summary>
    /// Fills a model the caller passes in instead of returning a new one, because Initialize hands
    /// its callback a model it has already created.
    /// </summary>
    public static void Populate(ContentDefinition definition, ContentStudioAISettings model)
    {
        var settings = definition.GetSettings<ContentStudioAISettings>();
        model.Enabled = settings.Enabled;
        model.Description = settings.Description;
        model.Instructions = settings.Instructions;
        model.UseWhen = settings.UseWhen;
        model.AvoidWhen = settings.AvoidWhen;
        // Clearing first drops any entries already on the model, so it ends up holding only the
        // definition's stored additional settings.
        model.AdditionalSettings.Clear();
        foreach (var (key, value) in settings.AdditionalSettings)
        {
            model.AdditionalSettings.Add(key, value);
        }
    }

    /// <summary>
    /// Returns null when the user lacks permission or binding fails. Every caller reads null as
    /// "write nothing to the builder".
    /// </summary>
    public async Task<ContentStudioAISettings?> UpdateAsync(ContentDefinition definition, UpdateEditorContext context, string prefix)
    {
        if (!await CanManageAsync())
        {
            return null;
        }

        var model = new ContentStudioAISettings();
        // Starting from the stored values means properties outside the bound list, such as
        // AdditionalSettings, are saved back unchanged instead of being reset to defaults.
        Populate(definition, model);

        // Only these five properties are read from the form, under the given prefix. Posted data
        // cannot change AdditionalSettings.
        return await context.Updater.TryUpdateModelAsync(model, prefix,
            value => value.Enabled,
            value => value.Description,
            value => value.Instructions,
            value => value.UseWhen,
            value => value.AvoidWhen)
            ? model
            : null;
    }
}

/// <summary>
/// Content type settings editor. It follows the same edit and update pattern as the part, type-part
/// and field drivers below.
/// </summary>
public sealed class ContentStudioAITypeSettingsDisplayDriver : ContentTypeDefinitionDisplayDriver
{
    private readonly ContentStudioAISettingsEditor _editor;

    public ContentStudioAITypeSettingsDisplayDriver(ContentStudioAISettingsEditor editor)
    {
        _editor = editor;
    }

    public override async Task<IDisplayResult?> EditAsync(ContentTypeDefinition definition, BuildEditorContext context)
    {
        if (!await _editor.CanManageAsync())
        {
            return null;
        }

        // Populate runs when the shape is built, so the editor shows the type's currently stored
        // settings.
        return Initialize<ContentStudioAISettings>("ContentStudioAISettings_Edit", model => ContentStudioAISettingsEditor.Populate(definition, model))
            .Location("Content:20");
    }

    public override async Task<IDisplayResult?> UpdateAsync(ContentTypeDefinition definition, UpdateTypeEditorContext context)
    {
        // Passes this driver's Prefix so binding reads the fields this driver rendered.
        var updated = await _editor.UpdateAsync(definition, context, Prefix);
        if (updated is not null)
        {
            // Writes only after a permitted, successful bind, so a failed post leaves the stored
            // settings as they were.
            context.Builder.WithSettings(updated);
        }

        // Re-rendering repeats the permission check, so a user who could not update also gets no
        // editor shape back.
        return await EditAsync(definition, context);
    }
}

/// <summary>
/// Content part settings editor, the same pattern as the type driver.
/// </summary>
public sealed class ContentStudioAIPartSettingsDisplayDriver : ContentPartDefinitionDisplayDriver
{
    private readonly ContentStudioAISettingsEditor _editor;

    public ContentStudioAIPartSettingsDisplayDriver(ContentStudioAISettingsEditor editor)
    {
        _editor = editor;
    }

    public override async Task<IDisplayResult?> EditAsync(ContentPartDefinition definition, BuildEditorContext context)
    {
        if (!await _editor.CanManageAsync())
        {
            return null;
        }

        return Initialize<ContentStudioAISettings>("ContentStudioAISettings_Edit", model => ContentStudioAISettingsEditor.Populate(definition, model))
            .Location("Content:20");
    }

    public override async Task<IDisplayResult?> UpdateAsync(ContentPartDefinition definition, UpdatePartEditorContext context)
    {
        var updated = await _editor.UpdateAsync(definition, context, Prefix);
        if (updated is not null)
        {
            context.Builder.WithSettings(updated);
        }

        return await EditAsync(definition, context);
    }
}

/// <summary>
/// Settings editor for a part as attached to a specific content type, the same pattern as the type
/// driver.
/// </summary>
public sealed class ContentStudioAITypePartSettingsDisplayDriver : ContentTypePartDefinitionDisplayDriver
{
    private readonly ContentStudioAISettingsEditor _editor;

    public ContentStudioAITypePartSettingsDisplayDriver(ContentStudioAISettingsEditor editor)
    {
        _editor = editor;
    }

    public override async Task<IDisplayResult?> EditAsync(ContentTypePartDefinition definition, BuildEditorContext context)
    {
        if (!await _editor.CanManageAsync())
        {
            return null;
        }

        return Initialize<ContentStudioAISettings>("ContentStudioAISettings_Edit", model => ContentStudioAISettingsEditor.Populate(definition, model))
            .Location("Content:20");
    }

    public override async Task<IDisplayResult?> UpdateAsync(ContentTypePartDefinition definition, UpdateTypePartEditorContext context)
    {
        var updated = await _editor.UpdateAsync(definition, context, Prefix);
        if (updated is not null)
        {
            context.Builder.WithSettings(updated);
        }

        return await EditAsync(definition, context);
    }
}

/// <summary>
/// Settings editor for a field on a part, the same pattern as the type driver.
/// </summary>
public sealed class ContentStudioAIFieldSettingsDisplayDriver : ContentPartFieldDefinitionDisplayDriver
{
    private readonly ContentStudioAISettingsEditor _editor;

    public ContentStudioAIFieldSettingsDisplayDriver(ContentStudioAISettingsEditor editor)
    {
        _editor = editor;
    }

    public override async Task<IDisplayResult?> EditAsync(ContentPartFieldDefinition definition, BuildEditorContext context)
    {
        if (!await _editor.CanManageAsync())
        {
            return null;
        }

        return Initialize<ContentStudioAISettings>("ContentStudioAISettings_Edit", model => ContentStudioAISettingsEditor.Populate(definition, model))
            .Location("Content:20");
    }

    public override async Task<IDisplayResult?> UpdateAsync(ContentPartFieldDefinition definition, UpdatePartFieldEditorContext context)
    {
        var updated = await _editor.UpdateAsync(definition, context, Prefix);
        if (updated is not null)
        {
            // The field builder receives the same settings model as the other definition levels.
            context.Builder.WithSettings(updated);
        }

        return await EditAsync(definition, context);
    }
}
