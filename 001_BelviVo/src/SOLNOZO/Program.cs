/*
 * Carries one parsed input line: the raw text, the command name, and the arguments as a list and
 * as rejoined text.
 */
using System.Collections.Generic;

namespace SOLNOZO
{
    public class Command
    {
        public Command()
        {
            g3U.X6TCvz();
        }

        public string Name { get; set; }

        public List<string> Arguments { get; set; }

        public string RawLine { get; set; }

        public string ArgumentText { get; set; }
    }
}
