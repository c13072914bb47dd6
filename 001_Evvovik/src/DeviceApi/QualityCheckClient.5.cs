/*
 * Runs one asynchronous HTTP call that fetches a GroupMember for qualityCheckGuid, moving through
 * numbered states so it can suspend at each await and resume where it stopped. A fresh run builds
 * the URL from BaseUrl, sends the request, and merges the response and content headers into one
 * dictionary. A 2xx status other than 204 is read into ApiResponse<GroupMember> through
 * ReadResponseAsync, a 204 completes with null, and any other status reads the body as text and
 * throws ApiException. State -1 means running, 0, 1 and 2 mean waiting on the send, the typed read
 * or the text read, and -2 means finished. The response, request and client are disposed only when
 * the method is leaving for good, never while it is suspended.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using Api.Errors;
using ClientCore;
using GroupMembers;

namespace DeviceApi
{
    public partial class QualityCheckClient : IDeviceServiceClient
    {
        private partial struct GetConstancyQualityCheckState : IAsyncStateMachine
        {
            void IAsyncStateMachine.MoveNext()
            {
                // Copied into a local so each branch tests the state as it was on entry, while the
                // field itself is updated before every suspension.
                int currentState = state;
                QualityCheckClient owner = client;
                GroupMember result = null;
                try
                {
                    StringBuilder urlBuilder = null;
                    // Read as unsigned, any value except 0, 1 or 2 (in practice -1 on the first
                    // call) is a fresh start; a resumed call skips URL building so the saved
                    // fields are not overwritten.
                    if ((uint)currentState > 2u)
                    {
                        urlBuilder = new StringBuilder();
                        // BaseUrl loses trailing slashes before a looked-up path is appended, so
                        // the join has exactly one slash when the path starts with one; a null
                        // BaseUrl leaves only that path.
                        urlBuilder.Append(owner.BaseUrl != null ? owner.BaseUrl.TrimEnd('/') : "").Append(SplitterHolder.qx6Q3SpN8(16592, SplitterHolder.Current));
                        // Replaces a looked-up token in the URL with the guid, converted with the
                        // invariant culture and then URI-escaped.
                        urlBuilder.Replace(SplitterHolder.qx6Q3SpN8(15156, SplitterHolder.Current), Uri.EscapeDataString(owner.ConvertToString(qualityCheckGuid, CultureInfo.InvariantCulture)));
                        httpClient = (HttpClient)owner.httpClient;
                        // With this flag false, the outermost finally leaves the shared HttpClient
                        // open.
                        all = false;
                    }

                    try
                    {
                        if ((uint)currentState > 2u)
                        {
                            request = new HttpRequestMessage();
                        }

                        try
                        {
                            // Resuming in state 1 or 2 means the response is already stored in
                            // response96, so the send step is skipped.
                            if (currentState != 1 && currentState != 2)
                            {
                                ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter sendAwaiter;
                                if (currentState != 0)
                                {
                                    request.Method = new HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current));
                                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current)));
                                    string url = urlBuilder.ToString();
                                    request.RequestUri = new Uri(url, UriKind.RelativeOrAbsolute);
                                    // ResponseHeadersRead completes once headers arrive, so the
                                    // body is read later by ReadResponseAsync or
                                    // ReadAsStringAsync, and ConfigureAwait(false) resumes without
                                    // the captured context.
                                    sendAwaiter = httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false).GetAwaiter();
                                    if (!sendAwaiter.IsCompleted)
                                    {
                                        // The state is stored before registering the continuation,
                                        // so the next MoveNext enters the resume branch below;
                                        // returning here passes through the finally blocks, whose
                                        // currentState < 0 checks keep everything undisposed.
                                        state = currentState = 0;
                                        responseAwaiter = sendAwaiter;
                                        builder.AwaitUnsafeOnCompleted(ref sendAwaiter, ref this);
                                        return;
                                    }
                                }
                                else
                                {
                                    // The saved awaiter is taken back and its field cleared, then
                                    // the state returns to -1 before GetResult is called, so
                                    // cleanup can run if it throws.
                                    sendAwaiter = responseAwaiter;
                                    responseAwaiter = default(ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter);
                                    state = currentState = -1;
                                }

                                response96 = sendAwaiter.GetResult();
                                // Marks that response96 holds a live response, which the inner
                                // finally uses to decide whether to dispose it.
                                contentRead = true;
                            }

                            try
                            {
                                bool readingData = false;
                                bool readingText = false;
                                bool failed = false;
                                ConfiguredTaskAwaitable<ApiResponse<GroupMember>>.ConfiguredTaskAwaiter readAwaiter = default(ConfiguredTaskAwaitable<ApiResponse<GroupMember>>.ConfiguredTaskAwaiter);
                                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter textAwaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);

                                if (currentState == 1)
                                {
                                    readAwaiter = resultAwaiter;
                                    resultAwaiter = default(ConfiguredTaskAwaitable<ApiResponse<GroupMember>>.ConfiguredTaskAwaiter);
                                    state = currentState = -1;
                                    readingData = true;
                                }
                                else if (currentState == 2)
                                {
                                    textAwaiter = bodyAwaiter;
                                    bodyAwaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                                    state = currentState = -1;
                                    readingText = true;
                                }
                                else
                                {
                                    // Content headers are merged after the response headers, so a
                                    // key present in both ends up with the content-header values.
                                    responseHeaders = response96.Headers.ToDictionary(header => header.Key, header => header.Value);
                                    if (response96.Content != null && response96.Content.Headers != null)
                                    {
                                        foreach (KeyValuePair<string, IEnumerable<string>> item in response96.Content.Headers)
                                        {
                                            responseHeaders[item.Key] = item.Value;
                                        }
                                    }

                                    // headerIndex holds the numeric status: 200 reads a typed
                                    // body, 204 skips the read and yields null, and 404 sets
                                    // failed and reads the body as text.
                                    headerIndex = (int)response96.StatusCode;
                                    if (headerIndex >= 200 && headerIndex < 300)
                                    {
                                        if (headerIndex != 204)
                                        {
                                            // If the read finishes synchronously, the code falls
                                            // through with readingData set instead of suspending.
                                            readAwaiter = owner.ReadResponseAsync<GroupMember>(response96, responseHeaders).ConfigureAwait(false).GetAwaiter();
                                            if (!readAwaiter.IsCompleted)
                                            {
                                                state = currentState = 1;
                                                resultAwaiter = readAwaiter;
                                                builder.AwaitUnsafeOnCompleted(ref readAwaiter, ref this);
                                                return;
                                            }

                                            readingData = true;
                                        }
                                    }
                                    else
                                    {
                                        failed = true;
                                        // With no content, failed stays true but readingText does
                                        // not, so the exception below carries a null body.
                                        if (response96.Content != null)
                                        {
                                            textAwaiter = response96.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter();
                                            if (!textAwaiter.IsCompleted)
                                            {
                                                state = currentState = 2;
                                                bodyAwaiter = textAwaiter;
                                                builder.AwaitUnsafeOnCompleted(ref textAwaiter, ref this);
                                                return;
                                            }

                                            readingText = true;
                                        }
                                    }
                                }

                                if (readingData)
                                {
                                    ApiResponse<GroupMember> readResult = readAwaiter.GetResult();
                                    // A successful status with no data in the parsed body is still
                                    // treated as an error, and the exception carries the status
                                    // and the raw content.
                                    if (readResult.GetData() == null)
                                    {
                                        throw new ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), headerIndex, readResult.GetContent(), responseHeaders, null, request.RequestUri);
                                    }

                                    result = readResult.GetData();
                                }
                                else if (readingText || failed)
                                {
                                    string responseText = readingText ? textAwaiter.GetResult() : null;
                                    // The reason phrase becomes the message, and the body text,
                                    // headers and request URI travel with the exception.
                                    throw new ApiException(response96.ReasonPhrase, headerIndex, responseText, responseHeaders, null, request.RequestUri);
                                }
                                else
                                {
                                    // Reached only for 204, where no body is read.
                                    result = null;
                                }
                            }
                            finally
                            {
                                // Disposal happens only when the state is negative, meaning the
                                // method is completing or throwing rather than suspending at an
                                // await.
                                if (currentState < 0 && contentRead)
                                {
                                    response96.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            // The request is released under the same negative-state rule, after
                            // the response.
                            if (currentState < 0 && request != null)
                            {
                                request.Dispose();
                            }
                        }
                    }
                    finally
                    {
                        // The client is disposed only if the flag is set, which the fresh-start
                        // path sets to false.
                        if (currentState < 0 && all)
                        {
                            httpClient.Dispose();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including ApiException, ends the task in the faulted state;
                    // -2 stops any further resumption, and the client reference is dropped.
                    state = -2;
                    httpClient = null;
                    builder.SetException(exception);
                    return;
                }

                state = -2;
                httpClient = null;
                // The normal end publishes result, which is null for a 204 response.
                builder.SetResult(result);
            }

            /// <summary>
            /// Hands the boxed state machine to the builder so later continuations resume that
            /// copy.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                builder.SetStateMachine(stateMachine);
            }
        }
    }
}
