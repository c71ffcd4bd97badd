using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.ContentManagement;
using OrchardCore.ContentManagement.Metadata;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Tests;

/// <summary>
/// The example site in memory; posts are sent as its admin forms send them and not redirected.
/// </summary>
public sealed class Site : WebApplicationFactory<Program>
{
    public ContentDefinitionStore Definitions => Services.GetRequiredService<ContentDefinitionStore>();

    public List<ContentItem> Items => Services.GetRequiredService<List<ContentItem>>();

    public Task<HttpResponseMessage> PostAsync(string url, params (string Name, string Value)[] fields) =>
        CreateClient(new() { AllowAutoRedirect = false })
            .PostAsync(url, new FormUrlEncodedContent(fields.Select(field => KeyValuePair.Create(field.Name, field.Value))));
}
