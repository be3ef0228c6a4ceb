/*
 * Exception for an API server connection failure that keeps the inner cause and falls back to a
 * default message when given null.
 */
using System;

namespace SyncPlanLite.util
{
    public class ApiConnectionException : Exception
    {
        public ApiConnectionException(string message, Exception innerException)
            : base(message ?? "API 서버에 연결할 수 없습니다.", innerException)
        {
        }
    }
}
