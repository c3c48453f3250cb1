/*
 * File-operation class derived from BasicFileOperations whose DeleteToTrashbin override passes the
 * file name directly to Recycle.ftO.
 */
using System;
using LanraVia.Files;
using BelviVo.Native;

namespace mp
{
    public class RecycleFileOperations : BasicFileOperations
    {
        private object name;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RecycleFileOperations(string name)
        {
                A6T.UDGQfz();
                this.name = name;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteToTrashbin(string fileName)
        {
            // The catch block rethrows with a bare throw, so the original exception and its stack
            // trace reach the caller unchanged.
            try
            {
                Recycle.ftO(fileName);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
