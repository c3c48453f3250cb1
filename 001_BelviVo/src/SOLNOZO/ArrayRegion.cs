/*
 * Views a rectangle of a two-dimensional array without copying it. The indexer shifts every access
 * by the rectangle's origin, so reads and writes land in the shared array. A bare array converts
 * implicitly into a region covering all of it. Equality requires matching rectangles and the very
 * same array object.
 */
using System;

namespace SOLNOZO
{
    public class ArrayRegion<T> //2차원 배열용이며, 참조형식
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ArrayRegion(T[,] array) 
        {
            this.Data = array;
            this.Region = new PixelRect(0, 0, PixelArray.Width<T>(array), PixelArray.Height<T>(array));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ArrayRegion(T[,] array, PixelRect region) 
        {
            this.Data = array;
            this.Region = region;
        }

        public T[,] Data {get; private set;}
        public PixelRect Region {get; private set;}

        /// <summary>
        /// Row adds Region.Y and column adds Region.X, so with X 2 and Y 3, this[1, 4] reads
        /// Data[4, 6]. Region's size is never checked, so only the array's own bounds stop
        /// out-of-range indices.
        /// </summary>
        public T this[int row, int column] //배열을 참조할 때 배열첨자 시작점[0, 0] 대신 [row.Y, row.X]에서 시작, 배열의 상은 변경되지 않음
        {
            get
            {
                return Data[Region.Y + row, Region.X + column];
            }
            set
            {
                Data[Region.Y + row, Region.X + column] = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator ArrayRegion<T>(T[,] array)
        {
            return new ArrayRegion<T>(array);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            ArrayRegion<T> operand = obj as ArrayRegion<T>; //operand 피연산자
            if (operand == null) 
            {
                return false;
            } 
            else 
            {
                PixelRect thisRegion = Region;
                if (false == thisRegion.Equals((object)operand.Region))
                {
                    return false;
                }
                // Arrays compare by reference, so two distinct arrays with equal contents are
                // unequal.
                if (false == Data.Equals(operand.Data))
                {
                    return false;
                }
                return true;
            }
        }
        //Hashcode를 구하지 않으면 hash를 이용하는 사전(dictionary)등에서 제대로 작동하지 못함
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // A null Data contributes 0, and the XOR with the Region hash keeps equal regions on
            // equal hashes.
            return (Data == null ? 0 : Data.GetHashCode()) ^ Region.GetHashCode();
        }
    }
}
