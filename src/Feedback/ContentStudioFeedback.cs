/*
 * Holds the data for one piece of Content Studio feedback. A submission carries the tenant, the
 * optional user, the time sent, the studio version, the message, optional route and content-item
 * details, free-form JSON context and an optional screenshot. A receipt returns a reference
 * string. The exception has the three standard constructors and adds no members of its own.
 */
using System.Text.Json.Nodes;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Feedback;

public sealed record ContentStudioFeedbackSubmission
{
    public required string Tenant { get; init; }
    public string? UserId { get; init; }
    public string? UserName { get; init; }
    /// <summary>
    /// The Utc in the name is not checked, so a DateTime of any kind is accepted.
    /// </summary>
    public required DateTime SubmittedUtc { get; init; }
    public required string StudioVersion { get; init; }
    public required string Message { get; init; }
    public string? Route { get; init; }
    public string? ContentItemId { get; init; }
    public string? ContentItemVersionId { get; init; }
    public string? ContentType { get; init; }
    /// <summary>
    /// Context starts as an empty JSON object, so callers can add entries without a null check
    /// unless an initializer sets it to null.
    /// </summary>
    public JsonObject Context { get; init; } = [];
    public ContentStudioFeedbackScreenshot? Screenshot { get; init; }
}

public sealed record ContentStudioFeedbackScreenshot(string ContentType, ReadOnlyMemory<byte> Data);
public sealed record ContentStudioFeedbackReceipt(string Reference);

public sealed class ContentStudioFeedbackUnavailableException : Exception
{
    public ContentStudioFeedbackUnavailableException() { }
    public ContentStudioFeedbackUnavailableException(string message) : base(message) { }
    public ContentStudioFeedbackUnavailableException(string message, Exception innerException) : base(message, innerException) { }
}
