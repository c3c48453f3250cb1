namespace LanraVia.DragDrop
{
    /// <summary>
    /// What a drop does. The map windows cast the numbers (1 copy, 2 move, 3 link; 4 shows as a
    /// copy, 5 as a link), and the versions of the program name the same value differently.
    /// </summary>
    public enum DropAction
    {
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 3,
        Cancel = 4,
        Shortcut = 5,
        CopyLoad = 6,
        Download = 7,
        Ignore = 8,

        // the same values under the names of other versions
        Kopie = Copy,
        eMove = Move,
        eNotAllowed = None,
        Import = Cancel,
        CopyLink = Cancel,
        Attach = Shortcut,
        MoveLink = Shortcut
    }
}
