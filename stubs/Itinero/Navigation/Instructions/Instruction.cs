// Stand-in for Itinero.Navigation.Instructions.Instruction (Itinero routing library): one
// instruction of a route, its type ("start", "turn", "stop"), the shape index it applies at, and
// its text.
namespace Itinero.Navigation.Instructions
{
    public class Instruction
    {
        public string Type { get; set; }
        public int Shape { get; set; }
        public string Text { get; set; }

        public override string ToString() => Type + "@" + Shape + ": " + Text;
    }
}
