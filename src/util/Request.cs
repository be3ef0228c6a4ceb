using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Json;
using System.Text;
using System.Threading.Tasks;
using SyncPlanLite.entity;

namespace SyncPlanLite.util
{
    /// <summary>
    /// One call of the API server: GET with the members of a JsonObjectCollection as query
    /// parameters, POST/PUT/PATCH with a JSON body. With the token flag the user's ApiToken goes
    /// along as a bearer token. The reply is read as JSON into the System.Net.Json objects; an HTTP
    /// error status throws WebException, a reply that is not JSON throws ApiConnectionException.
    /// </summary>
    public class Request
    {
        private const int TimeoutMilliseconds = 60000;

        private readonly string _url;
        private readonly User _user;

        public Request(string url, User user = null)
        {
            _url = url;
            _user = user;
        }

        public JsonObject RestApiGet(JsonObjectCollection query, bool withToken)
        {
            return Parse(Send("GET", WithQuery(query), null, withToken));
        }

        public Task<JsonObject> RestApiGetAsync(JsonObjectCollection query, bool withToken)
        {
            return Task.Run(() => RestApiGet(query, withToken));
        }

        public JsonObjectCollection RestApiPost(string body, bool withToken)
        {
            return AsCollection(Parse(Send("POST", _url, body, withToken)));
        }

        public JsonObjectCollection RestApiPost(JsonObjectCollection body, bool withToken)
        {
            return RestApiPost(body?.ToString(), withToken);
        }

        public JsonObjectCollection RestApiPut(JsonObjectCollection body, bool withToken)
        {
            return AsCollection(Parse(Send("PUT", _url, body?.ToString(), withToken)));
        }

        public JsonObjectCollection RestApiPatch(string body, bool withToken)
        {
            return AsCollection(Parse(Send("PATCH", _url, body, withToken)));
        }

        /// <summary>
        /// The entries of a reply: the items of an array, the members of an object, or the single
        /// value.
        /// </summary>
        public static List<JsonObject> GetJsonObjectsData(JsonObject reply)
        {
            return reply is JsonCollection collection ? collection.ToList() : new List<JsonObject> { reply };
        }

        /// <summary>
        /// The value of a reply: a plain value as it is; of an object its "data" or "value" member,
        /// or its only member; null for an empty reply.
        /// </summary>
        public static object GetJsonObjectData(JsonObject reply)
        {
            if (reply is JsonObjectCollection members)
            {
                var data = members["data"] ?? members["value"] ?? (members.Count == 1 ? members[0] : null);
                return data == null ? members.GetValue() : data.GetValue();
            }
            return reply?.GetValue();
        }

        /// <summary>
        /// The JSON text of a reply that is an object.
        /// </summary>
        public static string JsonObjectClassToJsonString(JsonObject reply)
        {
            return reply?.ToString() ?? "null";
        }

        /// <summary>
        /// The JSON text of a reply that is a list.
        /// </summary>
        public static string JsonObjectListToJsonString(JsonObject reply)
        {
            return reply?.ToString() ?? "[]";
        }

        /// <summary>
        /// Drops the backslashes of escaped quotes, for replies that carry JSON inside strings.
        /// </summary>
        public static string RemoveEscape(string text)
        {
            return text?.Replace("\\\"", "\"");
        }

        private string WithQuery(JsonObjectCollection query)
        {
            var pairs = (query ?? new JsonObjectCollection())
                .Where(p => !string.IsNullOrEmpty(p.Name))
                .Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(), System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty))
                .ToList();
            if (pairs.Count == 0)
            {
                return _url;
            }
            return _url + (_url.Contains('?') ? "&" : "?") + string.Join("&", pairs);
        }

        private string Send(string method, string url, string body, bool withToken)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = "application/json";
            request.Timeout = TimeoutMilliseconds;
            if (withToken && !string.IsNullOrEmpty(_user?.ApiToken))
            {
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + _user.ApiToken;
            }
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json; charset=utf-8";
                request.ContentLength = bytes.Length;
                using var stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
            }

            using var response = (HttpWebResponse)request.GetResponse();
            using var reader = new StreamReader(response.GetResponseStream() ?? Stream.Null, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        private JsonObject Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new JsonObjectCollection();
            }
            try
            {
                return new JsonTextParser().Parse(text);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new ApiConnectionException($"{_url}: the reply is not JSON", e);
            }
        }

        /// <summary>
        /// A reply that is not an object is kept as the member "data" of one.
        /// </summary>
        private static JsonObjectCollection AsCollection(JsonObject reply)
        {
            if (reply is JsonObjectCollection members)
            {
                return members;
            }
            reply.Name = "data";
            return new JsonObjectCollection { reply };
        }
    }
}
