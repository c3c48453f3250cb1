namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// Shows the popup (context menu) of a dashboard panel that was clicked.
    /// </summary>
    public delegate void DashPopupDelegate(object parameter);
}
