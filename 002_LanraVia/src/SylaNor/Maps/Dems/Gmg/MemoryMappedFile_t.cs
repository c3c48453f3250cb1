/*
 * Reads fixed-position data from a wrapped stream: raw bytes, UTF-8 strings, 16-bit unsigned
 * values and marshalled structs. Each read first seeks to an absolute position, so calls do not
 * depend on the previous position. Disposing releases the stream.
 */
using System;
using System.IO;
using System.Text;
using grid = SylaNor.Maps.Dems.Gmg;
using col2 = System.Collections.Generic;
using System.Runtime.InteropServices;


namespace SylaNor.Maps.Dems.Gmg
{
    class MemoryMappedFile_t : IDisposable
    {
        public MemoryMappedFile_t(Stream stream)
        {
            m_stream = stream;
            gFileOffset = 0;
        }
        public void Dispose()
        {
            // The assignment runs whether or not the if fires, so after the first call later calls
            // do nothing further.
            if (m_stream != null)
                m_stream.Dispose(); m_stream = null;
        }

        public void Read( uint nPosition, byte[] bytes)
        {
            m_stream.Seek(nPosition, SeekOrigin.Begin);
            m_stream.Read(bytes, 0, bytes.Length);
        }


        public string FileReadString(uint nPosition, uint nLength)
        {
            byte[] bytes = null;
            Read(nPosition, bytes = new byte[nLength]);
            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length );
        }

        /// <summary>
        /// Uses one static two-byte buffer shared by every instance.
        /// </summary>
        public UInt16 get_unsignedshort(uint nPosition)
        {
            m_stream.Seek(nPosition, System.IO.SeekOrigin.Begin);
            m_stream.Read(bytes2, 0, 2);

            // BitConverter follows the machine's byte order.
            return BitConverter.ToUInt16(bytes2, 0);
        }


        public STRUCT ReadStruct<STRUCT>( uint nPosition, int nstructSize) where STRUCT : struct
        {
            int nSizeStruct = Marshal.SizeOf(typeof(STRUCT));
            // Zero means read exactly the marshalled size. For example, a 16-byte struct reads 16
            // bytes.
            if( nstructSize == 0)
                nstructSize = nSizeStruct;

            byte[] byts = new byte[nstructSize];
            Read(nPosition, byts);
            return BytesToStruct<STRUCT>(byts);
        }

        unsafe STRUCT BytesToStruct<STRUCT>(byte[] bytes) where STRUCT : struct
        {
            // Pinning keeps the array in place while it is marshalled. An empty array fails here
            // at bytes[0].
            fixed (byte* byt = &bytes[0])
                return (STRUCT)Marshal.PtrToStructure((IntPtr)byt, typeof(STRUCT));
        }

        private Stream m_stream;//File to which this is mapping.
        public int gFileOffset;
        static readonly byte[] bytes2 = new byte[2];
    }
}
