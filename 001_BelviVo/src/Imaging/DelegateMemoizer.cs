/*
 * Caches function results per delegate. Each Memoize method looks up the passed delegate in one
 * shared concurrent dictionary. The first time a delegate is seen, MemoizeHelpers builds a caching
 * wrapper for it, the wrapper is stored, and then it is invoked with the arguments. Later calls
 * with an equal delegate (same method and target) reuse that wrapper, so its inner cache keeps
 * every argument combination seen before. Nothing is ever removed from either level of cache.
 */
using System;
using System.Drawing.Text;

namespace Imaging
{
    internal class DelegateMemoizer
    {
        /// <summary>
        /// Typed as object, so callers cast to DelegateMemoizer to reach the Memoize methods; using
        /// this one instance shares one delegate cache across all of them.
        /// </summary>
        public static readonly object Instance = new DelegateMemoizer();

        /// <summary>
        /// Each key is a caller's delegate and each value is a wrapper of the same Func shape,
        /// which is what lets the casts in the Memoize methods succeed.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<System.Delegate, System.Delegate> delegateCache = new System.Collections.Concurrent.ConcurrentDictionary<Delegate, Delegate>();


        public TResult MemoizeNullary<TResult>(Func<TResult> function)
        {
            // Under contention GetOrAdd may run the wrapper factory more than once, but only one
            // wrapper is kept and handed to every caller.
            return ((Func<TResult>)delegateCache.GetOrAdd(function, d => (MemoizeHelpers.MakeLazyNullary((Func<TResult>)d))))();
        }

        public TResult MemoizeUnary<T, TResult>(Func<T, TResult> function, T arg)
        {
            return ((Func<T, TResult>)delegateCache.GetOrAdd(function, d => (MemoizeHelpers.MakeCachedUnary((Func<T, TResult>)d))))(arg);
        }

        
        public TResult MemoizeBinary<T1, T2, TResult>(Func<T1, T2, TResult> function, T1 arg1, T2 arg2)
        {
            return ((Func<T1, T2, TResult>)delegateCache.GetOrAdd(function, d => (MemoizeHelpers.MakeCachedBinary((Func<T1, T2, TResult>)d))))(arg1, arg2);
        }


        public TResult MemoizeTernary<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function, T1 arg1, T2 arg2, T3 arg3)
        {
            return ((Func<T1, T2, T3, TResult>)delegateCache.GetOrAdd(function, d => (MemoizeHelpers.MakeCachedTernary((Func<T1, T2, T3, TResult>)d))))(arg1, arg2, arg3);
        }
        public TResult MemoizeQuaternary<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            return ((Func<T1, T2, T3, T4, TResult>)delegateCache.GetOrAdd(function, d => (MemoizeHelpers.MakeCachedQuaternary((Func<T1, T2, T3, T4, TResult>)d))))(arg1, arg2, arg3, arg4);
        }

    }

    static class MemoizeHelpers
    {
            public static Func<TResult> MakeLazyNullary<TResult>(Func<TResult> function)
            {
                // Lazy in its default thread-safe mode runs function at most once; if function
                // throws, that exception is cached and rethrown on every later read.
                var lazyValue = new Lazy<TResult>(function); // Allocation

                // This method allocates
                return () => lazyValue.Value; // Allocation
            }

            public static Func<T, TResult> MakeCachedUnary<T, TResult>(Func<T, TResult> function)
            {
                var cache = new System.Collections.Concurrent.ConcurrentDictionary<T, TResult>();

                // ConcurrentDictionary rejects a null key, so a null arg throws here; racing
                // threads may both run function for the same arg, though one result is stored.
                return arg => cache.GetOrAdd(arg, function); // Allocation
            }

            public static Func<T1, T2, TResult> MakeCachedBinary<T1, T2, TResult>(Func<T1, T2, TResult> function)
            {
                var cache = new System.Collections.Concurrent.ConcurrentDictionary<Tuple<T1, T2>, TResult>(); // We allocate empty dictionary

                // Tuple compares items structurally, so calling with (2, "a") twice hits one
                // entry; null arguments are allowed as tuple items, and the factory calls function
                // with the captured arguments rather than the key.
                return (arg1, arg2) => cache.GetOrAdd(Tuple.Create(arg1, arg2), ck => function(arg1, arg2));
            }

            public static Func<T1, T2, T3, TResult> MakeCachedTernary<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function)
            {
                var cache = new System.Collections.Concurrent.ConcurrentDictionary<Tuple<T1, T2, T3>, TResult>(); // We allocate empty dictionary

                return (arg1, arg2, arg3) => cache.GetOrAdd(Tuple.Create(arg1, arg2, arg3), ck => function(arg1, arg2, arg3));
            }

            public static Func<T1, T2, T3, T4, TResult> MakeCachedQuaternary<
            T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> function
            )
            {
                var cache = new System.Collections.Concurrent.ConcurrentDictionary<Tuple<
            T1, T2, T3, T4>, TResult>(); // We allocate new dictionary

                // Same scheme as the binary and ternary wrappers, keyed on a four-item Tuple.
                return (arg1, arg2, arg3, arg4) => cache.GetOrAdd(Tuple.Create(arg1, arg2, arg3, arg4), ck => function(arg1, arg2, arg3, arg4));
            }
           
        
    }
}
