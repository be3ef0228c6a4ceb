namespace SyncPlanLite.util
{
    /// <summary>自動ログインの失敗要因。</summary>
    public enum AutoLoginFailure
    {
        /// <summary>サーバに認証を拒否された。</summary>
        CredentialRejected,

        /// <summary>サーバへ接続できない・応答なし。</summary>
        ConnectionFailed,
    }
}
