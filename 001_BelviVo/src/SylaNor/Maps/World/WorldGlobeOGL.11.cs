using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using OpenTK;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.World
{
	/// <summary>
	/// The members of the map control that its interface asks for and the other pieces call:
	/// requests to the render loop, the viewport, the zoom level, disposal of OpenGL objects on
	/// the render thread, and the start of a map export.
	/// </summary>
	public partial class WorldGlobeOGL : IMapControlQvx1
	{
		public int Level => _tileLevel;

		public Vector2 ViewportSize => new Vector2(_vpRect.Width, _vpRect.OlN());

		/// <summary>
		/// The object is disposed by the render loop, which holds the OpenGL context.
		/// </summary>
		public void RegisterDisposable(IDisposable disposable)
		{
			_oglTrash.Add(disposable);
		}

		/// <summary>
		/// Adds the request to the render loop and wakes it.
		/// </summary>
		public void Render(eRenderLoopFlags restarter)
		{
			if (_ignoreRenderEvents)
				return;
			lock (_m1lock)
				_renderLoopFlag |= restarter;
			_signalLoop?.Set();
		}

		public void Render(eRenderLoopFlags restarter, CurrentMouseKeysStatus status)
		{
			if (restarter.HasFlag(eRenderLoopFlags.KeyEvent))
				_keys = status;
			else
				_mouse = status;
			Render(restarter);
		}

		void nxyR(eRenderLoopFlags restarter) => Render(restarter);

		/// <summary>
		/// Takes the request out of the pending ones; true when it was pending.
		/// </summary>
		bool YSX(eRenderLoopFlags flag)
		{
			lock (_m1lock)
			{
				if (!_renderLoopFlag.HasFlag(flag))
					return false;
				_renderLoopFlag &= ~flag;
				return true;
			}
		}

		public void ZoomToArea(LocationArea area)
		{
			CurrentMapDetail = area;
		}

		/// <summary>
		/// Prepares (computes the pages) or exports the map section of the parameter.
		/// </summary>
		public Task ExportMap(MapExportParameter parameter, bool prepare)
		{
			var machine = new ExportWorldStateMachine
			{
				Globe = this,
				parameter = parameter,
				prepare = prepare,
				ids = AsyncTaskMethodBuilder.Create(),
				State = -1,
			};
			machine.ids.Start(ref machine);
			return machine.ids.Task;
		}

		private partial struct ExportWorldStateMachine
		{
			internal int State;
			internal WorldGlobeOGL Globe;
			internal MapExportParameter parameter;
			internal bool prepare;
			internal AsyncTaskMethodBuilder ids;
			internal TaskAwaiter awaiter;
		}
	}
}
