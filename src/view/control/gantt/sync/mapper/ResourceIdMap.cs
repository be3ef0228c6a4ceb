namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// 工程アプリのリソース ID ⇔ 汎用ガントのリソース ID の双方向マッピング。
/// </summary>
/// <remarks>
/// 汎用ガント (SyncGantt.Models.Resource.Id = <c>int</c>) 側へは 1 から始まる連番を払い出す。
/// </remarks>
public sealed class ResourceIdMap
{
    /// <summary>
    /// The two dictionaries are kept in step. Every write to one is mirrored in the other.
    /// </summary>
    private readonly Dictionary<long, int> _toResourceId = [];
    private readonly Dictionary<int, long> _toSourceId = [];
    /// <summary>
    /// Ids start at 1, so 0 is never handed out as a valid chart id.
    /// </summary>
    private int _nextResourceId = 1;

    /// <summary>
    /// 工程アプリのリソース ID から汎用ガント側 ID を取得する。未登録なら連番を払い出して登録する。
    /// </summary>
    /// <param name="sourceId">工程アプリ側のリソース ID。</param>
    /// <returns>汎用ガント側の資源一覧行 ID。</returns>
    public int GetOrCreateResourceId(long sourceId)
    {
        // Asking again for the same source id returns the same chart id.
        if (_toResourceId.TryGetValue(sourceId, out var resourceId))
        {
            return resourceId;
        }

        // Ids are never recycled by Remove. If a removed source is added again, it gets a new id.
        resourceId = _nextResourceId++;
        _toResourceId[sourceId] = resourceId;
        _toSourceId[resourceId] = sourceId;
        return resourceId;
    }

    /// <summary>工程アプリ側のリソース ID から汎用ガント側 ID を引く。未登録なら false。</summary>
    public bool TryGetResourceId(long sourceId, out int resourceId) => _toResourceId.TryGetValue(sourceId, out resourceId);

    /// <summary>汎用ガント側の資源一覧行 ID から工程アプリ側のリソース ID を引く。未登録なら false。</summary>
    public bool TryGetSourceId(int resourceId, out long sourceId) => _toSourceId.TryGetValue(resourceId, out sourceId);

    /// <summary>マッピングを削除する。</summary>
    public void Remove(long sourceId)
    {
        // Removing an unknown source id does nothing.
        if (_toResourceId.TryGetValue(sourceId, out var resourceId))
        {
            _toResourceId.Remove(sourceId);
            _toSourceId.Remove(resourceId);
        }
    }

    /// <summary>マッピングを全消去し、連番を初期化する。</summary>
    public void Clear()
    {
        _toResourceId.Clear();
        _toSourceId.Clear();
        // After Clear, numbering restarts, so earlier chart ids may be handed to different
        // sources.
        _nextResourceId = 1;
    }

    /// <summary>登録件数。</summary>
    public int Count => _toResourceId.Count;
}
