/*
 * Shared base for the AI and remote-authoring options. The defaults are: disabled, create and
 * update allowed, block removal off, no content types listed, and 20 operations.
 */
namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public class ContentStudioAuthoringOptions
{
    public bool Enabled { get; set; }
    public bool AllowCreate { get; set; } = true;
    public bool AllowUpdate { get; set; } = true;
    public bool AllowRemoveBlocks { get; set; }
    public string[] AllowedContentTypes { get; set; } = [];
    public int MaxOperations { get; set; } = 20;
}
