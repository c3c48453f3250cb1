/*
 * Runs functions of zero to four arguments through a shared, thread-safe cache that maps each
 * delegate to a replacement built from it by n5b on its first use. Later calls with an equal
 * delegate reuse the stored replacement and invoke it with the given arguments. lvD gives one
 * instance for common use.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace cq
{
   /// <summary> Caches the wrapped form of each function so that it is built only once. </summary>
   class DelegateMemoizer
   {
      public static readonly DelegateMemoizer lvD = new DelegateMemoizer();

      /// <summary>
      /// Keys compare by delegate equality, so separate delegate objects over the same method and
      /// target share one entry. Each call casts the stored value back to the key's own Func type.
      /// </summary>
      private readonly ConcurrentDictionary<Delegate , Delegate> mvX;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public DelegateMemoizer ()
      {
         mvX = new ConcurrentDictionary<Delegate , Delegate>();
      }

      /// <summary>
      /// If first calls race, GetOrAdd may run the factory more than once, but only one result is
      /// stored and returned to every caller.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public TResult vxW<TResult>(
         Func<TResult> function
      )
         => ( (Func<TResult>)mvX.GetOrAdd(function , d => n5b.bvp<TResult>(function)) )();

      /// <summary>
      /// Arguments are not part of the key, so calls with different values of arg reuse the same
      /// cached replacement.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public TResult kxP<T , TResult>(
         Func<T , TResult> function ,
         T arg
      )
         => ((Func<T , TResult>)mvX.GetOrAdd(function , d => n5b.fv0<T , TResult>(function)))(arg);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public TResult lxA<T1 , T2 , TResult>(
         Func<T1 , T2 , TResult> function ,
         T1 arg1 ,
         T2 arg2
      )
         => ((Func<T1 , T2 , TResult>)mvX.GetOrAdd(function , d => n5b.mvh<T1 , T2 , TResult>(function)))(arg1 , arg2);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public TResult Txz<T1 , T2 , T3 , TResult>(
         Func<T1 , T2 , T3 , TResult> function ,
         T1 arg1 ,
         T2 arg2 ,
         T3 arg3
      )
         => ((Func<T1 , T2 , T3 , TResult>)mvX.GetOrAdd(function , d => n5b.evt<T1 , T2 , T3 , TResult>(function)))(arg1 , arg2 , arg3);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public TResult FvE<T1 , T2 , T3 , T4 , TResult>(
         Func<T1 , T2 , T3 , T4 , TResult> function ,
         T1 arg1 ,
         T2 arg2 ,
         T3 arg3 ,
         T4 arg4
      )
         => ((Func<T1 , T2 , T3 , T4 , TResult>)mvX.GetOrAdd(function , d => n5b.kvG<T1 , T2 , T3 , T4 , TResult>(function)))(arg1 , arg2 , arg3 , arg4);
   }
}
