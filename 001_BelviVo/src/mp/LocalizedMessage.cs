/*
 * Holds the parts of a message that ToString joins into "prefix.body" text. The body is either a
 * resource key looked up through ResourceManager for the chosen culture or a literal format
 * string. In both cases it is filled from the Arguments list with string.Format. WithArguments and
 * WithCulture return the same instance, so settings can be chained before the final ToString call.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace mp
{
    public class LocalizedMessage
    {
        private string prefix;
        private string text;
        private bool flag;
        /// <summary>
        /// The constructor creates this list empty, so WithArguments works on a new instance; if it
        /// is set to null, later WithArguments calls and the formatting branches of ToString throw.
        /// </summary>
        private List<object> arguments;
        private CultureInfo culture;
        private ResourceManager resourceManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizedMessage()
        {
            A6T.UDGQfz();
            this.Arguments = new List<object>();
        }

        public string Prefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.prefix;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.prefix = value;
            }
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.text = value;
            }
        }

        public bool Flag
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.flag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.flag = value;
            }
        }

        public List<object> Arguments
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.arguments;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.arguments = value;
            }
        }

        public CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.culture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.culture = value;
            }
        }

        public ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.resourceManager;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                this.resourceManager = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizedMessage WithArguments(params object[] data)
        {
            // Replaces the list rather than appending: WithArguments("a") followed by
            // WithArguments("b") leaves only "b", and a call with no values empties the list.
            this.Arguments.Clear();
            this.Arguments.AddRange(data);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizedMessage WithCulture(CultureInfo culture)
        {
            // Null is allowed here; ToString then falls back to the current culture.
            this.Culture = culture;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The fallback is written back to Culture, so after the first ToString call, later
            // changes to the thread's current culture no longer affect this instance.
            if (this.Culture == null)
                this.Culture = CultureInfo.CurrentCulture;
            // Text serves as a resource key. If the resource manager has no entry for it,
            // GetString returns null and string.Format throws ArgumentNullException. Example:
            // Prefix "Save", resource "Failed" = "Could not write {0}" and Arguments ["a.txt"]
            // give "Save.Could not write a.txt".
            if (this.ResourceManager != null)
                return this.Prefix + "." + string.Format(this.ResourceManager.GetString(this.Text, this.Culture), this.Arguments.ToArray());
            // Without a resource manager, Text is itself the format string, so any braces in it
            // must be valid placeholders or escaped; if Text is also null, only Prefix is
            // returned, without the dot.
            if (this.Text != null)
                return this.Prefix + "." + string.Format(this.Text, this.Arguments.ToArray());
            else
                return this.Prefix;
        }
    }
}
