using System;
using System.Collections.Generic;

namespace Evvovik.Api.AppServices.Latest.HttpClient
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ApiException : Exception
    {
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; private set; }

        public Uri RequestUri { get; private set; }

        public ApiException()
        {
        }

        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException, Uri requestUri = null)
            : base(string.Format(
                "{0}\r\nStatus: {1}\nResponse: \n{2}\r\n{3} ",
                message,
                statusCode,
                response == null ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length),
                requestUri),
                innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
            RequestUri = requestUri;
        }

        public override string ToString()
        {
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", Response, base.ToString());
        }
    }
}
