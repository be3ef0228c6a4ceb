/*
 * Request and response shapes for the calls in Jira. Factory methods build the two request types
 * from Jira's constants, and they are serialized in camelCase. The response types are filled by
 * case-insensitive parsing and keep empty defaults for fields that are absent.
 */
namespace SyncPlanLite.util.crash;

internal class CustomerRequest
{
    public static CustomerRequest From(string summary, string description)
    {
        CustomerRequest customerRequest = new()
        {
            RequestParticipants = [Jira.ParticipantId],
            ServiceDeskId = Jira.ServiceDeskId,
            RequestTypeId = Jira.RequestTypeId,
            RequestFieldValues = new(summary, description)
        };
        
        return customerRequest;
    }
    
    /// <summary>
    /// Empty defaults keep unset arrays and strings from serializing as null.
    /// </summary>
    public string[] RequestParticipants { get; set; } = [];
    public string ServiceDeskId { get; set; } = string.Empty;
    public string RequestTypeId { get; set; } = string.Empty;
    public RequestFieldValues? RequestFieldValues { get; set; }
}

internal class RequestFieldValues(string summary, string description)
{
    public string Summary { get; set; } = summary;
    public string Description { get; set; } = description;
}

internal class TemporaryAttachment
{
    public static TemporaryAttachment Of(string temporaryAttachmentId)
    {
        TemporaryAttachment temporaryAttachment = new()
        {
            TemporaryAttachmentIds = [temporaryAttachmentId],
            Public = true
        };
        
        return temporaryAttachment;
    }
    public string[] TemporaryAttachmentIds { get; set; } = [];
    public bool Public { get; set; }
}

#region response model

internal class TemporaryAttachmentsInfo
{
    /// <summary>
    /// Stays empty when the response has no temporaryAttachments field, which the caller checks
    /// with Any().
    /// </summary>
    public TemporaryAttachmentInfo[] TemporaryAttachments { get; set; } = [];
}

internal class TemporaryAttachmentInfo
{
    public string TemporaryAttachmentId { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;    
}

internal class IssueInfo
{
    public string IssueId { get; set; } = string.Empty;
    public string IssueKey { get; set; } = string.Empty;
}
#endregion
