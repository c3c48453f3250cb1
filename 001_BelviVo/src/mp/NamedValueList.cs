/*
 * Plain data holder that pairs a Name with a list of string Values, plus a Title and a
 * Description. It has no behaviour beyond its property accessors and keeps no rule linking these
 * fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace mp
{
    public class NamedValueList
    {
        private string name;
        /// <summary>
        /// Nothing in this class creates this list, so Values is null on a new instance until a
        /// caller assigns one, and code that adds to it must set it first.
        /// </summary>
        private List<string> values;
        private string title;
        private string description;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NamedValueList()
        {
            A6T.UDGQfz();
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so changes made through it are seen by every
        /// holder of this instance.
        /// </summary>
        public List<string> Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.values;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.values = value;
            }
        }

        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.title;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.title = value;
            }
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.description = value;
            }
        }
    }
}
