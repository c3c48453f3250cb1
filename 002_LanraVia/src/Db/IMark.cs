using System;

namespace LanraVia.Db
{
    /// <summary>
    /// A record of the database (waypoint, route, track, map, categorie...) with the columns all of
    /// them share.
    /// </summary>
    public interface IMark
    {
        int Id { get; set; }
        int IdCat { get; set; }
        bool Deleted { get; set; }
        string Name { get; set; }
        string Info { get; set; }
        bool Visible { get; set; }
        bool Selected { get; set; }
        string Summary { get; set; }
        string Source { get; set; }
        int Flags { get; set; }
        int Rating { get; set; }
        int Layer { get; set; }
        DateTime Datetime { get; set; }
        DateTime Created { get; set; }
        DateTime Modified { get; set; }
        DateTime DatetimeLocal { get; }
        IMark Clone { get; }
        Links Links { get; set; }
        string LinksXml { get; set; }
    }
}
