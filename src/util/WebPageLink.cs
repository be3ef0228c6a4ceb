using System;
using System.Diagnostics;
using SmartGanttConfiguration.system;

namespace SyncPlanLite.util
{
    /// <summary>
    /// WebConfiguration 설정을 웹페이지 링크와 URL로 조립합니다.
    /// </summary>
    public sealed class WebPageLink
    {
        /// <summary>조립된 URL 끝에 붙이는 query parameter 이름</summary>
        public const string RefreshTokenParameter = "refreshToken";

        private const string RedactedToken = "***";

        private WebPageLink(Uri uri, string displayText)
        {
            Uri = uri;
            DisplayText = displayText;
        }

        /// <summary>접근키가 더해지지 않은 기준 URL</summary>
        public Uri Uri { get; }

        /// <summary>웹페이지 링크의 표시문(끝의 '/'를 뺀 기준 URL)</summary>
        public string DisplayText { get; }

        /// <summary>
        /// web 설정을 링크로 조립합니다.<br/>
        /// LinkVisible=false 또는 연결되지 않은 설정, url이 비었거나 잘못되면 null
        /// </summary>
        public static WebPageLink Create(WebConfiguration web)
        {
            // Hidden links return null even when the connection and URL are valid.
            if (!web.LinkVisible) return null;
            return Create(web.IsConnected, web.Url);
        }

        /// <summary>isConnected와 url로 링크를 조립합니다(http/https 절대 URL만 허용)</summary>
        public static WebPageLink Create(bool isConnected, string url)
        {
            if (!isConnected || string.IsNullOrWhiteSpace(url)) return null;

            var target = url.Trim();
            if (!Uri.TryCreate(target, UriKind.Absolute, out var uri)) return null;
            // Only http and https are accepted, so file or other schemes cannot be handed to shell
            // execute.
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;

            return new WebPageLink(uri, target.TrimEnd('/'));
        }

        /// <summary>
        /// URL 끝에 refreshToken(로그인 접근키)을 query string으로 더합니다<br/>
        /// 예: <c>https://host.example/mes?refreshToken=...</c>
        /// </summary>
        public Uri CreateTargetUri(string refreshToken)
        {
            // Uses AbsoluteUri, which is the normalised form, not the trimmed display text.
            return new Uri(AppendRefreshToken(Uri.AbsoluteUri, refreshToken), UriKind.Absolute);
        }

        /// <summary>
        /// OS 기본 브라우저가 위 URL을 열도록 하는 시작 정보입니다(UseShellExecute=true)
        /// </summary>
        public ProcessStartInfo CreateStartInfo(string refreshToken)
        {
            // UseShellExecute=true makes the OS open the URL with its registered default handler.
            return new ProcessStartInfo { FileName = CreateTargetUri(refreshToken).AbsoluteUri, UseShellExecute = true };
        }

        internal static string AppendRefreshToken(string url, string refreshToken)
        {
            // A blank token leaves the URL unchanged, with no empty parameter added.
            return string.IsNullOrWhiteSpace(refreshToken) ? url : AppendQuery(url, RefreshTokenParameter, refreshToken);
        }

        /// <summary>
        /// fragment(#...)는 그대로 두고 query parameter를 더합니다('?' 또는 '&amp;'로 구분)<br/>
        /// 값은 Uri.EscapeDataString으로 인코딩합니다
        /// </summary>
        internal static string AppendQuery(string url, string name, string value)
        {
            // The fragment is split off at the first '#' so the query is inserted before it. For
            // example, "a?x=1#f" becomes "a?x=1&refreshToken=v#f".
            var fragmentIndex = url.IndexOf('#');
            var baseUrl = fragmentIndex < 0 ? url : url[..fragmentIndex];
            var fragment = fragmentIndex < 0 ? string.Empty : url[fragmentIndex..];

            string separator;
            if (!baseUrl.Contains('?'))
            {
                separator = "?";
            }
            else if (baseUrl.EndsWith('?') || baseUrl.EndsWith('&'))
            {
                // An existing trailing '?' or '&' is reused, so no doubled separator appears.
                separator = string.Empty;
            }
            else
            {
                separator = "&";
            }

            // Only the value is escaped. The name is added as given.
            return baseUrl + separator + name + "=" + Uri.EscapeDataString(value) + fragment;
        }

        /// <summary>
        /// 로그에 남기기 전 접근키를 가립니다
        /// (인코딩본과 원문 둘 다 가림)
        /// </summary>
        public static string Redact(string text, string refreshToken)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(refreshToken)) return text;

            // The escaped form is replaced first. If the raw token ran first, it could rewrite
            // part of the escaped text and leave a fragment unmasked.
            return text.Replace(Uri.EscapeDataString(refreshToken), RedactedToken).Replace(refreshToken, RedactedToken);
        }
    }
}
