/*
 * Holds a snapshot of pointer and keyboard state: cursor position, a previous position stored by
 * PutPrev, wheel clicks, button flags and a 255-entry key table. Dx, Dy and Delta measure the gap
 * between the current and previous positions, so they cover only the motion since the last PutPrev
 * call. Clone copies the fields shallowly, so a clone shares the keys array with its source until
 * Reset gives one of them a new array.
 */
using System;

namespace LanraVia.Maps
{
    public class CurrentMouseKeysStatus
    {
        public int          counter;
	    public int          x;                     // Current location of cursor when the event happened
        public int          y;                     // Current location of cursor when the event happened
        public int          deltax;                // Delta of mouse movement
        public int          deltay;                // Delta of mouse movement
        public int          x_prev;
        public int          y_prev;

        public double       wheelclicks;

        public eMouseStatus state;                // Current state of the button
        public eMouseStatus dragdirection;        // Current state of the drag direction
        public bool         button1;
        public bool         button2;

        public bool[]       keys;
        public bool         keypressed;

        public override string ToString()
        {
            return string.Format ("{0} x={1} y={2} Delta={3}", state, x, y, Delta);
        }
        
        public CurrentMouseKeysStatus()
        {
            Reset();
        }

        /// <summary>
        /// Leaves counter, deltax and deltay unchanged, and gives keys a new array rather than
        /// clearing the old one.
        /// </summary>
        public void Reset()
        {
	            x = 0;
	            y = 0;
	            x_prev = 0;
	            y_prev = 0;
	            wheelclicks= 0.0;
	            state = eMouseStatus.None;
	            dragdirection = eMouseStatus.None;
	            button1 = false;
	            button2 = false;
	            keys = new bool[255];
	            keypressed = false;
        }
        
        /// <summary>
        /// The character code is the index, so any character above 254 throws.
        /// </summary>
        public bool Key (Char key)
        {
            return Key (Convert.ToInt32 (key));
        }

        /// <summary>
        /// Valid keys are 0 to 254; any other value throws IndexOutOfRangeException.
        /// </summary>
        public bool Key (int key)
        {
            return keys[key];
        }

        /// <summary>
        /// Entries 0, 1 and 2 hold the modifier flags, so Key(0) through Key(2) return the same
        /// values as these properties.
        /// </summary>
        public bool KeyAlt     {
            get { return keys[0]; }
        }
        public bool KeyControl {
            get { return keys[1]; }
        }
        public bool KeyShift   {
            get { return keys[2]; }
        }
        
        public int Dx {
            get { return x - x_prev; }
        }
        
        public int Dy {
            get { return y - y_prev; }
        }
        
        public int AbsDx {
            get { return Math.Abs (Dx); }
        }
        
        public int AbsDy {
            get { return Math.Abs (Dy); }
        }
        
        /// <summary>
        /// Sums the absolute axis moves: going from (10,4) to (7,8) gives 3 + 4 = 7.
        /// </summary>
        public int Delta {
            get { return Math.Abs (Dx) + Math.Abs (Dy); }
        }
        
        /// <summary>
        /// Call this after handling a move, so the next Dx and Dy measure from this point.
        /// </summary>
        public void PutPrev() {
            x_prev = x;
            y_prev = y;
        }
        
        public CurrentMouseKeysStatus Clone() {
            return (CurrentMouseKeysStatus) this.MemberwiseClone();
        }
    }
}
