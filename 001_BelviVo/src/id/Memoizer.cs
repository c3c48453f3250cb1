/*
 * Wraps a function of zero to four arguments in a delegate that computes each result once and
 * returns the stored value afterwards. The zero-argument form holds a thread-safe Lazy. The others
 * keep a ConcurrentDictionary keyed by the argument, or by a Tuple of the arguments, inside a
 * private Cache object whose Invoke method becomes the returned delegate. Each Memoize call fills
 * the holder's fields before handing out the delegate, and the stored results are never cleared or
 * trimmed while that delegate lives. For two or more arguments, a CachedCall object carries the
 * arguments to the value factory that GetOrAdd runs on a miss.
 */
using System;
using System.Collections.Concurrent;

namespace id
{
    internal static class Memoizer
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Func<TResult> Memoize<TResult>(System.Func<TResult> function)
        {
            LazyHolder<TResult> holder = new LazyHolder<TResult>();
            holder.lazyValue = new System.Lazy<TResult>(function, true);
            return new System.Func<TResult>(holder.GetValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Func<T, TResult> Memoize<T, TResult>(System.Func<T, TResult> function)
        {
            Cache<T, TResult> cache = new Cache<T, TResult>();
            cache.function = function;
            cache.cache = new System.Collections.Concurrent.ConcurrentDictionary<T, TResult>();
            return new System.Func<T, TResult>(cache.Invoke);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Func<T1, T2, TResult> Memoize<T1, T2, TResult>(System.Func<T1, T2, TResult> function)
        {
            Cache<T1, T2, TResult> cache = new Cache<T1, T2, TResult>();
            cache.function = function;
            cache.cache = new System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<T1, T2>, TResult>();
            return new System.Func<T1, T2, TResult>(cache.Invoke);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Func<T1, T2, T3, TResult> Memoize<T1, T2, T3, TResult>(System.Func<T1, T2, T3, TResult> function)
        {
            Cache<T1, T2, T3, TResult> cache = new Cache<T1, T2, T3, TResult>();
            cache.function = function;
            cache.cache = new System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<T1, T2, T3>, TResult>();
            return new System.Func<T1, T2, T3, TResult>(cache.Invoke);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Func<T1, T2, T3, T4, TResult> Memoize<T1, T2, T3, T4, TResult>(System.Func<T1, T2, T3, T4, TResult> function)
        {
            Cache<T1, T2, T3, T4, TResult> cache = new Cache<T1, T2, T3, T4, TResult>();
            cache.function = function;
            cache.cache = new System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<T1, T2, T3, T4>, TResult>();
            return new System.Func<T1, T2, T3, T4, TResult>(cache.Invoke);
        }

        /// <summary>
        /// Its GetValue method is the delegate returned for the zero-argument form, so lazyValue
        /// must be assigned before that delegate is first called.
        /// </summary>
        private sealed class LazyHolder<TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public LazyHolder()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult GetValue()
            {
                return this.lazyValue.Value;
            }

            public System.Lazy<TResult> lazyValue;
        }

        /// <summary>
        /// Backs the one-argument form. Here function itself serves as the GetOrAdd value factory,
        /// since it already maps a key to a result.
        /// </summary>
        private sealed class Cache<T, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Cache()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Invoke(T arg)
            {
                return this.cache.GetOrAdd(arg, this.function);
            }

            public System.Collections.Concurrent.ConcurrentDictionary<T, TResult> cache;

            public System.Func<T, TResult> function;
        }

        /// <summary>
        /// Backs the two-argument form. The public cache and function fields are assigned by
        /// Memoize right after construction and must be set before Invoke runs.
        /// </summary>
        private sealed class Cache<T1, T2, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Cache()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Invoke(T1 arg1, T2 arg2)
            {
                // A fresh CachedCall is allocated on every call, hit or miss, to carry the
                // arguments into the factory.
                CachedCall<T1, T2, TResult> call = new CachedCall<T1, T2, TResult>();
                call.owner = this;
                call.arg1 = arg1;
                call.arg2 = arg2;
                // GetOrAdd runs the factory only when the Tuple key is absent. On a hit the stored
                // result is returned and function is not called.
                return this.cache.GetOrAdd(System.Tuple.Create<T1, T2>(call.arg1, call.arg2), new System.Func<System.Tuple<T1, T2>, TResult>(call.Compute));
            }

            public System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<T1, T2>, TResult> cache;

            public System.Func<T1, T2, TResult> function;
        }

        /// <summary>
        /// Value factory for the two-argument cache: it captures the arguments and a reference back
        /// to the Cache whose function it calls.
        /// </summary>
        private sealed class CachedCall<T1, T2, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public CachedCall()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Compute(System.Tuple<T1, T2> key)
            {
                return this.owner.function(this.arg1, this.arg2);
            }

            public T1 arg1;

            public T2 arg2;

            public Cache<T1, T2, TResult> owner;
        }

        /// <summary>
        /// Backs the three-argument form in the same way, with a three-element Tuple key.
        /// </summary>
        private sealed class Cache<T1, T2, T3, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Cache()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Invoke(T1 arg1, T2 arg2, T3 arg3)
            {
                CachedCall<T1, T2, T3, TResult> call = new CachedCall<T1, T2, T3, TResult>();
                call.owner = this;
                call.arg1 = arg1;
                call.arg2 = arg2;
                call.arg3 = arg3;
                // The three-element Tuple key is equal to another only when all three components
                // are equal, compared in order.
                return this.cache.GetOrAdd(System.Tuple.Create<T1, T2, T3>(call.arg1, call.arg2, call.arg3), new System.Func<System.Tuple<T1, T2, T3>, TResult>(call.Compute));
            }

            public System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<T1, T2, T3>, TResult> cache;

            public System.Func<T1, T2, T3, TResult> function;
        }

        /// <summary>
        /// Carries three arguments from Cache.Invoke to the owner's function on a cache miss.
        /// </summary>
        private sealed class CachedCall<T1, T2, T3, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public CachedCall()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Compute(System.Tuple<T1, T2, T3> key)
            {
                return this.owner.function(this.arg1, this.arg2, this.arg3);
            }

            public T1 arg1;

            public T2 arg2;

            public T3 arg3;

            public Cache<T1, T2, T3, TResult> owner;
        }

        /// <summary>
        /// Backs the four-argument form, with a four-element Tuple key and a CachedCall per call.
        /// </summary>
        private sealed class Cache<T1, T2, T3, T4, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Cache()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
            {
                CachedCall<T1, T2, T3, T4, TResult> call = new CachedCall<T1, T2, T3, T4, TResult>();
                call.owner = this;
                call.arg1 = arg1;
                call.arg2 = arg2;
                call.arg3 = arg3;
                call.arg4 = arg4;
                return this.cache.GetOrAdd(System.Tuple.Create<T1, T2, T3, T4>(call.arg1, call.arg2, call.arg3, call.arg4), new System.Func<System.Tuple<T1, T2, T3, T4>, TResult>(call.Compute));
            }

            public System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<T1, T2, T3, T4>, TResult> cache;

            public System.Func<T1, T2, T3, T4, TResult> function;
        }

        /// <summary>
        /// Carries four arguments from Cache.Invoke to the owner's function on a cache miss.
        /// </summary>
        private sealed class CachedCall<T1, T2, T3, T4, TResult>
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public CachedCall()
            {
                Wcb.uYc92z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TResult Compute(System.Tuple<T1, T2, T3, T4> key)
            {
                return this.owner.function(this.arg1, this.arg2, this.arg3, this.arg4);
            }

            public T1 arg1;

            public T2 arg2;

            public T3 arg3;

            public T4 arg4;

            public Cache<T1, T2, T3, T4, TResult> owner;
        }
    }
}
