/*
 * Part of a client that implements IDeviceServiceClient. Each of the three role operations has an
 * overload that supplies CancellationToken.None and an overload that copies its arguments into a
 * dedicated async state machine struct, starts it through an AsyncTaskMethodBuilder and returns
 * the builder's task. ReadResponse follows the same start pattern and yields an ApiResponse that
 * pairs a typed result with the raw body. ConvertToString turns values into culture-formatted
 * text, with its own rules for enums, booleans, byte arrays and other arrays.
 */
namespace Api
{
    using ClientCore;

    public partial class ApiClient3 : IDeviceServiceClient
    {
        /// <summary>
        /// Overload that cannot be cancelled; it forwards to the token-taking version with
        /// CancellationToken.None.
        /// </summary>
        public System.Threading.Tasks.Task DeleteRole(System.Guid hardwareSet)
        {
            return DeleteRole(hardwareSet, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.FetchHardwareSetStateMachine))]
        public System.Threading.Tasks.Task DeleteRole(System.Guid hardwareSet, System.Threading.CancellationToken cancellationToken)
        {
            // The work itself runs in FetchHardwareSetStateMachine; this method only stores this
            // client, the id and the token in it.
            FetchHardwareSetStateMachine stateMachine = default(FetchHardwareSetStateMachine);
            stateMachine.owner = this;
            stateMachine.hardwareSet = hardwareSet;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.state = -1;
            System.Runtime.CompilerServices.AsyncTaskMethodBuilder builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.builder = builder;
            // Start calls the machine's MoveNext on the calling thread, so any work before its
            // first pending await finishes before the task is returned.
            stateMachine.builder.Start<FetchHardwareSetStateMachine>(ref stateMachine);
            // The task completes, faults or is cancelled when the state machine reports its
            // outcome through the builder.
            return stateMachine.builder.Task;
        }

        public System.Threading.Tasks.Task ResetRole(System.Guid hardwareSet)
        {
            return ResetRole(hardwareSet, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.PostStateMachine))]
        public System.Threading.Tasks.Task ResetRole(System.Guid hardwareSet, System.Threading.CancellationToken cancellationToken)
        {
            // Same start pattern as DeleteRole, but the work runs in PostStateMachine.
            PostStateMachine stateMachine = default(PostStateMachine);
            stateMachine.owner = this;
            stateMachine.hardwareSet = hardwareSet;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.state = -1;
            System.Runtime.CompilerServices.AsyncTaskMethodBuilder builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.builder = builder;
            stateMachine.builder.Start<PostStateMachine>(ref stateMachine);
            return stateMachine.builder.Task;
        }

        public System.Threading.Tasks.Task<Api.Models.DeviceRecord> GetRoleByName(string hardwareSetUid)
        {
            return GetRoleByName(hardwareSetUid, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.ClientCallStateMachine))]
        public System.Threading.Tasks.Task<Api.Models.DeviceRecord> GetRoleByName(string hardwareSetUid, System.Threading.CancellationToken cancellationToken)
        {
            ClientCallStateMachine stateMachine = default(ClientCallStateMachine);
            stateMachine.owner = this;
            stateMachine.hardwareSetUid = hardwareSetUid;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.state = -1;
            // The builder is typed, so the returned task yields the DeviceRecord that
            // ClientCallStateMachine sets as its result.
            System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Api.Models.DeviceRecord> builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Api.Models.DeviceRecord>.Create();
            stateMachine.builder = builder;
            stateMachine.builder.Start<ClientCallStateMachine>(ref stateMachine);
            return stateMachine.builder.Task;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsEnabled()
        {
            // The enabled flag is stored in isInitialized, and SetEnabled writes that same field.
            return this.isInitialized;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetEnabled(bool value)
        {
            this.isInitialized = value;
        }

        /// <summary>
        /// Read-only pair of a deserialized result and the body text it was read from, so callers
        /// can still inspect the raw text.
        /// </summary>
        protected struct ApiResponse<T>
        {
            private readonly T result;

            private readonly string rawBody;

            public ApiResponse(T result, string rawBody)
            {
                this.result = result;
                this.rawBody = rawBody;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public T GetResult()
            {
                return this.result;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public string GetRawBody()
            {
                return this.rawBody;
            }
        }

        /// <summary>
        /// Virtual, so a derived client can change how responses are read;
        /// ReadResponseStateMachine&lt;T&gt; receives this client, the response and its headers.
        /// </summary>
        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.ReadResponseStateMachine<>))]
        protected virtual System.Threading.Tasks.Task<ApiResponse<T>> ReadResponse<T>(System.Net.Http.HttpResponseMessage response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers)
        {
            ReadResponseStateMachine<T> stateMachine = default(ReadResponseStateMachine<T>);
            stateMachine.client = this;
            stateMachine.response = response;
            stateMachine.headers = headers;
            stateMachine.state = -1;
            System.Runtime.CompilerServices.AsyncTaskMethodBuilder<ApiResponse<T>> builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<ApiResponse<T>>.Create();
            stateMachine.responseBuilder = builder;
            stateMachine.responseBuilder.Start<ReadResponseStateMachine<T>>(ref stateMachine);
            return stateMachine.responseBuilder.Task;
        }

        /// <summary>
        /// Converts a value to a culture-formatted string; the special cases are checked in order,
        /// and anything they do not cover falls through to Convert.ToString at the end.
        /// </summary>
        private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
            CultureFormatter formatter = new ApiClient3.CultureFormatter();
            formatter.owner = this;
            formatter.culture = cultureInfo;
            if (value == null)
            {
                // A null value gives an empty string instead of throwing.
                return "";
            }
            if (value is System.Enum)
            {
                // GetName returns null for a value that matches no declared member, such as a
                // combination of flags; that case skips this block and ends at the general
                // conversion at the bottom.
                string name = System.Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    System.Reflection.FieldInfo field = System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                        System.Runtime.Serialization.EnumMemberAttribute attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(System.Runtime.Serialization.EnumMemberAttribute)) as System.Runtime.Serialization.EnumMemberAttribute;
                        // An EnumMember attribute takes precedence: its Value is used, or the
                        // member name if the attribute has no Value.
                        if (attribute != null)
                        {
                            if (attribute.Value != null)
                            {
                                return attribute.Value;
                            }
                            return name;
                        }
                    }
                    // Without the attribute the enum is written as its underlying number, so a
                    // member whose value is 2 gives "2" and not its name.
                    string converted = System.Convert.ToString(System.Convert.ChangeType(value, System.Enum.GetUnderlyingType(value.GetType()), formatter.culture));
                    if (converted != null)
                    {
                        return converted;
                    }
                    return string.Empty;
                }
            }
            else if (value is bool)
            {
                // Convert gives "True" or "False", and lowercasing turns these into "true" or
                // "false".
                return System.Convert.ToString((bool)value, formatter.culture).ToLowerInvariant();
            }
            else if (value is byte[])
            {
                // byte[] is tested before the general array case so it becomes a single Base64
                // string; for example, bytes 1, 2, 3 give "AQID".
                return System.Convert.ToBase64String((byte[])value);
            }
            else if (value.GetType().IsArray)
            {
                // OfType<object> walks the elements and leaves out any null ones.
                var array = System.Linq.Enumerable.OfType<object>((System.Array)value);
                // Each element is formatted by formatter.FormatValue with the same culture, and
                // the results are joined with the separator returned by SplitterHolder.qx6Q3SpN8.
                return string.Join(SplitterHolder.qx6Q3SpN8(14862, SplitterHolder.Current), System.Linq.Enumerable.Select<object, string>(array, new System.Func<object, string>(formatter.FormatValue)));
            }
            // All other values, including enum values that have no name, go through
            // Convert.ToString, so numbers and dates follow the given culture.
            string result = System.Convert.ToString(value, formatter.culture);
            if (result != null)
            {
                return result;
            }
            return "";
        }
    }
}
