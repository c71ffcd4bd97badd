using System;
using System.Collections.Generic;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Extensions;

/// <summary>
/// Describes admin UI extensions registered by an optional enhancement module.
/// </summary>
/// <param name="Id">A stable extension identifier, commonly the enhancement feature id, for example ZenriTra.ContentStudio.Enhancements.Fields.</param>
/// <param name="Version">The extension version returned to the browser for visibility and debugging.</param>
/// <param name="ModuleUrl">The browser-loadable module URL never a Lucid.js source module.</param>
/// <param name="FieldEditors">Editor registrations contributed by this extension. May be empty for a style-only extension.</param>
/// <param name="StyleUrls">Optional CSS URLs loaded before the extension module.</param>
/// <param name="ContractVersion">The admin extension contract version. Increment only for breaking admin-contract changes.</param>
public sealed record ContentStudioExtensionDescriptor(
    string Id,
    string Version,
    string ModuleUrl,
    IReadOnlyList<ContentStudioFieldEditorDescriptor> FieldEditors,
    IReadOnlyList<string>? StyleUrls = null,
    int ContractVersion = 1
);

/// <summary>
/// Describes a Lucid built-in field editor replacement.
/// </summary>
/// <param name="Id">A stable editor identifier.</param>
/// <param name="FieldType">The Orchard field type name, for example Checkbox or Multiline Text.</param>
/// <param name="ElementName">The registered Lucid element tag name, for example o-field-checkbox.</param>
/// <param name="ValueKeys">Fully qualified value compatibility keys for nodes that store values at root level instead of ContentItem.FieldName.FieldName.</param>
/// <param name="Editor">Optional Orchard field editor name that must also match, allowing one field type to expose multiple style variants.</param>
/// <param name="Priority">Optional tie-breaker. Higher priority wins when two descriptors match the same node.</param>
public sealed record ContentStudioFieldEditorDescriptor(
    string Id,
    string FieldType,
    string ElementName,
    IReadOnlyList<string> ValueKeys,
    string? Editor = null,
    int Priority = 0
);
