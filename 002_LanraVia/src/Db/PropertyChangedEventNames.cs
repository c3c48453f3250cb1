namespace LanraVia.Db
{
    /// <summary>
    /// Changes a drawing entity reports; MMID.Do turns one into the name of the property.
    /// </summary>
    public enum PropertyChangedEventNames
    {
        NameChanged,
        InfoChanged,
        VisibleChanged,
        SelectedChanged,
        SummaryChanged,
        TotalMetersChanged
    }
}
