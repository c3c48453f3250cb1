/*
 * Holds one parsed text command: its upper-cased name, the space-separated arguments, the raw
 * input line and the arguments rejoined as one string. TextProtocolHandler.ParseCommand fills all
 * four through the setters.
 */
using System.Collections.Generic;

namespace CALRIRO
{
    public class Command
    {
        private string name;

        private List<string> arguments;

        /// <summary>
        /// The unsplit input line as received, including the command name.
        /// </summary>
        private string line;

        /// <summary>
        /// Arguments rejoined with the swa.Ko63(5046) string; empty entries from repeated spaces
        /// are kept.
        /// </summary>
        private string argumentText;

        public string GetName()
        {
            return this.name;
        }

        public void SetName(string a)
        {
            this.name = a;
        }

        public List<string> GetArguments()
        {
            return this.arguments;
        }

        public void SetArguments(List<string> a)
        {
            this.arguments = a;
        }

        public string GetLine()
        {
            return this.line;
        }

        public void SetLine(string a)
        {
            this.line = a;
        }

        public string GetArgumentText()
        {
            return this.argumentText;
        }

        public void SetArgumentText(string a)
        {
            this.argumentText = a;
        }
    }
}
