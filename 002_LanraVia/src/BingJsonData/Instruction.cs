namespace BingJsonData
{
    public class Instruction
    {
        public string maneuverType { get; set; }
        public string text { get; set; }
    }
}
