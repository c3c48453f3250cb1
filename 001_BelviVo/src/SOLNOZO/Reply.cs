/*
 * Describes a reply as a code plus a message text with format arguments. ToString joins the code
 * and the formatted text. When a ResourceManager is set, Text is used as a resource key. The With
 * methods change this same instance and return it, so calls can be chained.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace SOLNOZO
{
    public class Reply
    {
        public Reply()
        {
            g3U.X6TCvz();
            this.Arguments = new List<object>();
        }

        public string Code { get; set; }

        public string Text { get; set; }

        public bool IsError { get; set; }

        public List<object> Arguments { get; set; }

        public CultureInfo Culture { get; set; }

        public ResourceManager ResourceManager { get; set; }

        public Reply WithArguments(params object[] data)
        {
            // Replaces any earlier arguments rather than appending to them.
            this.Arguments.Clear();
            this.Arguments.AddRange(data);
            return this;
        }

        public Reply WithCulture(CultureInfo culture)
        {
            this.Culture = culture;
            return this;
        }

        public override string ToString()
        {
            // The first render stores the current culture on the instance. Later renders keep that
            // culture even if the thread's culture changes.
            if (this.Culture == null)
            {
                this.Culture = CultureInfo.CurrentCulture;
            }
            if (this.ResourceManager != null)
            {
                // If the key has no resource, GetString returns null and string.Format throws. For
                // example, Code "200", a resource "{0} files" and Arguments [3] give "200", the
                // separator, then "3 files".
                return string.Concat(this.Code, p31.wPlS(206), string.Format(this.ResourceManager.GetString(this.Text, this.Culture), this.Arguments.ToArray()));
            }
            if (this.Text == null)
            {
                // Without a resource manager, a null Text renders as the code alone.
                return this.Code;
            }
            return string.Concat(this.Code, p31.wPlS(206), string.Format(this.Text, this.Arguments.ToArray()));
        }
    }
}
