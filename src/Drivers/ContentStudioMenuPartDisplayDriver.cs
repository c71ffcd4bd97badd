/*
 * Validates and stores the JSON text that editors type for a menu part's Content Studio model.
 * UpdateAsync binds the posted text and parses it. It then checks that the root is an object and
 * that the optional maxDepth, allowedItemTypes and allowedContentTypes properties have the
 * expected shapes. Only after all checks pass does it write an indented copy back to the part.
 * Each failure adds a model error under the EditorModel key and ends in EditAsync, which rebuilds
 * the editor from the part's stored value.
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
public sealed class ContentStudioMenuPartDisplayDriver : ContentPartDisplayDriver<ContentStudioMenuPart>
{
 /// <summary>
 /// Shared across saves so the stored JSON is always written pretty-printed with the same settings.
 /// </summary>
 private static readonly JsonSerializerOptions IndentedJsonOptions = new() { WriteIndented = true };
 private readonly IStringLocalizer S;
 public ContentStudioMenuPartDisplayDriver(IStringLocalizer<ContentStudioMenuPartDisplayDriver> localizer)=>S=localizer;
 public override Task<IDisplayResult>EditAsync(ContentStudioMenuPart part,BuildPartEditorContext context)=>Task.FromResult<IDisplayResult>(Initialize<ContentStudioMenuPartViewModel>("ContentStudioMenuPart_Edit",model=>model.EditorModel=part.EditorModel));
 public override async Task<IDisplayResult> UpdateAsync(ContentStudioMenuPart part, UpdatePartEditorContext context)
 {
  var model = new ContentStudioMenuPartViewModel();
  await context.Updater.TryUpdateModelAsync(model,Prefix,value=>value.EditorModel);
  try
  {
   using var document=JsonDocument.Parse(model.EditorModel);
   if(document.RootElement.ValueKind!=JsonValueKind.Object)
   {
    AddError(context,S["The Content Studio menu model must be a JSON object."]);return await EditAsync(part,context);
   }
    // An absent maxDepth passes; when present it must be an integer from 1 to 10, so 2.5 fails
    // TryGetInt32, a quoted "3" fails the kind check, and 0 or 11 fail the range.
    if(document.RootElement.TryGetProperty("maxDepth",out var maxDepth)&&(maxDepth.ValueKind!=JsonValueKind.Number||!maxDepth.TryGetInt32(out var depth)||depth<1||depth>10))
    {
     AddError(context,S["The maxDepth value must be a whole number between 1 and 10."]);return await EditAsync(part,context);
    }
    if(!IsStringArray(document.RootElement,"allowedItemTypes"))
    {
     AddError(context,S["The allowedItemTypes value must be an array of non-empty strings."]);return await EditAsync(part,context);
    }
    if(!IsStringArray(document.RootElement,"allowedContentTypes"))
    {
     AddError(context,S["The allowedContentTypes value must be an array of non-empty strings."]);return await EditAsync(part,context);
    }

   // Re-serializing the parsed root keeps every property, including ones not validated above, but
   // normalizes the whitespace of the submitted text.
   part.EditorModel=JsonSerializer.Serialize(document.RootElement,IndentedJsonOptions);
  }
  catch(JsonException exception)
  {AddError(context,S["The Content Studio menu model is invalid JSON: {0}",exception.Message]);}
  return await EditAsync(part,context);
 }
 private static bool IsStringArray(JsonElement root,string property)
 {
  // A missing property counts as valid, and an empty array passes because All is true for no
  // items; ["menu", " "] fails on the blank entry, and a null value fails as a non-array.
  return !root.TryGetProperty(property,out var value)||value.ValueKind==JsonValueKind.Array&&value.EnumerateArray().All(item=>item.ValueKind==JsonValueKind.String&&!string.IsNullOrWhiteSpace(item.GetString()));
 }
 private void AddError(UpdatePartEditorContext context, LocalizedString message) => context.Updater.ModelState.AddModelError(Prefix, nameof(ContentStudioMenuPartViewModel.EditorModel), message);
}
