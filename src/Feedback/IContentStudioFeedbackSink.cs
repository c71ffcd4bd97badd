/*
 * Accepts a feedback submission asynchronously and returns a receipt, with optional cancellation.
 */
namespace ZenriTra.OrchardCore.ContentStudio.Core.Feedback;
public interface IContentStudioFeedbackSink
{
    Task<ContentStudioFeedbackReceipt> SubmitAsync(ContentStudioFeedbackSubmission submission, CancellationToken cancellationToken = default);
}
