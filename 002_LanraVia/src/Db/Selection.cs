using System.Collections.Generic;

namespace LanraVia.Db
{
    /// <summary>
    /// The marks the user has chosen (in the explorer, on the map) or that a job works on.
    /// </summary>
    public class Selection : List<IMarkEx>
    {
        public Selection()
        {
        }

        public Selection(IEnumerable<IMarkEx> marks) : base(marks)
        {
        }

        public Selection(IMarkEx mark)
        {
            if (mark != null) Add(mark);
        }
    }
}
