/*
 * Builds a reply line from a code plus an optional message. The message is either a format string
 * kept in Text or a resource key looked up in a ResourceManager for a culture, and positional
 * arguments fill its placeholders when ToString renders it. WithArguments and WithCulture return
 * the same instance, so calls can be chained before TextProtocolHandler.Send renders the reply.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace CALRIRO
{
    public class Response
    {
        private string code;

        private string text;

        private bool flag;

        private List<object> arguments;

        private CultureInfo culture;

        private ResourceManager resources;

        public Response()
        {
            // Starts with an empty list so WithArguments can clear and append without a null
            // check.
            this.SetArguments(new List<object>());
        }

        public string GetCode()
        {
            return this.code;
        }

        public void SetCode(string a)
        {
            this.code = a;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public bool GetFlag()
        {
            return this.flag;
        }

        public void SetFlag(bool a)
        {
            this.flag = a;
        }

        public List<object> GetArguments()
        {
            return this.arguments;
        }

        public void SetArguments(List<object> a)
        {
            this.arguments = a;
        }

        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
            set
            {
                this.culture = value;
            }
        }

        public ResourceManager GetResources()
        {
            return this.resources;
        }

        public void SetResources(ResourceManager a)
        {
            this.resources = a;
        }

        public Response WithArguments(params object[] data)
        {
            // Replaces rather than appends: earlier arguments are discarded, and calling with no
            // data leaves the list empty.
            this.GetArguments().Clear();
            this.GetArguments().AddRange(data);
            return this;
        }

        public Response WithCulture(CultureInfo value)
        {
            this.Culture = value;
            return this;
        }

        public override string ToString()
        {
            // A missing culture is set permanently to the thread's current culture on the first
            // render.
            if (this.Culture == null)
            {
                this.Culture = CultureInfo.CurrentCulture;
            }
            // With resources set, Text is a resource key, and the code is joined by the
            // swa.Ko63(5046) string to the formatted resource text.
            if (this.GetResources() != null)
            {
                return this.GetCode() + (string)swa.Ko63(5046) + string.Format(this.GetResources().GetString(this.Text, this.Culture), this.GetArguments().ToArray());
            }
            // With no text and no resources, the bare code is returned.
            if (this.Text == null)
            {
                return this.GetCode();
            }
            // Otherwise Text itself is the format string; a placeholder index beyond the argument
            // count makes string.Format throw FormatException.
            return this.GetCode() + (string)swa.Ko63(5046) + string.Format(this.Text, this.GetArguments().ToArray());
        }
    }
}
