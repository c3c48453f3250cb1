using System;

namespace LanraVia.Db
{
  /// <summary>
  /// Sorted by the text of ToString, which is Name, " - " and Info, so two entries with equal name
  /// and info compare as equal.
  /// </summary>
  public class FileObject : IComparable
  {
    public long Size;
    public DateTime Modified;
    public string Path { get; set; } // the path+filename of folder or file, accessable to this app
    public string Name { get; set; } // the file or folder name
    public string FolderId { get; set; }

    public enum eQvmType
    {
      Unknown,
      DB,
      MAP,
      GPX
    }

    /// <summary>
    /// Always Unknown, whatever the path or name.
    /// </summary>
    public eQvmType Type { get { return eQvmType.Unknown; } }

    string _info;
    public string Info { get { return _info; } set { _info=value; } }

    public override string ToString() { 
      return Name+" - "+Info; }
    public int CompareTo(object obj) //important, tag must be object
    {
      // Throws when obj is null.
      return ToString().CompareTo(obj.ToString());
    }

  }
}
