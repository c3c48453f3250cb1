namespace LanraVia.Navi
{
    /// <summary>
    /// Whether the simulator moves along the route or by a course and speed entered by hand.
    /// </summary>
    public enum SimulatorMode
    {
        FollowRoute,
        CourseSpeed
    }
}
