/*
 * Files a service desk request and attaches one file to it through three REST calls that share
 * state in instance fields. The create call stores the returned issue key, and the temporary
 * upload stores the temporary attachment id. The attachment call then uses both to link that
 * upload to the request. CreateBugIssueWithFile and CreatePerformanceIssueWithFile run the calls
 * in that order, after SetFilePath has set the file. Each call builds a new client with basic
 * authentication, and failures are logged and rethrown.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.Json;
using NLog;
using RestSharp;
using RestSharp.Authenticators;

namespace SyncPlanLite.util.crash;

public class Jira
{
	private const string JiraApiId = "reporter@servicedesk.example";
	private const string JiraApiKey = "<JIRA_API_KEY>";
	private const string BugIssueTitle = "Smart gantt bug report";
	private const string BugIssueDescription = "An error has occurred.";
	/// <summary>
	/// These are sent as the serviceDeskId, requestTypeId and requestParticipants fields of every
	/// request built by CustomerRequest.From.
	/// </summary>
	public const string ServiceDeskId = "6";
	public const string RequestTypeId = "52";
	public const string ParticipantId = "<JIRA_PARTICIPANT_ID>";
    public const string GetJiraIssueUrl = "https://rnd-tracker.example/rest/api/2/issue/{0}";
    public const string GetBugIssueUrl = "https://servicedesk.example/rest/servicedeskapi/request/{0}";
    public const string PostCreateBugIssueUrl = "https://servicedesk.example/rest/servicedeskapi/request";
    public const string PostAttachTemporaryFileUrl = "https://servicedesk.example/rest/servicedeskapi/servicedesk/6/attachTemporaryFile";
    public const string PostAttachmentUrl = "https://servicedesk.example/rest/servicedeskapi/request/{0}/attachment";

    /// <summary>
    /// Set by SetFilePath and read only by AttachTemporaryFile.
    /// </summary>
    private string _filePath = "";
    /// <summary>
    /// Filled only from a 201 Created response; otherwise it keeps its previous value, which is
    /// empty on a new instance.
    /// </summary>
    private string _issueKey = "";
    /// <summary>
    /// Filled only from a 201 Created upload response with at least one entry. Attachment makes no
    /// call while this is empty.
    /// </summary>
    private string _temporaryAttachmentId = "";
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();

    public RestResponse GetApi(string url)
	{
        try
        {
            var restClient = GetRestClientWithJiraAuth(url);
            var request = GetRestRequest(Method.Get);

            // Returns the raw response whatever its status; the catch rethrows unchanged.
            return restClient.Execute(request);
        }
        catch (Exception)
        {
            throw;
        }
    }
	public RestResponse CreateBugIssue(string url)
	{
        try
        {
            _log.Info("Jira CreateBugIssue");
            var restClient = GetRestClientWithJiraAuth(url);
            var request = GetRestRequest(Method.Post);

            var customerRequest = GetCustomerRequest();
            // The body is serialized here in camelCase, so the JSON keys are serviceDeskId,
            // requestTypeId, requestParticipants and requestFieldValues, which holds summary and
            // description.
            request.AddJsonBody(Serialize(customerRequest));
            var response = restClient.Execute(request);
            // The key is read from the response before returning, so the later attachment call can
            // address this request.
            SetIssueKey(response);
            return response;
        }
        catch (Exception e)
        {
            _log.Error($"CreateBugIssueError: {e}");
            throw;
        }
    }
    private static CustomerRequest GetCustomerRequest()
    {
        return CustomerRequest.From(BugIssueTitle, BugIssueDescription);
    }
    private void SetIssueKey(RestResponse response)
    {
        try
        {
            _log.Info("Jira SetIssueKey");
            // Any other status, including 200, leaves _issueKey as it was.
            if (response.StatusCode is HttpStatusCode.Created)
            {
                // Case-insensitive parsing lets a camelCase issueKey in the body fill IssueKey.
                var model = (IssueInfo)GetDeserializeObject(response, typeof(IssueInfo));

                if (model is not null)
                {
                    _issueKey = model.IssueKey;
                }
            }
        }
        catch (Exception e)
        {
            _log.Error($"SetIssueKeyError: {e}");
            throw;
        }
    }

    public RestResponse AttachTemporaryFile(string url)
	{
        try
        {
            _log.Info("Jira AttachTemporaryFile");
            var restClient = GetRestClientWithJiraAuth(url);
            var request = GetRestRequest(Method.Post);

            request.AddFile("file", _filePath);
            // This header lets the server accept the multipart upload without its XSRF check.
            request.AddHeader("X-Atlassian-Token", "no-check");

            var response = restClient.Execute(request);
            SetTemporaryAttachmentId(response);
            return response;
        }
        catch (Exception e)
        {
            _log.Error($"AttachTemporaryFileError: {e}");
            throw;
        }
    }
    private void SetTemporaryAttachmentId(RestResponse response)
    {
        try
        {
            _log.Info("Jira SetTemporaryAttachmentId");
            if (response.StatusCode is HttpStatusCode.Created)
            {
                var model = (TemporaryAttachmentsInfo)GetDeserializeObject(response, typeof(TemporaryAttachmentsInfo));
                var temporaryAttachments = model.TemporaryAttachments;

                // Only the first temporary attachment is used, and an empty list leaves the stored
                // id unchanged.
                if (temporaryAttachments.Any())
                {
                    _temporaryAttachmentId = temporaryAttachments[0].TemporaryAttachmentId;
                }
            }
        }
        catch (Exception e)
        {
            _log.Error($"SetTemporaryAttachmentIdError: {e}");
            throw;
        }
    }

	private static object GetDeserializeObject(RestResponse response, Type type)
	{
        var options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };

        // A null body is parsed as an empty string, which the deserializer rejects by throwing;
        // callers log and rethrow that.
        return JsonSerializer.Deserialize(response.Content ?? "", type, options) ?? new object();
	}

    public RestResponse? Attachment(string url)
    {
        try
        {
            _log.Info("Jira Attachment");
            // Without a temporary attachment id no request is made and null is returned, so the
            // WithFile flows then end without an attachment.
            if (string.IsNullOrEmpty(_temporaryAttachmentId)) return null;
            // The {0} in the URL is replaced by the stored issue key; an empty key leaves that
            // path segment empty.
            var restClient = GetRestClientWithJiraAuth(String.Format(url, GetIssueKey()));
            var request = GetRestRequest(Method.Post);

            var temporaryAttachment = GetTemporaryAttachment();
            var bodyString = Serialize(temporaryAttachment);
            // After camelCase serialization the body is
            // {"temporaryAttachmentIds":[id],"public":true}.
            request.AddJsonBody(bodyString);

            return restClient.Execute(request);
        }
        catch (Exception e)
        {
            _log.Error($"AttachmentError: {e}");
            throw;
        }
    }

    private TemporaryAttachment GetTemporaryAttachment()
    {
        return TemporaryAttachment.Of(_temporaryAttachmentId);
    }
    private static string Serialize(Object obj)
    {
        return JsonSerializer.Serialize(obj, new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        });
    }

    /// <summary>
    /// Uses the full endpoint as the base URL; the requests carry no resource path, so they go to
    /// that URL as is.
    /// </summary>
    private static RestClient GetRestClientWithJiraAuth(string url)
	{
		return new RestClient(new RestClientOptions
        {
            Authenticator = new HttpBasicAuthenticator(JiraApiId, JiraApiKey),
            BaseUrl = new Uri(url)
        });
    }

    /// <summary>
    /// Sets JSON format and no resource path; every call in this class uses it.
    /// </summary>
    private static RestRequest GetRestRequest(Method method)
    {
        return new RestRequest
        {
            Method = method,
            RequestFormat = DataFormat.Json
        };
    }

	public string GetIssueKey()
	{
        return _issueKey;
    }

    /// <summary>
    /// Stops at the first step that throws. A non-success status does not throw; it only leaves the
    /// stored key or id unchanged before the next step runs.
    /// </summary>
    public void CreateBugIssueWithFile()
	{
        try
        {
            _log.Info("Jira CreateBugIssueWithFile");
            CreateBugIssue(PostCreateBugIssueUrl);
            AttachTemporaryFile(PostAttachTemporaryFileUrl);
            Attachment(PostAttachmentUrl);
        }
        catch (Exception e)
        {
            _log.Error($"CreateBugIssueWithFileError: {e}");
            throw;
        }
    }

    /// <summary>
    /// Same three steps as CreateBugIssueWithFile; only the created request's summary and
    /// description differ.
    /// </summary>
    public void CreatePerformanceIssueWithFile()
    {
        try
        {
            _log.Info("Jira CreatePerformanceIssueWithFile");
            CreatePerformanceIssue(PostCreateBugIssueUrl);
            AttachTemporaryFile(PostAttachTemporaryFileUrl);
            Attachment(PostAttachmentUrl);
        }
        catch (Exception e)
        {
            _log.Error($"CreateBugIssueWithFileError: {e}");
            throw;
        }
    }
    public RestResponse CreatePerformanceIssue(string url)
    {
        try
        {
            _log.Info("Jira CreatePerformanceIssue");
            var restClient = GetRestClientWithJiraAuth(url);
            var request = GetRestRequest(Method.Post);

            // Builds the request directly instead of through GetCustomerRequest, with its own
            // summary and description.
            var customerRequest = CustomerRequest.From("Smart Gantt Performance Log", "Performance Log");
            request.AddJsonBody(Serialize(customerRequest));
            var response = restClient.Execute(request);
            SetIssueKey(response);
            return response;
        }
        catch (Exception e)
        {
            _log.Error($"CreatePerformanceIssueError: {e}");
            throw;
        }
    }
    /// <summary>
    /// Must be called before AttachTemporaryFile. The path is read only when the upload request is
    /// built.
    /// </summary>
    public void SetFilePath(string filePath)
    {
        _filePath = filePath;
    }
}
