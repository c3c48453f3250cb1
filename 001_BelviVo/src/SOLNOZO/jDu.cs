/*
 * Exposes static async operations whose entry points each cast their object arguments to concrete
 * types, copy them into a struct state machine, set its state to -1, start it on an
 * AsyncTaskMethodBuilder and return the builder's task. The casts run before Start, so a wrongly
 * typed argument throws from the call itself rather than faulting the returned task. The shown
 * machines chain together: bsR checks the authentication and, when it is valid, calls Es4 with a
 * new wDR carrying jtlKunde, while Dsy serialises a wDR to JSON and sends it through Rsr. rsh is
 * the synchronous helper here and flattens module activations into distinct device ids. A static
 * vfQ slot is exposed through bf9 and jfX.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.User;

namespace SOLNOZO
{
	internal partial class jDu
	{
		private static object Ts6;

		private static object Bse;

		/// <summary>
		/// Read through bf9, a null test, and jfX, a cast to jDu; jfX returns null while bf9 is
		/// true, and an object of any other type makes jfX throw InvalidCastException.
		/// </summary>
		private static object vfQ;

		/// <summary>
		/// Resolves to 0 without calling Es4 when the authentication's IsOk is false; otherwise the
		/// result is whatever Es4 yields for a wDR whose JtlKunde is jtlKunde.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<int> bsR(object authentification, int jtlKunde)
		{
			jDu.au _au = default(jDu.au);
			_au.builder = AsyncTaskMethodBuilder<int>.Create();
			_au.auth = (Authentification)authentification;
			_au.jtlkunde = jtlKunde;
			// -1 marks a fresh run: MoveNext treats any value other than 0 as first entry and 0 as
			// resumption after an await.
			_au.state = -1;
			// Start runs MoveNext on the calling thread up to the first incomplete await, so if
			// Es4 has already finished, the task is complete before bsR returns.
			_au.builder.Start<jDu.au>(ref _au);
			return _au.builder.Task;
		}

		/// <summary>
		/// Resolves to Rsr's integer for the JSON form of client; serialisation or Rsr failures
		/// fault the task instead of throwing here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<int> Dsy(object client)
		{
			jDu.av _av = default(jDu.av);
			_av.builder = AsyncTaskMethodBuilder<int>.Create();
			_av.client = (wDR)client;
			_av.state = -1;
			_av.builder.Start<jDu.av>(ref _av);
			return _av.builder.Task;
		}

		/// <summary>
		/// Same launch sequence as the other entry points, but its machine keeps the state in bdp
		/// and the builder in bdq.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<int> Es4(object client)
		{
			jDu.aw _aw = default(jDu.aw);
			_aw.bdq = AsyncTaskMethodBuilder<int>.Create();
			_aw.client = (wDR)client;
			_aw.bdp = -1;
			_aw.bdq.Start<jDu.aw>(ref _aw);
			return _aw.bdq.Task;
		}

		/// <summary>
		/// personalData is cast to jy and authentification to Authentification, so passing them in
		/// the other order throws InvalidCastException before anything runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<bool> msd(object personalData, object authentification)
		{
			jDu.ax _ax = default(jDu.ax);
			_ax.bdu = AsyncTaskMethodBuilder<bool>.Create();
			_ax.personaldata = (jy)personalData;
			_ax.auth = (Authentification)authentification;
			_ax.bdt = -1;
			_ax.bdu.Start<jDu.ax>(ref _ax);
			return _ax.bdu.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<uDb> LsO(object deviceId, object creator)
		{
			jDu.ay _ay = default(jDu.ay);
			_ay.bdy = AsyncTaskMethodBuilder<uDb>.Create();
			_ay.deviceid = (up)deviceId;
			_ay.creator = (string)creator;
			_ay.bdx = -1;
			_ay.bdy.Start<jDu.ay>(ref _ay);
			return _ay.bdy.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<Dg> jsg(object deviceRecord)
		{
			jDu.az _az = default(jDu.az);
			_az.bec = AsyncTaskMethodBuilder<Dg>.Create();
			_az.devicerecord = (uDb)deviceRecord;
			_az.beb = -1;
			_az.bec.Start<jDu.az>(ref _az);
			return _az.bec.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<uDb> xsY(object deviceId)
		{
			jDu.ba _ba = default(jDu.ba);
			_ba.bem = AsyncTaskMethodBuilder<uDb>.Create();
			_ba.deviceid = (up)deviceId;
			_ba.bel = -1;
			_ba.bem.Start<jDu.ba>(ref _ba);
			return _ba.bem.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<int> qsa(object deviceId, object machineName)
		{
			jDu.bb _bb = default(jDu.bb);
			_bb.bep = AsyncTaskMethodBuilder<int>.Create();
			_bb.deviceid = (up)deviceId;
			_bb.mashinename = (string)machineName;
			_bb.beo = -1;
			_bb.bep.Start<jDu.bb>(ref _bb);
			return _bb.bep.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<int> JsN(object deviceRecord)
		{
			jDu.bc _bc = default(jDu.bc);
			_bc.bet = AsyncTaskMethodBuilder<int>.Create();
			_bc.devicerecord = (uDb)deviceRecord;
			_bc.bes = -1;
			_bc.bet.Start<jDu.bc>(ref _bc);
			return _bc.bet.Task;
		}

		/// <summary>
		/// The builder comes from cfh rather than a direct Create call; the returned Task carries
		/// no value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task ns0(object personalData, object reserved)
		{
			jDu.bd _bd = default(jDu.bd);
			_bd.bew = jDu.cfh();
			_bd.personaldata = (jy)personalData;
			_bd.bev = -1;
			_bd.bew.Start<jDu.bd>(ref _bd);
			return _bd.bew.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<string> xst(object serialNo, object qvArticleNo, object personalData)
		{
			jDu.bf _bf = default(jDu.bf);
			_bf.bfa = AsyncTaskMethodBuilder<string>.Create();
			_bf.serialno = (string)serialNo;
			_bf.qvarticleno = (string)qvArticleNo;
			_bf.personaldata = (jy)personalData;
			_bf.bez = -1;
			_bf.bfa.Start<jDu.bf>(ref _bf);
			return _bf.bfa.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<bool> VsL(object module, int clientId, int deviceId, List<Dg> modules)
		{
			jDu.bh _bh = default(jDu.bh);
			_bh.bfl = AsyncTaskMethodBuilder<bool>.Create();
			_bh.module = (Dg)module;
			_bh.clientid = clientId;
			_bh.deviceid = deviceId;
			_bh.modules = modules;
			_bh.bfk = -1;
			_bh.bfl.Start<jDu.bh>(ref _bh);
			return _bh.bfl.Task;
		}

		/// <summary>
		/// Uses the non-generic builder, so callers can only observe completion or a fault, not a
		/// value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task bsf(List<Dg> modules)
		{
			jDu.bi _bi = default(jDu.bi);
			_bi.bfs = AsyncTaskMethodBuilder.Create();
			_bi.modules = modules;
			_bi.bfr = -1;
			_bi.bfs.Start<jDu.bi>(ref _bi);
			return _bi.bfs.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task us8(object module, int clientId, int deviceId)
		{
			jDu.bj _bj = default(jDu.bj);
			_bj.bfw = jDu.cfh();
			_bj.module = (Dg)module;
			_bj.clientid = clientId;
			_bj.deviceid = deviceId;
			_bj.bfv = -1;
			_bj.bfw.Start<jDu.bj>(ref _bj);
			return _bj.bfw.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<int> RsX(object activation)
		{
			jDu.bk _bk = default(jDu.bk);
			_bk.bga = AsyncTaskMethodBuilder<int>.Create();
			_bk.activation = (kX7)activation;
			_bk.bfz = -1;
			_bk.bga.Start<jDu.bk>(ref _bk);
			return _bk.bga.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<List<Dg>> zsj(int clientId)
		{
			jDu.bn _bn = default(jDu.bn);
			_bn.bgh = AsyncTaskMethodBuilder<List<Dg>>.Create();
			_bn.clientid = clientId;
			_bn.bgg = -1;
			_bn.bgh.Start<jDu.bn>(ref _bn);
			return _bn.bgh.Task;
		}

		/// <summary>
		/// Collects each DeviceId from every module's Activations in first-seen order, keeping each
		/// id once. Example: modules whose activations have device ids [5, 7] and [7, 9] give [5,
		/// 7, 9]. An empty module list gives an empty list; a null list or null Activations throws
		/// NullReferenceException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static List<int> rsh(List<Dg> modules)
		{
			List<int> list = new List<int>();
			foreach (Dg module in modules)
			{
				foreach (kX7 activation in module.Activations)
				{
					// Contains scans the ids gathered so far, which is what drops repeats while
					// keeping the first position of each id.
					if (!list.Contains(activation.DeviceId))
					{
						list.Add(activation.DeviceId);
					}
				}
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<int> psi(object module)
		{
			jDu.bo _bo = default(jDu.bo);
			_bo.bgm = AsyncTaskMethodBuilder<int>.Create();
			_bo.module = (Dg)module;
			_bo.bgl = -1;
			_bo.bgm.Start<jDu.bo>(ref _bo);
			return _bo.bgm.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<Dg> ps9(object serialNo)
		{
			jDu.bp _bp = default(jDu.bp);
			_bp.bgp = AsyncTaskMethodBuilder<Dg>.Create();
			_bp.serialno = (string)serialNo;
			_bp.bgo = -1;
			_bp.bgp.Start<jDu.bp>(ref _bp);
			return _bp.bgp.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<int> jsB()
		{
			jDu.bq _bq = default(jDu.bq);
			_bq.bgs = AsyncTaskMethodBuilder<int>.Create();
			_bq.bgr = -1;
			_bq.bgs.Start<jDu.bq>(ref _bq);
			return _bq.bgs.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<int> JsZ()
		{
			jDu.br _br = default(jDu.br);
			_br.bgu = AsyncTaskMethodBuilder<int>.Create();
			_br.bgt = -1;
			_br.bgu.Start<jDu.br>(ref _br);
			return _br.bgu.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task zsD(int deviceId, bool ok)
		{
			jDu.bs _bs = default(jDu.bs);
			_bs.bgw = AsyncTaskMethodBuilder.Create();
			_bs.deviceid = deviceId;
			_bs.ok = ok;
			_bs.bgv = -1;
			_bs.bgw.Start<jDu.bs>(ref _bs);
			return _bs.bgw.Task;
		}

		/// <summary>
		/// Takes the same query and data strings as lsJ and Rsr, but the caller picks the result
		/// type that bt&lt;TResult&gt; produces.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<TResult> Dsx<TResult>(object query, object data)
		{
			jDu.bt<TResult> _bt = default(jDu.bt<TResult>);
			_bt.bgz = AsyncTaskMethodBuilder<TResult>.Create();
			_bt.query = (string)query;
			_bt.data = (string)data;
			_bt.bgy = -1;
			_bt.bgz.Start<jDu.bt<TResult>>(ref _bt);
			return _bt.bgz.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<string> lsJ(object query, object data)
		{
			jDu.bu _bu = default(jDu.bu);
			_bu.bhd = AsyncTaskMethodBuilder<string>.Create();
			_bu.query = (string)query;
			_bu.data = (string)data;
			_bu.bhb = -1;
			_bu.bhd.Start<jDu.bu>(ref _bu);
			return _bu.bhd.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Task<int> Rsr(object query, object data)
		{
			jDu.bv _bv = default(jDu.bv);
			_bv.bhg = AsyncTaskMethodBuilder<int>.Create();
			_bv.query = (string)query;
			_bv.data = (string)data;
			_bv.bhf = -1;
			_bv.bhg.Start<jDu.bv>(ref _bv);
			return _bv.bhg.Task;
		}

		/// <summary>
		/// Each construction runs hfy, which only forwards to g3U.X6TCvz.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public jDu()
		{
			hfy();
		}

		/// <summary>
		/// Supplies the non-generic builder for ns0 and us8; bsf and zsD call
		/// AsyncTaskMethodBuilder.Create directly instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static AsyncTaskMethodBuilder cfh()
		{
			return AsyncTaskMethodBuilder.Create();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool bf9()
		{
			return jDu.vfQ == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static jDu jfX()
		{
			return (jDu)jDu.vfQ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void hfy()
		{
			g3U.X6TCvz();
		}

		/// <summary>
		/// Forwards id to p31.wPlS, the same lookup av uses to obtain the query it passes to Rsr.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Lfu(int id)
		{
			return p31.wPlS(id);
		}

		/// <summary>
		/// State machine behind bsR: state is -1 while running, 0 while suspended on Es4, and -2
		/// once the task has a result or exception.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		private struct au : IAsyncStateMachine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			void IAsyncStateMachine.MoveNext()
			{
				int currentState = this.state;
				int result;
				try
				{
					// The auth check runs only on first entry; on resumption (state 0) it is
					// skipped, so a change to IsOk during the await cannot alter the outcome.
					// Example: IsOk false on entry gives result 0, and Es4 is never called.
					if (currentState != 0 && !jDu.au.hUDD(this.auth))
					{
						result = 0;
					}
					else
					{
						TaskAwaiter<int> awaiter;
						if (currentState != 0)
						{
							awaiter = jDu.Es4(new wDR
							{
								JtlKunde = this.jtlkunde
							}).GetAwaiter();
							if (!awaiter.IsCompleted)
							{
								// State 0 and the awaiter must be stored before
								// AwaitUnsafeOnCompleted, because the builder may box this struct
								// and resume it on another thread, where MoveNext reads both
								// fields.
								this.state = 0;
								this.pendingAwaiter = awaiter;
								this.builder.AwaitUnsafeOnCompleted<TaskAwaiter<int>, jDu.au>(ref awaiter, ref this);
								return;
							}
						}
						else
						{
							// Resume path: take the stored awaiter and clear the field so the
							// finished task is not kept alive, then return to -1 before reading
							// the result.
							awaiter = this.pendingAwaiter;
							this.pendingAwaiter = default(TaskAwaiter<int>);
							this.state = -1;
						}
						// GetResult rethrows any exception from Es4, and the catch below routes it
						// into bsR's task.
						result = awaiter.GetResult();
					}
				}
				catch (Exception exception)
				{
					// -2 marks the machine finished; the exception reaches callers through the
					// task, not as a throw from MoveNext.
					this.state = -2;
					this.builder.SetException(exception);
					return;
				}
				this.state = -2;
				this.builder.SetResult(result);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				this.builder.SetStateMachine(stateMachine);
			}

			/// <summary>
			/// Casts back to Authentification; a null auth reaches here on first entry and throws
			/// NullReferenceException, which faults bsR's task.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool hUDD(object a)
			{
				return ((Authentification)a).IsOk;
			}

			public int state;

			public AsyncTaskMethodBuilder<int> builder;

			public Authentification auth;

			public int jtlkunde;

			/// <summary>
			/// Holds the Es4 awaiter only between suspension and resumption and is default at all
			/// other times.
			/// </summary>
			private TaskAwaiter<int> pendingAwaiter;
		}

		/// <summary>
		/// State machine behind Dsy, with the same -1/0/-2 state convention as au.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		private struct av : IAsyncStateMachine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			void IAsyncStateMachine.MoveNext()
			{
				int currentState = this.state;
				int result;
				try
				{
					TaskAwaiter<int> awaiter;
					if (currentState != 0)
					{
						// The JSON produced with false as the second argument becomes the data for
						// Rsr, paired with a query fetched from p31.wPlS.
						string json = LanraVia.HelperX.SerialiseJsonString<wDR>(this.client, false);
						awaiter = jDu.Rsr(p31.wPlS(226406), json).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							this.state = 0;
							this.pendingAwaiter = awaiter;
							this.builder.AwaitUnsafeOnCompleted<TaskAwaiter<int>, jDu.av>(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = this.pendingAwaiter;
						this.pendingAwaiter = default(TaskAwaiter<int>);
						this.state = -1;
					}
					// Rsr's integer passes through unchanged as Dsy's result; a fault from Rsr
					// surfaces here and goes to the catch.
					result = awaiter.GetResult();
				}
				catch (Exception exception)
				{
					this.state = -2;
					this.builder.SetException(exception);
					return;
				}
				this.state = -2;
				this.builder.SetResult(result);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				this.builder.SetStateMachine(stateMachine);
			}

			public int state;

			public AsyncTaskMethodBuilder<int> builder;

			public wDR client;

			private TaskAwaiter<int> pendingAwaiter;
		}

		[StructLayout(LayoutKind.Auto)]
		private partial struct aw : IAsyncStateMachine
		{
			/// <summary>
			/// Es4 sets this to -1 before Start, the role that state plays in au and av.
			/// </summary>
			public int bdp;

			/// <summary>
			/// Builder whose Task Es4 returns to its caller.
			/// </summary>
			public AsyncTaskMethodBuilder<int> bdq;

			public wDR client;

			private TaskAwaiter<wDR> bds;

			internal static object uUD6;
		}
	}
}
