/*
 * A content part with no members of its own; the migration registers it as attachable.
 */
using OrchardCore.ContentManagement;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioPart : ContentPart;
