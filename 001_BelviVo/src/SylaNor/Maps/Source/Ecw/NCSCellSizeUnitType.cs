namespace SylaNor.Maps.Source.Ecw
{
    /// <summary>
    /// The unit of an ECW file's cell size (ECW decoder library).
    /// </summary>
    public enum NCSCellSizeUnitType
    {
        ECW_CELL_UNITS_INVALID = 0,
        ECW_CELL_UNITS_METERS = 1,
        ECW_CELL_UNITS_DEGREES = 2,
        ECW_CELL_UNITS_FEET = 3,
    }
}
