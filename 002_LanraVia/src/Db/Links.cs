using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace LanraVia.Db
{
  /// <summary>
  /// The list is stored on a mark as XML text; an empty list is written as null.
  /// </summary>
  public class Links : List<Link>
  {

    // creates new, adds to old
    public static void AddOrCreate(IMark mark, string name, string address)
    {
      // A mark with no list gets a new one holding just this link.
      if (mark.Links == null)
        mark.Links = Create(name, address);
      else
        mark.Links.Add(Link.Create(name, address));
    }

    public static Links Create(string name, string address)
    {
      return Create(new List<Link> { Link.Create(name, address) });
    }

    public static Links Create(Link singlelink)
    {
      return Create(new List<Link> { singlelink });
    }

    /// <summary>
    /// return list of links
    /// </summary>
    public static Links Create(IEnumerable<Link> linklist)
    {
      var links = new Links();
      links.AddRange(linklist);
      return links;
    }

    /// <summary>
    /// return list of links or create from string
    /// </summary>
    public static Links Create(string linksxml)
    {
      // Null or empty text gives null, not an empty list.
      if (string.IsNullOrEmpty(linksxml))
        return null;
      else
        return HelperX.DeserialiseXmlString<Links>(linksxml, out _);
    }

    /// <summary>
    /// checks, if at least one entry is an image file
    /// </summary>
    public static bool HasJpg(Links links)
    {
      // Unlike Link.IsJpg, only ".jpg" is checked here, not ".jpeg".
      return links?.Any(l => l.Address.EndsWithCaseInvariant(".jpg")) == true;
    }

    /// <summary>
    /// Compares by count and addresses only; names and order are ignored. With duplicate addresses,
    /// lists of equal length can still count as the same even when the sets of addresses differ.
    /// </summary>
    public static bool IsSame(Links links, Links otherlinks)
    {
      if (links == null && otherlinks == null)
        return true;
      if ((links == null && otherlinks != null) || (links != null && otherlinks == null))
        return false; 
      if (links.Count != otherlinks.Count)
        return false;
      foreach (var link in links)
      {
        var someother = otherlinks.FirstOrDefault(o => o.Address == link.Address);
        if (someother == null)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Creates the links as xmlstring
    /// </summary>
    /// <returns></returns>
    public string ToXml()
    {
      // Returns null for an empty list so nothing is stored, matching Create, which turns null or
      // empty text back into null.
      if (Count == 0) return null;
      return HelperX.SerialiseXmlString(this, out _);
    }

  }
}
