/*
 * Wraps a set of asynchronous record operations behind static entry points. Each async method
 * casts its object arguments to concrete types, copies them into a state machine struct, sets its
 * state to -1, starts it through a task builder and returns that builder's task, so the real work
 * runs inside the struct's MoveNext. The shown bodies chain together: x36 checks the
 * authentification's IsOk flag, wraps the customer number in a tjO and awaits j3w. f3G serialises
 * a tjO to JSON and hands it to RyH with a query text obtained through TlM. The static constructor
 * fills two static fields from TlM, a third is only read, and NyN is the one synchronous helper.
 */
namespace Wj
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    internal partial class rjE
    {
        /// <summary>
        /// Filled once by the static constructor with what TlM returns for id 24846; nothing in
        /// this class reassigns it.
        /// </summary>
        private static object XyQ;
        /// <summary>
        /// Filled once by the static constructor with what TlM returns for id 24920; nothing in
        /// this class reassigns it.
        /// </summary>
        private static object Eyn;
        /// <summary>
        /// Never assigned in this class, so it stays null unless other code sets it; qlW tests it
        /// for null and Glu casts it to rjE.
        /// </summary>
        private static object Slb;

        /// <summary>
        /// Returns the int from j3w for a tjO carrying jtlKunde, or 0 without calling j3w when
        /// auth.IsOk is false. A non-Authentification argument throws InvalidCastException here,
        /// synchronously, before any task exists. A null argument passes the cast, so the
        /// NullReferenceException from reading IsOk ends up in the returned task instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.ar))]
        internal static Task<int> x36(object authentification, int jtlKunde)
        {
            rjE.ar stateMachine = default(rjE.ar);
            stateMachine.auth = (LanraVia.User.Authentification)authentification;
            stateMachine.jtlkunde = jtlKunde;
            stateMachine.bcb = AsyncTaskMethodBuilder<int>.Create();
            // State -1 marks a fresh start: MoveNext treats any value other than 0 as first entry,
            // 0 as resuming after the pending await, and -2 as finished.
            stateMachine.bca = -1;
            // Start runs MoveNext on the calling thread up to the first await that is not yet
            // complete, so a fast path can finish the task before it is returned.
            stateMachine.bcb.Start<rjE.ar>(ref stateMachine);
            return stateMachine.bcb.Task;
        }

        /// <summary>
        /// Serialises the client to JSON and returns the int that RyH yields for it unchanged; the
        /// argument must be a tjO or the cast throws before any task is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.at))]
        private static Task<int> f3G(object client)
        {
            rjE.at stateMachine = default(rjE.at);
            stateMachine.client = (tjO)client;
            stateMachine.bce = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bcd = -1;
            stateMachine.bce.Start<rjE.at>(ref stateMachine);
            return stateMachine.bce.Task;
        }

        /// <summary>
        /// Runs the au state machine over a tjO and yields an int; x36 reaches it through the ar
        /// state machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.au))]
        private static Task<int> j3w(object client)
        {
            rjE.au stateMachine = default(rjE.au);
            stateMachine.client = (tjO)client;
            stateMachine.bch = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bcg = -1;
            stateMachine.bch.Start<rjE.au>(ref stateMachine);
            return stateMachine.bch.Task;
        }

        /// <summary>
        /// Yields a bool for personal data cast to NO and an authentification; a wrong runtime type
        /// in either argument throws at the cast, before any task is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.av))]
        internal static Task<bool> c3o(object personalData, object authentification)
        {
            rjE.av stateMachine = default(rjE.av);
            stateMachine.personaldata = (NO)personalData;
            stateMachine.auth = (LanraVia.User.Authentification)authentification;
            stateMachine.bcl = AsyncTaskMethodBuilder<bool>.Create();
            stateMachine.bck = -1;
            stateMachine.bcl.Start<rjE.av>(ref stateMachine);
            return stateMachine.bcl.Task;
        }

        /// <summary>
        /// Yields an ojm for a wF device id and a creator string; a non-string creator fails the
        /// string cast, while null passes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.aw))]
        internal static Task<ojm> e34(object deviceId, object creator)
        {
            rjE.aw stateMachine = default(rjE.aw);
            stateMachine.deviceid = (wF)deviceId;
            stateMachine.creator = (string)creator;
            stateMachine.bcq = AsyncTaskMethodBuilder<ojm>.Create();
            stateMachine.bco = -1;
            stateMachine.bcq.Start<rjE.aw>(ref stateMachine);
            return stateMachine.bcq.Task;
        }

        /// <summary>
        /// Maps an ojm record to an H1 asynchronously; the record is only cast and handed to the ax
        /// state machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.ax))]
        internal static Task<H1> t3B(object deviceRecord)
        {
            rjE.ax stateMachine = default(rjE.ax);
            stateMachine.devicerecord = (ojm)deviceRecord;
            stateMachine.bcu = AsyncTaskMethodBuilder<H1>.Create();
            stateMachine.bct = -1;
            stateMachine.bcu.Start<rjE.ax>(ref stateMachine);
            return stateMachine.bcu.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.ay))]
        private static Task<ojm> M3g(object deviceId)
        {
            rjE.ay stateMachine = default(rjE.ay);
            stateMachine.deviceid = (wF)deviceId;
            stateMachine.bde = AsyncTaskMethodBuilder<ojm>.Create();
            stateMachine.bdd = -1;
            stateMachine.bde.Start<rjE.ay>(ref stateMachine);
            return stateMachine.bde.Task;
        }

        /// <summary>
        /// The machine name is stored in the field named mashinename, so code inside az must read
        /// it under that spelling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.az))]
        private static Task<int> d30(object deviceId, object machineName)
        {
            rjE.az stateMachine = default(rjE.az);
            stateMachine.deviceid = (wF)deviceId;
            stateMachine.mashinename = (string)machineName;
            stateMachine.bdh = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bdg = -1;
            stateMachine.bdh.Start<rjE.az>(ref stateMachine);
            return stateMachine.bdh.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.ba))]
        private static Task<int> x3S(object deviceRecord)
        {
            rjE.ba stateMachine = default(rjE.ba);
            stateMachine.devicerecord = (ojm)deviceRecord;
            stateMachine.bdk = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bdj = -1;
            stateMachine.bdk.Start<rjE.ba>(ref stateMachine);
            return stateMachine.bdk.Task;
        }

        /// <summary>
        /// The second parameter is never stored, so its value cannot affect the bb state machine;
        /// only the personal data reaches it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bb))]
        internal static Task M3M(object personalData, object unused)
        {
            rjE.bb stateMachine = default(rjE.bb);
            stateMachine.personaldata = (NO)personalData;
            stateMachine.bdn = AsyncTaskMethodBuilder.Create();
            stateMachine.bdm = -1;
            stateMachine.bdn.Start<rjE.bb>(ref stateMachine);
            return stateMachine.bdn.Task;
        }

        /// <summary>
        /// Hands a serial number, an article number and personal data to bd and resolves to a
        /// string; the two strings may be null, since the string cast lets null through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bd))]
        internal static Task<string> O3t(object serialNo, object qvArticleNo, object personalData)
        {
            rjE.bd stateMachine = default(rjE.bd);
            stateMachine.serialno = (string)serialNo;
            stateMachine.qvarticleno = (string)qvArticleNo;
            stateMachine.personaldata = (NO)personalData;
            stateMachine.bdr = AsyncTaskMethodBuilder<string>.Create();
            stateMachine.bdq = -1;
            stateMachine.bdr.Start<rjE.bd>(ref stateMachine);
            return stateMachine.bdr.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bf))]
        internal static Task<bool> H3R(object module, int clientId, int deviceId)
        {
            rjE.bf stateMachine = default(rjE.bf);
            stateMachine.module = (H1)module;
            stateMachine.clientid = clientId;
            stateMachine.deviceid = deviceId;
            stateMachine.bec = AsyncTaskMethodBuilder<bool>.Create();
            stateMachine.beb = -1;
            stateMachine.bec.Start<rjE.bf>(ref stateMachine);
            return stateMachine.bec.Task;
        }

        /// <summary>
        /// The list is stored by reference, so changes the caller makes to it while the task runs
        /// are visible to the bg state machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bg))]
        internal static Task n32(List<H1> modules)
        {
            rjE.bg stateMachine = default(rjE.bg);
            stateMachine.modules = modules;
            stateMachine.bei = AsyncTaskMethodBuilder.Create();
            stateMachine.beh = -1;
            stateMachine.bei.Start<rjE.bg>(ref stateMachine);
            return stateMachine.bei.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bh))]
        private static Task s3x(object module, int clientId, int deviceId)
        {
            rjE.bh stateMachine = default(rjE.bh);
            stateMachine.module = (H1)module;
            stateMachine.clientid = clientId;
            stateMachine.deviceid = deviceId;
            // UlC only wraps AsyncTaskMethodBuilder.Create, so this builder behaves like the ones
            // the other entry points create directly.
            stateMachine.ben = UlC();
            stateMachine.bem = -1;
            stateMachine.ben.Start<rjE.bh>(ref stateMachine);
            return stateMachine.ben.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bi))]
        private static Task<int> v3Z(object activation)
        {
            rjE.bi stateMachine = default(rjE.bi);
            stateMachine.activation = (E7H)activation;
            stateMachine.beq = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bep = -1;
            stateMachine.beq.Start<rjE.bi>(ref stateMachine);
            return stateMachine.beq.Task;
        }

        /// <summary>
        /// Yields the H1 modules for a client id; NyN can reduce such a list to its distinct device
        /// ids.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bl))]
        internal static Task<List<H1>> p3z(int clientId)
        {
            rjE.bl stateMachine = default(rjE.bl);
            stateMachine.clientid = clientId;
            stateMachine.bey = AsyncTaskMethodBuilder<List<H1>>.Create();
            stateMachine.bex = -1;
            stateMachine.bey.Start<rjE.bl>(ref stateMachine);
            return stateMachine.bey.Task;
        }

        /// <summary>
        /// Collects each activation's DeviceId across all modules, keeping first-seen order and
        /// dropping repeats: modules with device ids [3, 5] and [5, 7] give [3, 5, 7]. An empty
        /// list gives an empty result; a null list or a module with null Activations throws
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<int> NyN(List<H1> modules)
        {
            List<int> result = new List<int>();
            foreach (H1 module in modules)
            {
                foreach (E7H activation in module.Activations)
                {
                    // Contains scans the list linearly, so the cost grows with the number of
                    // distinct ids times the number of activations.
                    if (!result.Contains(activation.DeviceId))
                    {
                        result.Add(activation.DeviceId);
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bm))]
        private static Task<int> NyI(object module)
        {
            rjE.bm stateMachine = default(rjE.bm);
            stateMachine.module = (H1)module;
            stateMachine.bfd = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bfc = -1;
            stateMachine.bfd.Start<rjE.bm>(ref stateMachine);
            return stateMachine.bfd.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bn))]
        private static Task<H1> yy3(object serialNo)
        {
            rjE.bn stateMachine = default(rjE.bn);
            stateMachine.serialno = (string)serialNo;
            stateMachine.bfg = AsyncTaskMethodBuilder<H1>.Create();
            stateMachine.bff = -1;
            stateMachine.bfg.Start<rjE.bn>(ref stateMachine);
            return stateMachine.bfg.Task;
        }

        /// <summary>
        /// Public and parameterless, so the int it yields depends only on what the bo state machine
        /// reads for itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bo))]
        public static Task<int> Yyy()
        {
            rjE.bo stateMachine = default(rjE.bo);
            stateMachine.bfk = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bfi = -1;
            stateMachine.bfk.Start<rjE.bo>(ref stateMachine);
            return stateMachine.bfk.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bp))]
        public static Task<int> iyV()
        {
            rjE.bp stateMachine = default(rjE.bp);
            stateMachine.bfm = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bfl = -1;
            stateMachine.bfm.Start<rjE.bp>(ref stateMachine);
            return stateMachine.bfm.Task;
        }

        /// <summary>
        /// Passes a device id and an ok flag to bq; the returned plain Task lets callers await
        /// completion but carries no value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bq))]
        internal static Task Pyc(int deviceId, bool ok)
        {
            rjE.bq stateMachine = default(rjE.bq);
            stateMachine.deviceid = deviceId;
            stateMachine.ok = ok;
            stateMachine.bfo = UlC();
            stateMachine.bfn = -1;
            stateMachine.bfo.Start<rjE.bq>(ref stateMachine);
            return stateMachine.bfo.Task;
        }

        /// <summary>
        /// TResult fixes the builder type, so each result type gets its own br&lt;TResult&gt; state
        /// machine; both arguments must be strings or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.br<>))]
        private static Task<TResult> syq<TResult>(object query, object data)
        {
            rjE.br<TResult> stateMachine = default(rjE.br<TResult>);
            stateMachine.query = (string)query;
            stateMachine.data = (string)data;
            stateMachine.bfr = AsyncTaskMethodBuilder<TResult>.Create();
            stateMachine.bfq = -1;
            stateMachine.bfr.Start<rjE.br<TResult>>(ref stateMachine);
            return stateMachine.bfr.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bs))]
        internal static Task<string> wyO(object query, object data)
        {
            rjE.bs stateMachine = default(rjE.bs);
            stateMachine.query = (string)query;
            stateMachine.data = (string)data;
            stateMachine.bfu = AsyncTaskMethodBuilder<string>.Create();
            stateMachine.bft = -1;
            stateMachine.bfu.Start<rjE.bs>(ref stateMachine);
            return stateMachine.bfu.Task;
        }

        /// <summary>
        /// f3G calls this with a query text from TlM(225488) as query and the serialised tjO as
        /// data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(rjE.bt))]
        internal static Task<int> RyH(object query, object data)
        {
            rjE.bt stateMachine = default(rjE.bt);
            stateMachine.query = (string)query;
            stateMachine.data = (string)data;
            stateMachine.bfx = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.bfw = -1;
            stateMachine.bfx.Start<rjE.bt>(ref stateMachine);
            return stateMachine.bfx.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public rjE()
        {
            // Instance construction only runs Eli; no instance is stored in Slb here.
            Eli();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static rjE()
        {
            // The static constructor runs once, before the first use of rjE, so XyQ and Eyn are
            // set before any method here can read them; Eli runs before both lookups.
            Eli();
            XyQ = TlM(24846);
            Eyn = TlM(24920);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool qlW()
        {
            // True while Slb holds nothing; because this class never assigns Slb, the result
            // depends entirely on other code.
            return Slb == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static rjE Glu()
        {
            // A plain cast: it returns null when Slb is null and throws InvalidCastException when
            // Slb holds an object that is not an rjE.
            return (rjE)Slb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AsyncTaskMethodBuilder UlC()
        {
            return AsyncTaskMethodBuilder.Create();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Eli()
        {
            // Both constructors call this before doing anything else.
            DHI.j5WKhz();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TlM(int id)
        {
            // Returns what hHR.fIHj yields for the id, typed as object; the static constructor
            // stores it, and at passes it to RyH as the query.
            return hHR.fIHj(id);
        }

        [StructLayout(LayoutKind.Auto)]
        private struct ar : IAsyncStateMachine
        {
            /// <summary>
            /// State of this machine: -1 fresh or running, 0 suspended on the j3w await, -2
            /// finished.
            /// </summary>
            public int bca;
            public AsyncTaskMethodBuilder<int> bcb;
            public LanraVia.User.Authentification auth;
            public int jtlkunde;
            /// <summary>
            /// Holds the pending awaiter across the suspension, so the resumed MoveNext can fetch
            /// j3w's result.
            /// </summary>
            private TaskAwaiter<int> bcc;

            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.MoveNext()
            {
                int state = bca;
                int result;
                try
                {
                    // The IsOk check runs only on first entry; on resume (state 0) it is skipped,
                    // so a change to the flag during the await has no effect on the result.
                    if (state != 0 && !auth.IsOk)
                    {
                        result = 0;
                    }
                    else
                    {
                        TaskAwaiter<int> awaiter;
                        if (state != 0)
                        {
                            // The tjO is built fresh with only JtlKunde set; every other member
                            // keeps its default value.
                            tjO client = new tjO();
                            client.JtlKunde = jtlkunde;
                            awaiter = rjE.j3w(client).GetAwaiter();
                            // If j3w has already finished, execution falls through to GetResult
                            // without suspending.
                            if (!awaiter.IsCompleted)
                            {
                                bca = 0;
                                bcc = awaiter;
                                // On the first suspension this struct is boxed, and MoveNext is
                                // called again when j3w completes; that call takes the else branch
                                // below.
                                bcb.AwaitUnsafeOnCompleted<TaskAwaiter<int>, rjE.ar>(ref awaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            awaiter = bcc;
                            // Clearing the stored awaiter drops the reference to the finished
                            // task.
                            bcc = default(TaskAwaiter<int>);
                            bca = -1;
                        }
                        // GetResult rethrows any exception from j3w, and the catch below turns it
                        // into a faulted task.
                        result = awaiter.GetResult();
                    }
                }
                catch (Exception exception)
                {
                    // Setting -2 before SetException marks the machine as finished, so a further
                    // MoveNext cannot run the body again.
                    bca = -2;
                    bcb.SetException(exception);
                    return;
                }
                bca = -2;
                bcb.SetResult(result);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                // Lets the builder keep the boxed copy of this machine, so the resumed MoveNext
                // works on the stored fields.
                bcb.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private struct at : IAsyncStateMachine
        {
            public int bcd;
            public AsyncTaskMethodBuilder<int> bce;
            public tjO client;
            /// <summary>
            /// Holds the awaiter on RyH's task while the machine is suspended.
            /// </summary>
            private TaskAwaiter<int> bcf;

            [MethodImpl(MethodImplOptions.NoInlining)]
            void IAsyncStateMachine.MoveNext()
            {
                int state = bcd;
                int result;
                try
                {
                    TaskAwaiter<int> awaiter;
                    if (state != 0)
                    {
                        // Serialisation happens only on first entry, so a resumed MoveNext neither
                        // serialises the tjO again nor calls RyH a second time.
                        string json = LanraVia.HelperX.SerialiseJsonString<tjO>(client, false);
                        // The query text comes from TlM(225488) and the JSON becomes RyH's data
                        // argument; the int that RyH yields is the result of f3G.
                        awaiter = rjE.RyH(rjE.TlM(225488), json).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            bcd = 0;
                            bcf = awaiter;
                            bce.AwaitUnsafeOnCompleted<TaskAwaiter<int>, rjE.at>(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = bcf;
                        bcf = default(TaskAwaiter<int>);
                        bcd = -1;
                    }
                    // Reached both on the fast path and after resumption; an exception from RyH is
                    // rethrown here and ends up in the catch.
                    result = awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    bcd = -2;
                    bce.SetException(exception);
                    return;
                }
                // -2 marks completion before SetResult publishes the int to f3G's caller.
                bcd = -2;
                bce.SetResult(result);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bce.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private partial struct au : IAsyncStateMachine
        {
            public int bcg;
            public AsyncTaskMethodBuilder<int> bch;
            public tjO client;
            /// <summary>
            /// Unlike at, the stored awaiter waits on a task whose value is a tjO, while the
            /// builder bch completes with an int.
            /// </summary>
            private TaskAwaiter<tjO> bcj;
            /// <summary>
            /// Static, so it is shared by every au instance instead of being copied along with the
            /// state machine.
            /// </summary>
            private static object eSCL;
        }
    }
}
