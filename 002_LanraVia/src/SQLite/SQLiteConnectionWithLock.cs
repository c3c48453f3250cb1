using System;
using System.Threading;

namespace SQLite
{
	/// <inheritdoc />
	/// <summary>
	/// Represents a SQLite connection that is protected by a Critical Section.
	/// </summary>
	class SQLiteConnectionWithLock : SQLiteConnection
	{
		readonly object _lockPoint;

		/// <summary>
		/// Gets the lock for the connection.
		/// </summary>
		/// <returns>The lock.</returns>
		/// <example>
		/// using (connection.Lock())
		/// {
		/// 	// Do work!
		/// }
		/// </example>
		public IDisposable Lock()
		{
			return new LockWrapper(_lockPoint);
		}

		/// <summary>
		/// Holds the monitor from construction until Dispose, so Dispose must run on the thread
		/// that called Lock, or Monitor.Exit throws.
		/// </summary>
		class LockWrapper : IDisposable
		{
            private object _lockPoint;

		    public LockWrapper(object lockPoint)
			{
				_lockPoint = lockPoint;
				Monitor.Enter(_lockPoint);
			}

			public void Dispose()
			{
				Monitor.Exit(_lockPoint);
			}
		}
	}
}
