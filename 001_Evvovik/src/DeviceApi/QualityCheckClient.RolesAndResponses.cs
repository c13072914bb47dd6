/*
 * Sends role operations for a hardware set, identified by a Guid or a string, to a remote service
 * over HTTP, and turns the status code into success, a deserialized record or a
 * ClientCore.ApiException. Each operation builds an HttpRequestMessage and fills a ClientStrings
 * URL template with the identifier from ConvertToString under the invariant culture. It then
 * awaits SendRequestAsync, which returns the response paired with its body bytes. The overloads
 * without a token pass CancellationToken.None. The enabled accessors read and write the shared
 * hasCustomSettings field.
 */
#pragma warning disable 1591

namespace DeviceApi
{
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net.Http;
    
	using Newtonsoft.Json;
	
	public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <summary>
        /// Serializes hardwareSetInfo to JSON and sends it as the PATCH body. The call completes
        /// without a value on status 0 or any 2xx status, and throws ClientCore.ApiException
        /// otherwise.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateRole(System.Guid hardwareSetGuid, Records.ItemRecord hardwareSetInfo, System.Threading.CancellationToken cancellationToken)
        {
            var request = new System.Net.Http.HttpRequestMessage();
            
            // The JSON is encoded as UTF-8 bytes, which matches the charset declared on the
            // content type two lines below.
            var bytes = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(hardwareSetInfo));
            request.Content = new System.Net.Http.ByteArrayContent(bytes);
            // The media type is parsed first and the charset is set afterwards, so the header goes
            // out as "application/json-patch+json; charset=utf-8".
            request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json-patch+json");

            request.Content.Headers.ContentType.CharSet = "utf-8";
            request.Method = new System.Net.Http.HttpMethod("PATCH");
            
            // A Guid falls through to the general conversion in ConvertToString, so it is written
            // in the hyphenated 36-character form. EscapeUriString percent-encodes characters that
            // are illegal in a URI, and RelativeOrAbsolute accepts the result whether the template
            // is a relative path or a full address.
            request.RequestUri = new System.Uri(System.Uri.EscapeUriString(string.Format(ClientStrings.UpdateHardwareSetUrl, ConvertToString(hardwareSetGuid, CultureInfo.InvariantCulture))), System.UriKind.RelativeOrAbsolute);
            
            var result = await SendRequestAsync(request, cancellationToken).ConfigureAwait(false);
			var response = result.Item1;
            var responseData = result.Item2;
            
            // 200 and 201 are tested first, then 0 or any other 2xx such as 204, so a 401 or any
            // other status reaches the throwing branches.
            int status = (int)response.StatusCode;
            if (status == 200)
            {
                return;
            }
            else
            if (status == 201)
            {
                return;
            }
            else
            if (status == 0 || (status >= 200 && status <= 299))
            {
                return;
            }
            else
            if (status == 401)
            {
                // The unauthorized exception carries the raw body but no inner exception and no
                // header dictionary.
                throw new ClientCore.ApiException(ClientStrings.UnauthorizedMessage, responseData, response, null, null);
            }
            else
            {
                // A null body gives null text instead of a decoding error.
                var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                // Only the content headers are copied, keyed by header name. When the response has
                // no content, the dictionary is null.
                var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                // The message comes from the UnexpectedStatusMessage template, filled with the
                // status code and the decoded body. A 404 with the body "missing", for example,
                // passes both values into that template.
                throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText), responseData, response, null, headers);                    
            }
        }
        
        public System.Threading.Tasks.Task DeleteRole(System.Guid hardwareSet)
        {
            return DeleteRole(hardwareSet, System.Threading.CancellationToken.None);
        }
        
        /// <summary>
        /// Sends a DELETE with no body. Here 401 is tested before the 0/2xx range, but 401 lies
        /// outside that range, so the outcome is the same as in UpdateRole.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteRole(System.Guid hardwareSet, System.Threading.CancellationToken cancellationToken)
        {
            var request = new System.Net.Http.HttpRequestMessage();
            
            request.Method = new System.Net.Http.HttpMethod("DELETE");
            
            request.RequestUri = new System.Uri(System.Uri.EscapeUriString(string.Format(ClientStrings.DeleteHardwareSetUrl, ConvertToString(hardwareSet, CultureInfo.InvariantCulture))), System.UriKind.RelativeOrAbsolute);
            
            var result = await SendRequestAsync(request, cancellationToken).ConfigureAwait(false);
			var response = result.Item1;
            var responseData = result.Item2;
            
            int status = (int)response.StatusCode;
            if (status == 200)
            {
                return;
            }
            else
            if (status == 201)
            {
                return;
            }
            else
            if (status == 401)
            {
                throw new ClientCore.ApiException(ClientStrings.UnauthorizedMessage, responseData, response, null, null);
            }
            else
            if (status == 0 || (status >= 200 && status <= 299))
            {
                return;
            }
            else
            {
                var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText), responseData, response, null, headers);                    
            }
        }
        
        public System.Threading.Tasks.Task ResetRole(System.Guid hardwareSet)
        {
            return ResetRole(hardwareSet, System.Threading.CancellationToken.None);
        }
        
        /// <summary>
        /// Sends a POST with no body and maps statuses the same way as DeleteRole: 0 or any 2xx
        /// completes, 401 throws the unauthorized exception, and anything else throws with the body
        /// text and headers.
        /// </summary>
        public async System.Threading.Tasks.Task ResetRole(System.Guid hardwareSet, System.Threading.CancellationToken cancellationToken)
        {
            var request = new System.Net.Http.HttpRequestMessage();
            
            request.Method = new System.Net.Http.HttpMethod("POST");
            
            request.RequestUri = new System.Uri(System.Uri.EscapeUriString(string.Format(ClientStrings.ResetHardwareSetUrl, ConvertToString(hardwareSet, CultureInfo.InvariantCulture))), System.UriKind.RelativeOrAbsolute);
            
            var result = await SendRequestAsync(request, cancellationToken).ConfigureAwait(false);
			var response = result.Item1;
            var responseData = result.Item2;
            
            int status = (int)response.StatusCode;
            if (status == 200)
            {
                return;
            }
            else
            if (status == 201)
            {
                return;
            }
            else
            if (status == 401)
            {
                throw new ClientCore.ApiException(ClientStrings.UnauthorizedMessage, responseData, response, null, null);
            }
            else
            if (status == 0 || (status >= 200 && status <= 299))
            {
                return;
            }
            else
            {
                var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText), responseData, response, null, headers);                    
            }
        }
        
        public System.Threading.Tasks.Task<Api.Models.DeviceRecord> GetRoleByName(string hardwareSetUid)
        {
            return GetRoleByName(hardwareSetUid, System.Threading.CancellationToken.None);
        }
        
        /// <summary>
        /// Sends a POST with no body. On 0 or any 2xx status, it decodes the body as UTF-8 and
        /// deserializes it into a DeviceRecord. A string identifier goes through ConvertToString
        /// unchanged, while null becomes an empty segment.
        /// </summary>
        public async System.Threading.Tasks.Task<Api.Models.DeviceRecord> GetRoleByName(string hardwareSetUid, System.Threading.CancellationToken cancellationToken)
        {
            var request = new System.Net.Http.HttpRequestMessage();
            
            request.Method = new System.Net.Http.HttpMethod("POST");
            
            request.RequestUri = new System.Uri(System.Uri.EscapeUriString(string.Format(ClientStrings.GetHardwareSetUrl, ConvertToString(hardwareSetUid, CultureInfo.InvariantCulture))), System.UriKind.RelativeOrAbsolute);
            
            var result = await SendRequestAsync(request, cancellationToken).ConfigureAwait(false);
			var response = result.Item1;
            var responseData = result.Item2;
            
            int status = (int)response.StatusCode;
            if (status == 200)
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<Api.Models.DeviceRecord>(System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length));
                } 
                catch (Newtonsoft.Json.JsonException exception)
                {
                    var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                    var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                    // Only JsonException is caught. Its message is appended after the formatted
                    // status text and it is attached as the inner exception, so the caller sees
                    // both the raw body and the parse error. Any other exception propagates as
                    // thrown.
                    throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText) + " The response type was not valid: 'result'. " + exception.Message + ".", responseData, response, exception, headers);
                }
            }
            else
            if (status == 201)
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<Api.Models.DeviceRecord>(System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length));
                } 
                catch (Newtonsoft.Json.JsonException exception)
                {
                    var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                    var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                    throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText) + " The response type was not valid: 'result'. " + exception.Message + ".", responseData, response, exception, headers);
                }
            }
            else
            if (status == 0 || (status >= 200 && status <= 299))
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<Api.Models.DeviceRecord>(System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length));
                } 
                catch (Newtonsoft.Json.JsonException exception)
                {
                    var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                    var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                    throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText) + " The response type was not valid: 'result'. " + exception.Message + ".", responseData, response, exception, headers);
                }
            }
            else
            if (status == 401)
            {
                throw new ClientCore.ApiException(ClientStrings.UnauthorizedMessage, responseData, response, null, null);
            }
            else
            {
                var responseText = responseData == null ? null : System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                var headers = response.Content == null || response.Content.Headers == null ? null : response.Content.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                throw new ClientCore.ApiException(string.Format(ClientStrings.UnexpectedStatusMessage, response.StatusCode, responseText), responseData, response, null, headers);                    
            }
        }
        
        /// <summary>
        /// The get and set pair below reads and writes hasCustomSettings directly, with no
        /// validation and no side effect.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsEnabled()
        {
			return hasCustomSettings;
		}
		
        [System.Runtime.CompilerServices.SpecialName]
        public void SetEnabled(bool value)
        {
			hasCustomSettings = value;
        }
        
        /// <summary>
        /// Reads the whole body as a string and wraps it in an ApiResponse whose data is
        /// default(T), which is null for reference types or 0 for int. Because the method is
        /// virtual, a subclass can supply a different result.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task<ApiResponse<T>> ReadResponseAsync<T>(System.Net.Http.HttpResponseMessage response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers)
        {
            var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			
            return new ApiResponse<T>(default(T), responseText);
        }
   
		/// <summary>
		/// Converts a value into the text used in URL templates. Enums, bools, byte arrays and
		/// other arrays each get their own branch, and every other value goes through
		/// Convert.ToString with the given culture.
		/// </summary>
		private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
			if (value == null)
            {
				// A null value yields an empty string, so the template gets an empty segment
				// rather than an exception.
				return "";
			}

			// For a named enum member, a present EnumMember attribute wins: its Value is used, or
			// the member name when Value is null. Without the attribute, the numeric value is
			// used, so a member with value 2 gives "2". A value with no defined name skips this
			// block and falls to the general conversion at the end.
			if (value is System.Enum)
            {
				var name = System.Enum.GetName(value.GetType(), value);
				if (name != null)
                {
					var field = System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
					if (field != null)
                    {
						var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(System.Runtime.Serialization.EnumMemberAttribute)) as System.Runtime.Serialization.EnumMemberAttribute;
						if (attribute != null)
                        {
							return attribute.Value != null ? attribute.Value : name;
						}
					}

					var converted = Convert.ToString(Convert.ChangeType(value, System.Enum.GetUnderlyingType(value.GetType()), cultureInfo));
					return converted == null ? string.Empty : converted;
				}
			}
			else if (value is bool)
            {
				// Convert.ToString gives "True" or "False", so it is lowercased to "true" or
				// "false".
				return Convert.ToString((bool)value, cultureInfo).ToLowerInvariant();
			}
			else if (value is byte[])
            {
				// byte[] is tested before the general array branch, so it becomes one Base64
				// string rather than a comma list of numbers.
				return Convert.ToBase64String((byte[])value);
			}
			else if (value.GetType().IsArray)
            {
				// Each element is converted recursively and the results are joined with commas, so
				// new[] {1, 2, 3} gives "1,2,3". OfType<object> skips null elements, so they leave
				// no empty entry.
				var array = ((System.Array)value).OfType<object>();
				return string.Join(",", array.Select(o => ConvertToString(o, cultureInfo)));
			}

			// With the invariant culture, 1.5 gives "1.5" rather than a comma form. A null result
			// becomes an empty string.
			var result = Convert.ToString(value, cultureInfo);
			return result == null ? "" : result;
        }
   
		/// <summary>
		/// Holds a deserialized object together with the raw response text. Both are readonly and
		/// set once in the constructor, then read back through GetData and GetContent.
		/// </summary>
		protected struct ApiResponse<T>
        {
			private readonly T data;
			private readonly string content;
			public ApiResponse(T responseObject, string responseText)
            {
				data = responseObject;
				content = responseText;
			}

            [System.Runtime.CompilerServices.SpecialName]
			public T GetData()
            {
				return data;
			}

            [System.Runtime.CompilerServices.SpecialName]
			public string GetContent()
            {
				return content;
			}

		}
    }
}
#pragma warning restore 1591
