namespace LanraVia.Sketch
{
    /// <summary>What a SketchElement draws: a line through its Points, its Labels, or its Image.</summary>
    public enum eSketchType
    {
        Line,
        Label,
        Image,
    }
}
