namespace LanraVia
{
    /// <summary>
    /// Symbols for the own position during navigation; the setting keeps the name.
    /// </summary>
    public enum eNaviMyLocationSymbols
    {
        Circle,
        FaceMan,
        Head_BlueCyan,
        Head_Light,
        Head_Dark,
        Helmet
    }
}
