/*
 * Keeps one static handler list for data-change notifications and raises it with a Selection of
 * changed items. Adding and removing handlers swap the shared delegate through a compare-and-swap
 * loop, so concurrent subscriptions do not overwrite each other. Notify wraps a single mark in a
 * Selection and invokes handlers only for a non-empty one, catching any exception raised while
 * they run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    public class DataChangedNotifier
    {
        static DataChangedNotifyDelegate onDataChanged;

        public static event DataChangedNotifyDelegate OnDataChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                var current = onDataChanged;
                DataChangedNotifyDelegate prev;
                do
                {
                    prev = current;
                    var combined = (DataChangedNotifyDelegate)Delegate.Combine(prev, value);
                    // CompareExchange stores the new list only if the field still holds prev; if
                    // another thread changed it meanwhile, current receives that newer list,
                    // differs from prev, and the loop recombines against it.
                    current = System.Threading.Interlocked.CompareExchange(ref onDataChanged, combined, prev);
                }
                while (current != prev);

            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                var current = onDataChanged;
                DataChangedNotifyDelegate prev;
                do
                {
                    prev = current;
                    var removed = (DataChangedNotifyDelegate)Delegate.Remove(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref onDataChanged, removed, prev);
                }
                while (current != prev);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Notify(WhatsChanging whatchanged, IMarkEx markex = null)
        {
            Notify(whatchanged, new Selection(markex));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Notify(WhatsChanging whatchanged, Selection selection)
        {
            try
            {
                // A null selection makes the lifted comparison false, as does a count of 0, so no
                // handler runs in either case.
                if (selection?.Count > 0)
                {
                    onDataChanged?.Invoke(whatchanged, selection);
                }
            }
            catch (Exception e1)
            { var _ = e1; }

        }
    }
}
