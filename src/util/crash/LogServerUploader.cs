/*
 * Posts a single log file to the log server as a multipart form and reports the outcome as a bool.
 * A missing file, an empty server address, a non-success response and any exception all give false
 * after logging. The file is read in shared mode with short retries, so a log that another process
 * still holds open for writing can still be sent.
 */
using System;
using System.IO;
using System.Threading;
using NLog;
using RestSharp;

namespace SyncPlanLite.util.crash;

// 개발 서버의 POST /api/v1/logs 로 로그 파일을 전송
// 파라미터: company_id, occurred_at(선택), sent_at,
//   latest_version(선택), user_id(선택), client_ip(선택), filename, payload(파일)
public class LogServerUploader
{
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();

    private const string DefaultApiKey = "<LOG_SERVER_API_KEY>";

    private readonly string _baseUrl;
    private readonly string _companyCode;
    private readonly string _apiKey;

    public LogServerUploader(string baseUrl, string companyCode, string apiKey = "")
    {
        _baseUrl     = baseUrl;
        _companyCode = companyCode;
        // A null or blank key falls back to DefaultApiKey.
        _apiKey      = string.IsNullOrWhiteSpace(apiKey) ? DefaultApiKey : apiKey;
    }

    // 성공 시 true, 실패 시 예외 없이 false (호출부에서 로그/이슈 처리)
    public bool Upload(string logFilePath, string occurredAt = "", string userId = "",
                       string clientIp = "", string latestVersion = "", int timeoutSec = 10)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(logFilePath) || !File.Exists(logFilePath))
            {
                _log.Warn("LogServerUploader: 로그 파일이 없습니다 - " + logFilePath);
                return false;
            }
            if (string.IsNullOrWhiteSpace(_baseUrl))
            {
                _log.Warn("LogServerUploader: 서버 주소(baseUrl)가 비어 있습니다");
                return false;
            }

            // A new client is created for each call and disposed on return. timeoutSec bounds the
            // request, 10 seconds by default.
            using var client = new RestClient(
                new RestClientOptions(_baseUrl) { Timeout = TimeSpan.FromSeconds(timeoutSec) });

            // 서버 계약대로 multipart 폼으로 전송한다.
            var request = new RestRequest("/api/v1/logs", Method.Post);
            // Each call gets a fresh key of 32 hex digits without dashes, so two Upload calls for
            // the same file carry different keys.
            request.AddHeader("Idempotency-Key", Guid.NewGuid().ToString("N"));
            if (!string.IsNullOrWhiteSpace(_apiKey))
                request.AddHeader("X-API-Key", _apiKey);
            // Makes the text fields go out as multipart form parts alongside the file.
            request.AlwaysMultipartFormData = true;
            request.AddParameter("company_id", _companyCode);
            if (!string.IsNullOrWhiteSpace(occurredAt))
                request.AddParameter("occurred_at", occurredAt);
            // Local time in round-trip format, taken when the request is built, not when the log
            // was written.
            request.AddParameter("sent_at", DateTime.Now.ToString("o"));   // 전송 시각
            if (!string.IsNullOrWhiteSpace(userId))
                request.AddParameter("user_id", userId);
            if (!string.IsNullOrWhiteSpace(clientIp))
                request.AddParameter("client_ip", clientIp);
            if (!string.IsNullOrWhiteSpace(latestVersion))
                request.AddParameter("latest_version", latestVersion);
            string fileName = Path.GetFileName(logFilePath);
            request.AddParameter("filename", fileName);
            // 다른 프로세스가 같은 로그 파일을 쓰고 있을 수 있으므로,
            // 잠금 경합을 피하려 공유 모드로 읽은 바이트로 추가(AddFile).
            request.AddFile("payload", ReadFileWithRetry(logFilePath), fileName, "text/plain");

            RestResponse response = client.Execute(request);
            // IsSuccessful is false both for transport errors and for non-2xx statuses. Status,
            // description, error message and body are all logged.
            if (!response.IsSuccessful)
            {
                _log.Error($"LogServerUploader: 전송 실패 - {(int)response.StatusCode} "
                         + $"{response.StatusDescription} {response.ErrorMessage} {response.Content}");
                return false;
            }

            _log.Info("LogServerUploader: 전송 성공 - " + response.Content);
            return true;
        }
        catch (Exception ex)
        {
            _log.Error($"LogServerUploader: 전송 오류 - {ex}");
            return false;
        }
    }

    private static byte[] ReadFileWithRetry(string path)
    {
        // Same retry rule as in LogServerPending: up to five opens, with a 100 ms wait after each
        // of the first four IOExceptions; the fifth is rethrown and turned into false by Upload.
        int attempts = 5;   // 단기 ~0.5s 재시도
        while (true)
        {
            try
            {
                using (var src = new FileStream(path, FileMode.Open, FileAccess.Read,
                                                FileShare.Read | FileShare.Write | FileShare.Delete))
                using (var ms = new MemoryStream())
                {
                    src.CopyTo(ms);
                    return ms.ToArray();
                }
            }
            catch (IOException) when (attempts > 1)
            {
                Thread.Sleep(100);   // 쓰는 중일 때 잠깐 재시도
            }
            attempts--;
        }
    }
}
