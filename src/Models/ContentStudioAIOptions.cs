/*
 * Extends the authoring options for the ContentStudio:AI section with a publish switch, off by
 * default, a prompt cap of 8000 and 10 requests a minute.
 */
namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioAIOptions : ContentStudioAuthoringOptions
{
    public const string SectionName = "ContentStudio:AI";

    public bool AllowPublish { get; set; }

    public int MaxPromptLength { get; set; } = 8000;

    public int MaxRequestsPerMinute { get; set; } = 10;
}
