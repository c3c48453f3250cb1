namespace LanraVia.Db
{
    /// <summary>
    /// Which control or source made a selection; the command manager decides by it what the
    /// commands act on.
    /// </summary>
    public enum SelectionCreator
    {
        None,
        Internal,
        BaseSelectionCreator,
        SelectionCreatorAppDefined,
        Xplorer,
        Tree,
        List,
        Calc,
        Overview,
        Properties,
        Focus,
        ContextMenu,
        MapControl,
        map = MapControl,
        MapsWindowToolbar,
        WorldGlobe,
        Live,
        SearchResults,
        Project,
        Points,
        Track,
        TrackPoint,
        Roadbook,
        AreaLeftItems
    }
}
