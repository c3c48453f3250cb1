namespace SylaNor.Maps.Source.Covid19
{
    /// <summary>
    /// Which numbers the COVID-19 layer shows.
    /// </summary>
    public enum eMode
    {
        Cases,
        Recovered,
        Deaths,
    }
}
