/*
 * A menu part that keeps its editor model as a JSON string, defaulting to version 1 with maxDepth
 * 1.
 */
using OrchardCore.ContentManagement;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioMenuPart : ContentPart
{
    public const string DefaultEditorModel = """
{
  "version": 1,
  "maxDepth": 1
}
""";

    public string EditorModel { get; set; } = DefaultEditorModel;
}
