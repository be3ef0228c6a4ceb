namespace SyncPlanLite.application
{
    /// <summary>
    /// 편집 결과를 요청 결과로 바꾼다 — 모델이 바뀌었으면 <see cref="CommandResult.Changed"/>,
    /// 아니면 <see cref="CommandResult.Executed"/>.
    /// </summary>
    public static class CommandResults
    {
        /// <summary>
        /// Converts the edit's changed flag into Changed or Executed.
        /// </summary>
        public static CommandResult FromEdit(bool changed)
            => changed ? CommandResult.Changed : CommandResult.Executed;
    }
}
