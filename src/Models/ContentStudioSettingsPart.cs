/*
 * A content part with no members; the migration makes it attachable to content types.
 */
using OrchardCore.ContentManagement;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioSettingsPart : ContentPart;
