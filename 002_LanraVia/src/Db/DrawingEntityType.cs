namespace LanraVia.Db
{
    /// <summary>The kind of shape a DrawingEntity is.</summary>
    public enum DrawingEntityType
    {
        None,
        Waypoint,
        Point,
        Polyline,
        Polygon,
        Rectangle,
        Circle,
        Ellipse,
        Corridor,
        Text,
        Symbol,
        Line,
        Surface,
        DRAWINGPOIICON,
        Linked,
        MarkY,
        Marker,
        MeasureLine,
        NewLabel,
        Node,
        Pinned,
        Rubberband,
        Target,
        WebLink,
        pointer,
        eCircle = Circle,
        eEllipse = Ellipse,
        eLine = Line,
        ePolygon = Polygon,
        ePolyline = Polyline,
        eRectangle = Rectangle,
    }
}
