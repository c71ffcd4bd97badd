/*
 * Edits the Content Studio editor model that is held in a content type's part settings rather than
 * on each content item. UpdateAsync binds the posted JSON text and requires it to parse to an
 * object. It then hands the builder new settings holding an indented re-serialization of that
 * object. On failure it records a model error and passes no settings to the builder, and every
 * path re-renders through EditAsync from the definition's current settings.
 */
using System.Text.Json;
using Microsoft.Extensions.Localization;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;
using ZenriTra.OrchardCore.ContentStudio.Core.ViewModels;
using OrchardCore.ContentManagement.Metadata.Models;
using OrchardCore.ContentTypes.Editors;
using OrchardCore.DisplayManagement.Handlers;
using OrchardCore.DisplayManagement.Views;
using OrchardCore.Mvc.ModelBinding;
namespace ZenriTra.OrchardCore.ContentStudio.Core.Drivers;
public sealed class ContentStudioPartSettingsDisplayDriver : ContentTypePartDefinitionDisplayDriver<ContentStudioPart>
{
 private static readonly JsonSerializerOptions IndentedJsonOptions = new() { WriteIndented = true };
 private readonly IStringLocalizer S;
 public ContentStudioPartSettingsDisplayDriver(IStringLocalizer<ContentStudioPartSettingsDisplayDriver> localizer)=>S=localizer;
 /// <summary>
 /// Location places this settings editor in the Content zone of the type part editor.
 /// </summary>
 public override Task<IDisplayResult>EditAsync(ContentTypePartDefinition contentTypePartDefinition,BuildEditorContext context)=>Task.FromResult<IDisplayResult>(Initialize<ContentStudioPartSettingsViewModel>("ContentStudioPartSettings_Edit",model=>model.EditorModel=contentTypePartDefinition.GetSettings<ContentStudioPartSettings>().EditorModel).Location("Content"));
 public override async Task<IDisplayResult> UpdateAsync(ContentTypePartDefinition contentTypePartDefinition,UpdateTypePartEditorContext context)
 {
  var model = new ContentStudioPartSettingsViewModel();
  await context.Updater.TryUpdateModelAsync(model,Prefix,value=>value.EditorModel);
  try
  {
   using var document=JsonDocument.Parse(model.EditorModel);
   if(document.RootElement.ValueKind!=JsonValueKind.Object)
   {
    context.Updater.ModelState.AddModelError(Prefix,nameof(model.EditorModel),S["The Content Studio editor model must be a JSON object."]);return await EditAsync(contentTypePartDefinition, context);
   }
   // The saved value is the reformatted JSON rather than the submitted text, so whitespace
   // differences in the input are not kept.
   context.Builder.WithSettings(new ContentStudioPartSettings{EditorModel=JsonSerializer.Serialize(document.RootElement,IndentedJsonOptions)});
  }
  catch (JsonException exception)
  {
   context.Updater.ModelState.AddModelError(Prefix, nameof(model.EditorModel), S["The Content Studio editor model is invalid JSON: {0}", exception.Message]);
  }
  return await EditAsync(contentTypePartDefinition, context);
 }
}
