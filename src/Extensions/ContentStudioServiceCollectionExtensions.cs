using Microsoft.Extensions.DependencyInjection;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Extensions;

/// <summary>
/// Registration helpers for optional Content Studio enhancement modules.
/// </summary>
public static class ContentStudioServiceCollectionExtensions
{
    /// <summary>
    /// Registers a descriptor-only admin extension. Keep this call in an optional module; never make the main Content Studio module depend on the optional feature ids.
    /// </summary>
    public static IServiceCollection AddContentStudioExtension(this IServiceCollection services, ContentStudioExtensionDescriptor descriptor)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(descriptor);

        // Each call adds another singleton registration, so several optional modules can each
        // contribute a descriptor and be resolved together as IContentStudioExtensionProvider
        // instances.
        services.AddSingleton<IContentStudioExtensionProvider>(new StaticContentStudioExtensionProvider(descriptor));
        return services;
    }

    /// <summary>
    /// Wraps a fixed descriptor so registration needs no extra provider class; the same descriptor
    /// instance is returned for the lifetime of the container.
    /// </summary>
    private sealed class StaticContentStudioExtensionProvider : IContentStudioExtensionProvider
    {
        public StaticContentStudioExtensionProvider(ContentStudioExtensionDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        public ContentStudioExtensionDescriptor Descriptor { get; }
    }
}
