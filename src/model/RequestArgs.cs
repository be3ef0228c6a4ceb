/*
 * Reports the outcome of an OpenApi service call. The constructor overload chosen sets IsSuccess:
 * an error string means failure, while no argument or a result object means success.
 */
using System;

namespace SyncPlanLite.model
{
    /// <summary>
    /// OpenApi 서비스 처리에 대한 간단한 정보 자료 구조
    /// </summary>
    public class RequestArgs
    {
        public bool IsSuccess { get; set; }
        public string ErrorCode { get; set; }
        public string DetailErrorMessage { get; set; }
        public object ResultObject { get; set; }

        public RequestArgs()
        {
            IsSuccess = true;
        }
        public RequestArgs(bool success)
        {
            IsSuccess = success;
        }

        /// <summary>
        /// A string argument binds to this overload rather than the object overload, so a string
        /// result ends up in ErrorCode with IsSuccess false.
        /// </summary>
        public RequestArgs(String error)
        {
            IsSuccess = false;
            ErrorCode = error;
        }
        public RequestArgs(String error, String detailMessage)
        {
            IsSuccess = false;
            ErrorCode = error;
            DetailErrorMessage = detailMessage;
        }
        /// <summary>
        /// Used for any non-string result; IsSuccess is always true here.
        /// </summary>
        public RequestArgs(object resultObject)
        {
            IsSuccess = true;
            ResultObject = resultObject;
        }
    }
}
