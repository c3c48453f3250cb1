/*
 * Holds seven response values as plain get/set properties, each backed by its own private field,
 * with no validation or other logic. One value is a list of ResourceSet objects, one is an int
 * status code, and the other five are strings. Every accessor and the constructor carry
 * NoInlining, so the JIT keeps each one as a real call instead of folding it into the caller.
 */
using System.Collections.Generic;

namespace BingJsonData
{
    public class RootObject
    {
        private string _authenticationResultCode;

        private string _brandLogoUri;

        private string _copyright;

        /// <summary>
        /// Null until assigned, since this class never creates the list, so readers must check for
        /// null before iterating resourceSets.
        /// </summary>
        private List<ResourceSet> _resourceSets;

        /// <summary>
        /// Stays 0 when never set, so an unset status looks the same as an explicit 0.
        /// </summary>
        private int _statusCode;

        private string _statusDescription;

        private string _traceId;

        /// <summary>
        /// Public names are lowercase and match their backing fields without the underscore; each
        /// setter stores the given value unchanged, null included.
        /// </summary>
        public string authenticationResultCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _authenticationResultCode;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _authenticationResultCode = value;
            }
        }

        public string brandLogoUri
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _brandLogoUri;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _brandLogoUri = value;
            }
        }

        public string copyright
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _copyright;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _copyright = value;
            }
        }

        /// <summary>
        /// The getter hands out the stored list itself, so changes made through it are seen by
        /// every holder of this object; the setter replaces the whole list and accepts null.
        /// </summary>
        public List<ResourceSet> resourceSets
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _resourceSets;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _resourceSets = value;
            }
        }

        public int statusCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _statusCode;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _statusCode = value;
            }
        }

        public string statusDescription
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _statusDescription;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _statusDescription = value;
            }
        }

        public string traceId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _traceId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _traceId = value;
            }
        }

        /// <summary>
        /// Leaves every field at its default: null for the five strings and the list, and 0 for
        /// statusCode, so a new instance has no resource sets to read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RootObject()
        {
        }
    }

}
