using System.ComponentModel.DataAnnotations;

namespace ZenriTra.OrchardCore.ContentStudio.Core.ViewModels;

public sealed class ContentStudioTaxonomyPartViewModel
{
    /// <summary>
    /// An empty field binds as an empty string, which the driver reports as invalid JSON.
    /// </summary>
    [DisplayFormat(ConvertEmptyStringToNull = false)]
    public string EditorModel { get; set; } = string.Empty;
}
