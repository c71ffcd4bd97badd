/*
 * Part settings that hold a JSON editor model string, defaulting to a document that contains only
 * version 1.
 */
namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioPartSettings
{
    public string EditorModel { get; set; } = """
{
  "version": 1
}
""";
}
