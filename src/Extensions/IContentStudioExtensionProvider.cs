/*
 * Exposes a single extension descriptor supplied by each implementing provider.
 */
namespace ZenriTra.OrchardCore.ContentStudio.Core.Extensions;
public interface IContentStudioExtensionProvider
{
    ContentStudioExtensionDescriptor Descriptor { get; }
}
