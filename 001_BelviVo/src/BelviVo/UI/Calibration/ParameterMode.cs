namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// What a projection picker offers: nothing to switch (a fixed projection), the projections,
    /// the datums (ellipsoids), or everything.
    /// </summary>
    public enum ParameterMode
    {
        None,
        Projections,
        Datums,
        All
    }
}
