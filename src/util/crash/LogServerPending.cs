/*
 * Keeps copies of session logs until they are uploaded. A marker file names the running session's
 * log and user, and ClearSessionMarker deletes it at a normal exit. If OnSessionStart still finds
 * the marker, that log is copied into a timestamped folder under pending and a line is added to a
 * tab-separated queue file. Callers read the queue with ReadPending, upload the copies, then pass
 * the delivered paths to RemoveSent, which rewrites the queue and deletes those copies. Every
 * public method holds one static lock, and the NoLock helpers expect it to be held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;

namespace SyncPlanLite.util.crash;

public class LogServerPending
{
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// This lock is static, so calls on different instances, even instances for different log
    /// folders, still run one at a time.
    /// </summary>
    private static readonly object _lock = new();

    private readonly string _markerPath;
    private readonly string _pendingPath;
    private readonly string _snapshotDir;

    public LogServerPending(string logsDir)
    {
        // The marker exists only from OnSessionStart until ClearSessionMarker, so finding it at
        // startup means the previous session did not end normally.
        _markerPath   = Path.Combine(logsDir, ".log_session.marker");
        // The queue file holds one line per snapshot: "snapshotPath<TAB>occurredAtIso<TAB>userId".
        _pendingPath  = Path.Combine(logsDir, ".log_pending.txt");
        // Snapshots go to pending/<timestamp>/<original file name>, and TryDeleteSnapshot only
        // removes files at this depth or directly in this folder.
        _snapshotDir  = Path.Combine(logsDir, "pending");
    }

    // 세션 시작: 이전 세션 마커가 있으면 그 로그를 스냅샷→큐, 그리고 마커 갱신.
    // 마커 형식: "{logPath}{TAB}{userId}"
    public void OnSessionStart(string currentLogPath, string currentUserId = "")
    {
        lock (_lock)
        {
            try
            {
                if (File.Exists(_markerPath))
                {
                    // A marker without a tab gives an empty user id, and any fields after the
                    // second are ignored.
                    var parts  = File.ReadAllText(_markerPath).Split('\t');
                    var prev   = parts.Length > 0 ? parts[0].Trim() : "";
                    var prevUid = parts.Length > 1 ? parts[1].Trim() : "";
                    if (!string.IsNullOrWhiteSpace(prev) && File.Exists(prev))
                    {
                        DateTime lastWrite;
                        // If the timestamp can't be read, the current time is used for both the
                        // snapshot folder name and the queued time.
                        try { lastWrite = File.GetLastWriteTime(prev); }
                        catch { lastWrite = DateTime.Now; }
                        var snap = SnapshotNoLock(prev, lastWrite);
                        if (snap != null)
                        {
                            EnqueueNoLock(snap, lastWrite.ToString("o"), prevUid);
                            _log.Info("LogServerPending: 이전 세션 비정상 종료 감지 → 스냅샷 - " + snap);
                        }
                    }
                }
                // Runs whether or not a snapshot was made, so the marker now names the current
                // log. A null path or user is stored as empty.
                WriteMarkerNoLock(currentLogPath ?? "", currentUserId ?? "");
            }
            catch (Exception ex) { _log.Error($"LogServerPending.OnSessionStart error: {ex}"); }
        }
    }

    // 로그인 직후 마커에 userId를 갱신 (OnSessionStart 시점엔 아직 로그인 전이라 빈 값일 수 있음)
    public void UpdateSessionUser(string currentLogPath, string userId)
    {
        lock (_lock)
        {
            try
            {
                // Without a marker (session not started, or already cleared) nothing is written,
                // so a late login call can't recreate the marker after a normal shutdown.
                if (!File.Exists(_markerPath)) return;
                WriteMarkerNoLock(currentLogPath ?? "", userId ?? "");
            }
            catch (Exception ex) { _log.Error($"LogServerPending.UpdateSessionUser error: {ex}"); }
        }
    }

    private void WriteMarkerNoLock(string logPath, string userId)
    {
        File.WriteAllText(_markerPath, logPath + "\t" + userId);
    }

    // 로그 파일 스냅샷(타임스탬프 폴더) + 큐 등록 — 성공/실패와 무관하게 원본 보전
    public string SnapshotAndEnqueue(string sourceLogPath, DateTime occurredAt, string userId = "")
    {
        lock (_lock)
        {
            var snap = SnapshotNoLock(sourceLogPath, occurredAt);
            if (snap != null)
                EnqueueNoLock(snap, occurredAt.ToString("o"), userId);
            // This is the snapshot path, or null when the source is missing or the copy failed; in
            // that case nothing is queued.
            return snap;
        }
    }

    private string SnapshotNoLock(string sourceLogPath, DateTime occurredAt)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(sourceLogPath) || !File.Exists(sourceLogPath))
            {
                _log.Warn("LogServerPending.Snapshot: 원본 로그 없음 - " + sourceLogPath);
                return null;
            }
            // The folder name is local time to the millisecond; for example, 9:05:03.042 ends in
            // "-090503-042". Two snapshots of the same file name in the same millisecond share one
            // folder, and the later write replaces the earlier one.
            var folderName = occurredAt.ToString("yyyyMMdd-HHmmss-fff");
            var dir = Path.Combine(_snapshotDir, folderName);
            Directory.CreateDirectory(dir);
            var dest = Path.Combine(dir, Path.GetFileName(sourceLogPath));

            // 다른 프로세스가 로그를 쓰고 있을 수 있으므로(파일 공유 잠금)
            // 공유 모드로 읽고 잠시 재시도한다(sourceLogPath는 원본 보전).
            var bytes = ReadFileWithRetry(sourceLogPath);
            File.WriteAllBytes(dest, bytes);
            return dest;
        }
        catch (Exception ex) { _log.Error($"LogServerPending.Snapshot error: {ex}"); return null; }
    }

    private void EnqueueNoLock(string logPath, string occurredAtIso, string userId)
    {
        try
        {
            // A blank path is skipped. Append failures are only logged, so a snapshot can remain
            // on disk with no queue line; CleanupOldSnapshots later handles those.
            if (string.IsNullOrWhiteSpace(logPath)) return;
            File.AppendAllText(_pendingPath, $"{logPath}\t{occurredAtIso}\t{userId}{Environment.NewLine}");
        }
        catch (Exception ex) { _log.Error($"LogServerPending.Enqueue error: {ex}"); }
    }

    public List<LogPendingEntry> ReadPending()
    {
        lock (_lock)
        {
            var list = new List<LogPendingEntry>();
            try
            {
                // Lines are parsed leniently: the first tab-separated field that names an existing
                // file is taken as the path, and the next two fields are taken as the time and the
                // user.
                if (!File.Exists(_pendingPath)) return list;
                foreach (var line in File.ReadAllLines(_pendingPath))
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    var parts = line.Split('\t');
                    int pathIdx = -1;
                    for (int i = 0; i < parts.Length; i++)
                        if (File.Exists(parts[i])) { pathIdx = i; break; }
                    // Lines whose snapshot no longer exists are left out of the result but stay in
                    // the queue file.
                    if (pathIdx < 0) continue;
                    var path     = parts[pathIdx];
                    var occurred = pathIdx + 1 < parts.Length ? parts[pathIdx + 1] : "";
                    var userId   = pathIdx + 2 < parts.Length ? parts[pathIdx + 2] : "";
                    if (string.IsNullOrWhiteSpace(occurred))
                    {
                        // A missing time falls back to the file's last write time in round-trip
                        // format. If that also fails, the entry keeps an empty time.
                        try { occurred = File.GetLastWriteTime(path).ToString("o"); } catch { }
                    }
                    list.Add(new LogPendingEntry(path, occurred, userId));
                }
            }
            catch (Exception ex) { _log.Error($"LogServerPending.ReadPending error: {ex}"); }
            // On a read error, the entries parsed so far are still returned.
            return list;
        }
    }

    // 전송 성공한 항목만 큐에서 제거하고, 해당 스냅샷 폴더도 정리
    public void RemoveSent(IEnumerable<string> sentPaths)
    {
        lock (_lock)
        {
            try
            {
                if (!File.Exists(_pendingPath)) return;
                // Paths compare case-insensitively. A null or empty list returns before the queue
                // is touched.
                var sent = new HashSet<string>(sentPaths ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
                if (sent.Count == 0) return;

                var keep = new List<string>();
                foreach (var line in File.ReadAllLines(_pendingPath))
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    var parts = line.Split('\t');
                    // A line is dropped if any of its fields equals a sent path, wherever that
                    // path sits in the line.
                    if (parts.Any(sent.Contains)) continue;
                    keep.Add(line);
                }
                // An emptied queue is deleted rather than left behind as an empty file.
                if (keep.Count == 0) { File.Delete(_pendingPath); }
                else { File.WriteAllLines(_pendingPath, keep); }

                // Snapshot files are deleted only after the queue has been rewritten. A failed
                // delete is logged, and the file is left for CleanupOldSnapshots once it is no
                // longer queued.
                foreach (var p in sent) TryDeleteSnapshot(p);
            }
            catch (Exception ex) { _log.Error($"LogServerPending.RemoveSent error: {ex}"); }
        }
    }

    // 정상 종료: 마커 제거 (큐 자체는 유지 — 다음 실행 때 전송)
    public void ClearSessionMarker()
    {
        lock (_lock)
        {
            try { if (File.Exists(_markerPath)) File.Delete(_markerPath); }
            catch (Exception ex) { _log.Error($"LogServerPending.ClearSessionMarker error: {ex}"); }
        }
    }

    // 대기열에 없는 오래된 스냅샷 폴더 삭제
    public void CleanupOldSnapshots(int maxAgeDays = 30)
    {
        lock (_lock)
        {
            try
            {
                if (!Directory.Exists(_snapshotDir)) return;
                // Math.Abs makes 30 and -30 both mean thirty days back. With 0 the cutoff is now,
                // so every folder and file that is not queued becomes eligible.
                var cutoff = DateTime.Now.AddDays(-Math.Abs(maxAgeDays));
                var pending = new HashSet<string>(ReadPendingPathsNoLock(), StringComparer.OrdinalIgnoreCase);
                // 대기열 스냅샷이 속한 폴더는 유지
                var keepDirs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in pending)
                {
                    // A queued snapshot protects its whole timestamp folder, not just the one
                    // file.
                    var dir = Path.GetDirectoryName(p);
                    if (!string.IsNullOrEmpty(dir)) keepDirs.Add(dir);
                }
                foreach (var dir in Directory.GetDirectories(_snapshotDir))
                {
                    if (keepDirs.Contains(dir)) continue;
                    // Age is judged by the folder's own last write time, so a folder newer than
                    // the cutoff stays even when nothing in it is queued.
                    if (Directory.GetLastWriteTime(dir) > cutoff) continue;
                    // Single delete failures are ignored so the rest of the sweep continues.
                    try { Directory.Delete(dir, true); } catch { }
                }
                // Loose files placed directly in the pending folder are also swept; they are kept
                // only if queued by exact path or newer than the cutoff.
                foreach (var file in Directory.GetFiles(_snapshotDir))
                {
                    if (pending.Contains(file)) continue;
                    if (File.GetLastWriteTime(file) > cutoff) continue;
                    try { File.Delete(file); } catch { }
                }
            }
            catch (Exception ex) { _log.Error($"LogServerPending.CleanupOldSnapshots error: {ex}"); }
        }
    }

    private IEnumerable<string> ReadPendingPathsNoLock()
    {
        // Uses the same first-existing-field rule as ReadPending but yields only paths. It runs
        // with the lock already held and is read lazily while the caller builds its HashSet.
        if (!File.Exists(_pendingPath)) yield break;
        foreach (var line in File.ReadAllLines(_pendingPath))
        {
            if (string.IsNullOrWhiteSpace(line)) continue;
            var firstPath = line.Split('\t').FirstOrDefault(File.Exists);
            if (!string.IsNullOrWhiteSpace(firstPath)) yield return firstPath;
        }
    }

    private void TryDeleteSnapshot(string path)
    {
        try
        {
            // Only a file directly in the pending folder or one level below it is deleted, so a
            // queue line naming some other existing file never removes that file.
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)) return;
            // 안전: logs/pending/<stamp>/file 구조인 경우만 삭제
            var dir = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dir)) return;
            var parentPending = Path.GetDirectoryName(dir);
            if (!String.Equals(dir, _snapshotDir, StringComparison.OrdinalIgnoreCase) &&
                !String.Equals(parentPending, _snapshotDir, StringComparison.OrdinalIgnoreCase))
                return;
            File.Delete(path);
            // The timestamp folder is removed once it is empty, but the pending folder itself
            // never is.
            if (!String.Equals(dir, _snapshotDir, StringComparison.OrdinalIgnoreCase) &&
                Directory.Exists(dir) && !Directory.EnumerateFileSystemEntries(dir).Any())
                Directory.Delete(dir);
        }
        catch (Exception ex) { _log.Error($"LogServerPending.TryDeleteSnapshot error: {ex}"); }
    }

    // 다른 프로세스가 로그 파일을 쓰는 중에도 읽기.
    // 공유 모드 + 잠시 재시도(원본 보전).
    private static byte[] ReadFileWithRetry(string path)
    {
        // Five opens in all: each of the first four IOExceptions waits 100 ms, about 0.4 s in
        // total, and the fifth propagates to the caller. Any other exception propagates at once.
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
                System.Threading.Thread.Sleep(100);   // 잠깐 쓰는 중일 때 재시도
            }
            // Reached only after a caught IOException, since a successful read returns from inside
            // the loop.
            attempts--;
        }
    }
}
