/*
 * Binds the posted JSON text for a taxonomy part, requires an object root and, if present, an
 * integer maxDepth from 1 to 10, then saves an indented copy onto the part. Each failed check adds
 * an error under EditorModel and returns before the part is changed. All paths re-render the
 * editor from the part's stored value.
 */
using System.Text.Json;
using Microsoft.Extensions.Localization;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;
using ZenriTra.OrchardCore.ContentStudio.Core.ViewModels;
using OrchardCore.ContentManagement.Display.ContentDisplay;
using OrchardCore.ContentManagement.Display.Models;
using OrchardCore.DisplayManagement.Views;
using OrchardCore.Mvc.ModelBinding;
namespace ZenriTra.OrchardCore.ContentStudio.Core.Drivers;
public sealed class ContentStudioTaxonomyPartDisplayDriver : ContentPartDisplayDriver<ContentStudioTaxonomyPart>
{
 private static readonly JsonSerializerOptions IndentedJsonOptions = new() { WriteIndented = true };
 private readonly IStringLocalizer S;
 public ContentStudioTaxonomyPartDisplayDriver(IStringLocalizer<ContentStudioTaxonomyPartDisplayDriver> localizer)=>S=localizer;
 public override Task<IDisplayResult>EditAsync(ContentStudioTaxonomyPart part,BuildPartEditorContext context)=>Task.FromResult<IDisplayResult>(Initialize<ContentStudioTaxonomyPartViewModel>("ContentStudioTaxonomyPart_Edit",model=>model.EditorModel=part.EditorModel));
 public override async Task<IDisplayResult> UpdateAsync(ContentStudioTaxonomyPart part, UpdatePartEditorContext context)
 {
  var model = new ContentStudioTaxonomyPartViewModel();
  await context.Updater.TryUpdateModelAsync(model,Prefix,value=>value.EditorModel);
  try
  {
   using var document=JsonDocument.Parse(model.EditorModel);
   if(document.RootElement.ValueKind!=JsonValueKind.Object)
   {
    AddError(context,S["The Content Studio taxonomy model must be a JSON object."]);return await EditAsync(part,context);
   }
   // A missing maxDepth is accepted; a value of 4 passes, while "4" as a string, 4.5, 0 or 11 are
   // rejected.
   if(document.RootElement.TryGetProperty("maxDepth",out var maxDepth)&&(maxDepth.ValueKind!=JsonValueKind.Number||!maxDepth.TryGetInt32(out var depth)||depth<1||depth>10))
   {
    AddError(context,S["The maxDepth value must be a whole number between 1 and 10."]);return await EditAsync(part,context);
   }
   part.EditorModel=JsonSerializer.Serialize(document.RootElement,IndentedJsonOptions);
  }
  catch(JsonException exception)
  {AddError(context,S["The Content Studio taxonomy model is invalid JSON: {0}",exception.Message]);}
  return await EditAsync(part,context);
 }
 /// <summary>
 /// Errors are keyed by the prefix and the EditorModel name so they attach to the editor field.
 /// </summary>
 private void AddError(UpdatePartEditorContext context, LocalizedString message) => context.Updater.ModelState.AddModelError(Prefix, nameof(ContentStudioTaxonomyPartViewModel.EditorModel), message);
}
