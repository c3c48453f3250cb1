/*
 * Holds one map symbol as an Id, a trimmed display name, a resource name and two alternate names,
 * all of them writable through plain properties. Match_00 decides whether a style's symbol string
 * refers to a given Symbol, trying exact comparisons first and a file-path test last.
 */
using System.Runtime.CompilerServices;

#region

using static LanraVia.Extensions;

#endregion

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    public class Symbol
    {
        private short _id;
        private string _name, _resource, _altName1, _altName2;

        public short Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { _id = value; }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { _name = value; }
        }

        public string Resource
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _resource; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { _resource = value; }
        }

        public string AltName1
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _altName1; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { _altName1 = value; }
        }

        public string AltName2
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _altName2; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { _altName2 = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Symbol(short id, string name, string resource = "", string alternativenme1 = "", string alternativenme2 = "")
        {
            Id = id;
            // Only the name is trimmed, and only here: values later assigned through Name, and the
            // resource and alternate names, keep their whitespace. A null name throws
            // NullReferenceException from Trim.
            Name = name.Trim();

            Resource = resource;
            AltName1 = alternativenme1;
            AltName2 = alternativenme2;
        }


        /// <summary>
        ///     Returns true if we have a correct resource name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Match_00(Symbol symbol, string markstyle_symbol)
        {
            // A symbol with no resource never matches, even when its name or an alternate name
            // equals the input.
            if (string.IsNullOrEmpty(symbol?.Resource) || string.IsNullOrEmpty(markstyle_symbol))
            {
                return false;
            }

            // The checks run as resource, AltName1, AltName2, then Name, and the first hit returns
            // true.
            if (symbol.Resource.EqualCaseInvariant(markstyle_symbol))
            {
                return true;
            }

            if (symbol.AltName1.EqualCaseInvariant(markstyle_symbol))
            {
                return true;
            }

            if (symbol.AltName2.EqualCaseInvariant(markstyle_symbol))
            {
                return true;
            }

            if (symbol.Name.EqualCaseInvariant(markstyle_symbol))
            {
                return true;
            }

            // match if full path
            if (markstyle_symbol.Contains(symbol.Resource))
            {
                // string.Contains is ordinal and case-sensitive, so it only filters; the file name
                // without folder and extension must then equal the resource. For resource
                // symbol_pin_12_red, sym\symbol_pin_12_red.png matches, while
                // symbol_pin_12_red_big.png passes Contains but its file name
                // symbol_pin_12_red_big fails.
                string filename = System.IO.Path.GetFileNameWithoutExtension(markstyle_symbol);
                bool isMatch = symbol.Resource.EqualCaseInvariant(filename);
                return isMatch;
            }

            // Input that holds the resource only in another letter case and equals none of the
            // four strings ends here.
            return false;
        }
    }
}
