// Part of the server stand-in (Program.cs): stands in for the log server the program uploads its
// log files to (LogServerUploader: POST /api/v1/logs, a multipart form with company_id,
// occurred_at, sent_at, user_id, client_ip, latest_version, filename and the file as payload;
// DiagnosticsModule.SendLogToServer and StartupLogServerSync, which resends LogServerPending's queue).
// The address is LogServerUrl of SystemConfiguration.json.
// Each upload is kept in its data folder (--Data) as
//   <Data>/logs/<company_id>/<received yyyyMMdd-HHmmss-fff>-<Idempotency-Key>/<filename>  (the payload)
//   ... /upload.json  (the form fields and the headers' key)
// An upload whose Idempotency-Key was already received is answered with the entry kept before.
using System.Text.Json;

static class LogRoutes
{
    public static void Map(WebApplication app, string arg)
    {
        var logs = Path.Combine(arg, "logs");
        var gate = new object();

        app.MapPost("/api/v1/logs", async (HttpRequest request) =>
        {
            if (!request.HasFormContentType)
                return Results.BadRequest(new { message = "multipart form expected" });
            var form = await request.ReadFormAsync();
            var payload = form.Files["payload"];
            if (payload == null)
                return Results.BadRequest(new { message = "payload missing" });
            var company = Path.GetFileName(form["company_id"].ToString());
            var fileName = Path.GetFileName(string.IsNullOrWhiteSpace(form["filename"]) ? payload.FileName : form["filename"].ToString());
            var key = Path.GetFileName(request.Headers["Idempotency-Key"].ToString());
            var folder = Path.Combine(logs, string.IsNullOrEmpty(company) ? "_" : company);
            using var content = new MemoryStream();
            await payload.CopyToAsync(content);

            lock (gate)
            {
                if (!string.IsNullOrEmpty(key) && Directory.Exists(folder)
                    && Directory.GetDirectories(folder, "*-" + key).FirstOrDefault() is { } kept)
                    return Results.Ok(new { id = Path.GetFileName(kept), duplicate = true });

                var id = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + (string.IsNullOrEmpty(key) ? Guid.NewGuid().ToString("N") : key);
                var entry = Directory.CreateDirectory(Path.Combine(folder, id)).FullName;
                File.WriteAllBytes(Path.Combine(entry, fileName), content.ToArray());
                var fields = form.Keys.ToDictionary(k => k, k => form[k].ToString());
                fields["idempotency_key"] = key;
                File.WriteAllText(Path.Combine(entry, "upload.json"), JsonSerializer.Serialize(fields, new JsonSerializerOptions { WriteIndented = true }));
                return Results.Created($"/api/v1/logs/{id}", new { id, filename = fileName, size = content.Length });
            }
        });
    }
}
