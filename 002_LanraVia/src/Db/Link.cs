/*
 * Pairs a display name with an address and classifies the address on demand; Create fills in a
 * missing name.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace LanraVia.Db
{
  public class Link
  {
    public string Name { get; set; }
    public string Address { get; set; }
    /// <summary>
    /// The type is computed on every read and is not serialized. This getter never returns Image or
    /// File.
    /// </summary>
    [XmlIgnore]
    public LinkType Linktype
    {
      get
      {
        if (HelperX.IsWebFile(Address))
          return LinkType.Url;
        if (Address.StartsWithCaseInvariant("mailto:"))
          return LinkType.Mail;
        return LinkType.Unknown;
      }
    }

    public enum LinkType { Unknown, Image, Url, Mail, File }

    /// <summary>
    /// The name falls back to the address's file name, so "C:/x/photo.jpg" gives "photo.jpg". An
    /// address ending in a separator has no file name, so a shortened form of the address from
    /// Ellipse is used instead.
    /// </summary>
    public static Link Create(string name, string address)
    {
      if (string.IsNullOrEmpty(name))
        name = Path.GetFileName(address);
      if (string.IsNullOrEmpty(name))
        name = address.Ellipse(20, false, true);

      return new Link { Name = name, Address = address };
    }

    /// <summary>
    /// Matches both extensions regardless of case.
    /// </summary>
    public bool IsJpg { get { return Address.EndsWithCaseInvariant(".jpg")|| Address.EndsWithCaseInvariant(".jpeg"); } }

    /// <summary>
    /// true if the address does not start with "http"
    /// </summary>
    public bool IsLocal { get { return !Address.StartsWith("http"); } }

  }

}
