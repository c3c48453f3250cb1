namespace LanraVia.Export
{
    /// <summary>
    /// Parameter
    /// </summary>
    internal class Parameter
    {
    }
}
