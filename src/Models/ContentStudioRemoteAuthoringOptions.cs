/*
 * Remote-authoring options for the ContentStudio:RemoteAuthoring section, adding a save-draft
 * switch that is off by default.
 */
namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioRemoteAuthoringOptions : ContentStudioAuthoringOptions
{
    public const string SectionName = "ContentStudio:RemoteAuthoring";

    public bool AllowSaveDraft { get; set; }
}
