/*
 * Holds the resumable step logic behind several asynchronous jPR calls, which send a request
 * through jPR.bPl or HelperWeb.DownloadAsyncPost and turn the reply into a result. Each struct has
 * an int state field. Any value other than 0 means start fresh by building and sending the
 * request, and 0 means resume after an awaited task has finished. If the awaiter is not yet
 * complete, the struct stores it, sets the state to 0 and registers itself with its builder, so
 * MoveNext runs again when the task completes. After the work ends, the state is set to -2 and the
 * outcome is passed to the builder's SetResult or SetException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using LanraVia;

namespace nP
{
    internal partial class jPR
    {
        private partial struct dp : IAsyncStateMachine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.MoveNext()
            {
                // The state is copied to a local first because the branch below must test the
                // value from entry, before this call overwrites the field.
                int state = bpm;
                try
                {
                    TaskAwaiter<N0v> awaiter;
                    if (state != 0)
                    {
                        // Builds the request from the module id, client id and device id; the
                        // request is sent as a JSON string.
                        N0v request = new N0v();
                        request.ModuleId = module.Id;
                        request.ClientId = clientid;
                        request.DeviceId = deviceid;
                        string text = HelperX.SerialiseJsonStringFull<N0v>(request);
                        // Sends the serialised text to jPR.bPl under a key from GqN.tDvw, and
                        // expects an N0v reply.
                        awaiter = jPR.bPl<N0v>(GqN.tDvw(211730), text).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            // The state and the awaiter must be saved before registering the
                            // continuation, because the resumed MoveNext reads them as soon as the
                            // task completes.
                            bpm = 0;
                            bpo = awaiter;
                            bpn.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = bpo;
                        // Resets the stored awaiter after it is taken back, so the struct no
                        // longer holds the finished task.
                        bpo = default(TaskAwaiter<N0v>);
                        bpm = -1;
                    }

                    // GetResult rethrows any failure of the awaited task, and the catch below then
                    // hands that exception to the builder.
                    N0v response = awaiter.GetResult();
                    // A null reply leaves the module untouched, and the call still completes
                    // without an error.
                    if (response != null)
                    {
                        module.TN(response);
                    }
                }
                catch (Exception exception)
                {
                    // State -2 marks the machine as finished, so it is never resumed after a
                    // fault.
                    bpm = -2;
                    bpn.SetException(exception);
                    return;
                }

                bpm = -2;
                bpn.SetResult();
            }

            [DebuggerHidden]
            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bpn.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private struct dq : IAsyncStateMachine
        {
            /// <summary>
            /// Holds the resume state: 0 while waiting on bps, -1 while running after a resume, and
            /// -2 when done.
            /// </summary>
            public int bpp;

            public AsyncTaskMethodBuilder<int> bpr;

            /// <summary>
            /// Holds the client to send; the whole object is serialised as the request body.
            /// </summary>
            public M0o client;

            private TaskAwaiter<M0o> bps;

            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.MoveNext()
            {
                int result;
                int state = bpp;
                try
                {
                    TaskAwaiter<M0o> awaiter;
                    if (state != 0)
                    {
                        string text = HelperX.SerialiseJsonStringFull<M0o>(client);
                        awaiter = jPR.bPl<M0o>(GqN.tDvw(211762), text).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            bpp = 0;
                            bps = awaiter;
                            bpr.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = bps;
                        bps = default(TaskAwaiter<M0o>);
                        bpp = -1;
                    }

                    // Maps the reply to an id. For example, a reply with Id 42 yields 42, and a
                    // null reply yields 0.
                    M0o m0o = awaiter.GetResult();
                    if (m0o == null)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = m0o.Id;
                    }
                }
                catch (Exception exception)
                {
                    bpp = -2;
                    bpr.SetException(exception);
                    return;
                }

                bpp = -2;
                bpr.SetResult(result);
            }

            [DebuggerHidden]
            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bpr.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private partial struct dr<T> : IAsyncStateMachine
        {
            /// <summary>
            /// Holds the resume state for this generic request, with the same meaning of 0, -1 and
            /// -2 as in the other structs.
            /// </summary>
            public int bpt;

            public AsyncTaskMethodBuilder<T> bpu;

            public string data;

            public string query;

            /// <summary>
            /// Holds the pending download between the suspension and the resume, which is why its
            /// type is the raw DownloadResult and not T.
            /// </summary>
            private TaskAwaiter<HelperWeb.DownloadResult> bpv;

            [DebuggerHidden]
            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bpu.SetStateMachine(stateMachine);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool popt()
            {
                // Returns true for every call and reads no state.
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object wopE()
            {
                // Returns null for every call and reads no state.
                return null;
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private struct ds : IAsyncStateMachine
        {
            public int bpw;

            public AsyncTaskMethodBuilder<VP1> bpx;

            /// <summary>
            /// Holds the device value whose LM() items are joined into the request.
            /// </summary>
            public lq deviceid;

            private TaskAwaiter<HelperWeb.DownloadResult> bpy;

            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.MoveNext()
            {
                VP1 vP;
                int state = bpw;
                try
                {
                    TaskAwaiter<HelperWeb.DownloadResult> taskAwaiter;
                    if (state != 0)
                    {
                        // Joins the LM() values with a separator string and escapes the result, so
                        // characters such as & or = cannot break the posted text.
                        string text2 = Uri.EscapeDataString(string.Join(GqN.tDvw(5144), deviceid.LM()));
                        // Puts the escaped device list and jPR.kPT into a text template, which
                        // becomes the body of the POST.
                        string text = string.Format(GqN.tDvw(211794), text2, jPR.kPT);
                        taskAwaiter = HelperWeb.DownloadAsyncPost(GqN.tDvw(211406), text, GqN.tDvw(211484)).GetAwaiter();
                        if (!taskAwaiter.IsCompleted)
                        {
                            bpw = 0;
                            bpy = taskAwaiter;
                            bpx.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        taskAwaiter = bpy;
                        bpy = default(TaskAwaiter<HelperWeb.DownloadResult>);
                        bpw = -1;
                    }

                    HelperWeb.DownloadResult downloadResult = taskAwaiter.GetResult();
                    // A transport failure becomes an exception that carries the download's own
                    // error message.
                    if (!downloadResult.IsOk)
                    {
                        throw new Exception(downloadResult.ErrorMessage);
                    }

                    // A reply that contains a given marker string is treated as a server-side
                    // error, and its full text becomes the exception message.
                    if (downloadResult.ResultAsString.Contains(GqN.tDvw(211554)))
                    {
                        throw new Exception(downloadResult.ResultAsString);
                    }

                    // The reply is parsed as an array, and only the first record is returned. An
                    // empty array or a null parse gives a null result.
                    VP1[] records = HelperX.DeserialiseJsonString<VP1[]>(downloadResult.ResultAsString);
                    if (records == null)
                    {
                        vP = null;
                    }
                    else
                    {
                        vP = records.FirstOrDefault();
                    }
                }
                catch (Exception exception)
                {
                    bpw = -2;
                    bpx.SetException(exception);
                    return;
                }

                bpw = -2;
                bpx.SetResult(vP);
            }

            [DebuggerHidden]
            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bpx.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private struct dt : IAsyncStateMachine
        {
            public int bpz;

            public AsyncTaskMethodBuilder<bJ> bqa;

            public string serialno;

            private TaskAwaiter<bJ> bqb;

            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.MoveNext()
            {
                bJ bj;
                int state = bpz;
                try
                {
                    TaskAwaiter<bJ> taskAwaiter;
                    if (state != 0)
                    {
                        // Sends serialno to bPl as raw text without JSON serialising it, and
                        // passes the reply through unchanged, including null.
                        taskAwaiter = jPR.bPl<bJ>(GqN.tDvw(211878), serialno).GetAwaiter();
                        if (!taskAwaiter.IsCompleted)
                        {
                            bpz = 0;
                            bqb = taskAwaiter;
                            bqa.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        taskAwaiter = bqb;
                        bqb = default(TaskAwaiter<bJ>);
                        bpz = -1;
                    }

                    bj = taskAwaiter.GetResult();
                }
                catch (Exception exception)
                {
                    bpz = -2;
                    bqa.SetException(exception);
                    return;
                }

                bpz = -2;
                bqa.SetResult(bj);
            }

            [DebuggerHidden]
            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bqa.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private partial struct du : IAsyncStateMachine
        {
            public int bqc;

            /// <summary>
            /// The builder for this call produces a List of bJ.
            /// </summary>
            public AsyncTaskMethodBuilder<List<bJ>> bqd;

            /// <summary>
            /// Holds the client id that this call's requests are built from.
            /// </summary>
            public int clientid;

            /// <summary>
            /// Keeps the bJ array from the first await so that it is still available after the
            /// second await resumes.
            /// </summary>
            private bJ[] bqe;

            /// <summary>
            /// Holds one of two separate awaiters, because this call awaits two tasks of different
            /// types, bJ[] and N0v[].
            /// </summary>
            private TaskAwaiter<bJ[]> bqf;

            private TaskAwaiter<N0v[]> bqg;

            internal static object xopT;
        }
    }
}
