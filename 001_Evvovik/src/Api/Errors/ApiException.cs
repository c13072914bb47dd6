using System;
using System.Collections.Generic;

namespace Api.Errors
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ApiException : Exception
    {
        private int _statusCode;

        private string _response;

        private Uri _requestUri;

        private IReadOnlyDictionary<string, IEnumerable<string>> _headers;

        public int GetStatusCode()
        {
            return _statusCode;
        }

        private void SetStatusCode(int statusCode)
        {
            _statusCode = statusCode;
        }

        public string GetResponse()
        {
            return _response;
        }

        private void SetResponse(string response)
        {
            _response = response;
        }

        public Uri GetRequestUri()
        {
            return _requestUri;
        }

        private void SetRequestUri(Uri requestUri)
        {
            _requestUri = requestUri;
        }

        public IReadOnlyDictionary<string, IEnumerable<string>> GetHeaders()
        {
            return _headers;
        }

        private void SetHeaders(IReadOnlyDictionary<string, IEnumerable<string>> headers)
        {
            _headers = headers;
        }

        public ApiException()
        {
        }

        public override string ToString()
        {
            return string.Format("Response: {0}\n{1}", GetResponse(), base.ToString());
        }
    }
}
