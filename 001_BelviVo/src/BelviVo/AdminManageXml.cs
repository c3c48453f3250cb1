/*
 * Builds XML file-list catalogs from two sources and writes each catalog to disk. BuildFileIndex
 * scans a folder for files whose names are dash-separated parts, reads markers from the last part,
 * and splits the entries into two lists. ImportArticleData reads three XML exports (articles,
 * category rows and picture rows), joins them by article number and article key, and builds one
 * list. Both paths end in SerializeFileList, which serializes a FileList, rewrites one text in the
 * XML and saves the file under a subfolder. Resource texts come by numeric id from
 * StringResources.aJl2, either directly or through LookupString; the nested classes are the
 * XmlSerializer shapes of the three inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imaging;
using static LanraVia.Packages.QvFiles;
using Path = System.IO.Path;

namespace BelviVo
{
  /// <summary>
  /// Holds no fields, so each call builds its lists locally and the two entry points can run in any
  /// order.
  /// </summary>
  public class AdminManageXml
  {
    public static void BuildFileIndex(object folder)
    {
      // The argument is replaced before use, so the folder that is scanned and written to is
      // always this resource path.
      folder = StringResources.aJl2(18858);
      FileList primaryList = new FileList { Files = new List<File>() };
      SetListName(primaryList, StringResources.aJl2(18882));
      SetListInfo(primaryList, StringResources.aJl2(18900));
      FileList secondaryList = new FileList { Files = new List<File>() };
      SetListName(secondaryList, LookupString(19326));
      SetListInfo(secondaryList, LookupString(19356));
      // Entries are added in the order Directory.GetFiles returns them; this code does no sorting.
      string[] strArray1 = (string[])GetFiles(folder, LookupString(19792));
      int index = 0;
      while (index < strArray1.Length)
      {
        string path = strArray1[index];
        // A name without '-' yields one part; that part is taken as the marker part and removed,
        // so the joined entry name becomes empty.
        List<string> list = ((IEnumerable<string>)SplitString(Path.GetFileNameWithoutExtension(path), new char[] { '-' })).ToList<string>();
        string str = list.Last<string>();
        // ContainsText is an ordinal, case-sensitive substring test. Several markers can match at
        // once, but the A/B/C markers are read only for non-primary entries.
        bool isPrimary = ContainsText(str, LookupString(19806));
        bool markerA = ContainsText(str, LookupString(19812));
        bool markerB = ContainsText(str, LookupString(19818));
        bool markerC = ContainsText(str, LookupString(19824));
        // List.Remove drops the first part equal to the last one, so parts x, y, x leave y, x to
        // be joined, not x, y.
        list.Remove(str);
        string katName = string.Join((string)LookupString(1176), list);
        // Integer division truncates: 1,572,864 bytes / 1,048,576 gives 1, and any file under 1
        // MiB gets 0.
        long sizeMB = GetFileLength(new System.IO.FileInfo(path)) / 1048576L;
        string imageKind;
        // The image kind is picked by a case-insensitive match on the entry name, trying two
        // resource texts in turn; the first match wins and the third text is the default.
        if (ContainsIgnoreCase(katName, LookupString(19830)))
          imageKind = (string)LookupString(19898);
        else if (ContainsIgnoreCase(katName, LookupString(19846)))
          imageKind = (string)LookupString(19880);
        else
          imageKind = StringResources.aJl2(19864);
        string info;
        if (isPrimary)
        {
          info = (string)LookupString(19914);
        }
        else
        {
          // Each set marker adds one resource text to tags through HelperX.AddToString, with
          // resource 8468 passed alongside. With no markers set, tags stays empty and only the
          // prefix and suffix texts remain.
          string tags = "";
          if (markerA)
            LanraVia.HelperX.AddToString(ref tags, StringResources.aJl2(8468), StringResources.aJl2(20016));
          if (markerB)
            LanraVia.HelperX.AddToString(ref tags, (string)LookupString(8468), (string)LookupString(20038));
          if (markerC)
            LanraVia.HelperX.AddToString(ref tags, (string)LookupString(8468), (string)LookupString(20060));
          info = (string)ConcatThree(LookupString(20082), tags, LookupString(20120));
        }
        File file1 = new File();
        SetFileName(file1, katName);
        SetFileInfo(file1, info);
        // The URL is a resource prefix plus the file name with its extension. The thumbnail uses
        // the same prefix id, since LookupString returns aJl2's value, followed by the entry name
        // and resource 438.
        SetFileUrl(file1, ConcatTwo(StringResources.aJl2(20186), GetFileNameOnly(path)));
        SetThumbnail(file1, ConcatThree(LookupString(20186), katName, LookupString(438)));
        // Every entry gets the same fixed timestamp; the file's own times are not read.
        SetFileDate(file1, new DateTime(2019, 8, 18, 12, 0, 0));
        // Categories always begin with a shared text and the image kind. Then one text marks the
        // entry as primary or secondary, and a secondary entry gets one more text for each marker
        // it carries.
        file1.Categories = new List<string> { (string)LookupString(20232), imageKind };
        file1.SizeMB = (float)sizeMB;
        if (isPrimary)
        {
          file1.Categories.Add((string)LookupString(20242));
          primaryList.Files.Add(file1);
        }
        else
        {
          file1.Categories.Add((string)LookupString(20252));
          if (markerA)
            file1.Categories.Add((string)LookupString(20270));
          if (markerB)
            file1.Categories.Add((string)LookupString(20280));
          if (markerC)
            file1.Categories.Add((string)LookupString(20298));
          secondaryList.Files.Add(file1);
        }
        index++;
      }
      // WriteFileList only forwards to SerializeFileList, so both lists take the same path and
      // differ only in the target file name.
      WriteFileList(folder, LookupString(20316), primaryList);
      SerializeFileList(folder, LookupString(20342), secondaryList);
    }

    /// <summary>
    /// Serializes through HelperX.SerialiseXmlString, replaces every occurrence of one resource
    /// text with another in the XML, and writes to folder/subfolder/fileName. File.WriteAllText
    /// overwrites an existing file.
    /// </summary>
    private static void SerializeFileList(object folder, object fileName, object fileList)
    {
      Exception error;
      string xml = (string)ReplaceText(LanraVia.HelperX.SerialiseXmlString<FileList>((FileList)fileList, out error), StringResources.aJl2(20380), LookupString(20402));
      WriteAllText(CombinePathThree(folder, LookupString(20426), fileName), xml);
    }

    /// <summary>
    /// Reads the three XML files from a resource folder, keeps articles that pass two filters, and
    /// attaches categories and a picture to each kept article.
    /// </summary>
    public static void ImportArticleData()
    {
      string folder = (string)LookupString(20436);
      Exception error;
      artikcle_categories categories = LanraVia.HelperX.DeserialiseXmlString<artikcle_categories>((string)ReadAllText(CombinePath(folder, LookupString(20504))), out error);
      articles articleData = LanraVia.HelperX.DeserialiseXmlString<articles>((string)ReadAllText(Path.Combine(folder, StringResources.aJl2(20552))), out error);
      artikelpics pictures = LanraVia.HelperX.DeserialiseXmlString<artikelpics>((string)ReadAllText(CombinePath(folder, LookupString(20580))), out error);
      FileList fileList = new FileList();
      fileList.Files = new List<File>();
      SetListName(fileList, LookupString(20614));
      SetListInfo(fileList, LookupString(20642));
      SetOriginalUrl(fileList, LookupString(20866));
      // Articles are ordered by cname with the default string comparer before filtering, so the
      // output follows name order.
      foreach (articlesArticle article in ((IEnumerable<articlesArticle>)GetArticles(articleData)).OrderBy(a => a.cname))
      {
        string articleno = (string)GetCartNumber(article);
        // The article number first has to pass ModuleLicenseChecker.HasImportedModule; after that
        // it must start with one of two resource prefixes.
        if (!IsValidArticleNumber(articleno))
          continue;
        if (!StartsWithText(articleno, StringResources.aJl2(20910)) && !articleno.StartsWith(StringResources.aJl2(20916)))
          continue;
        // Collects every category row whose ArtNr equals the article number (ordinal ==), in input
        // order. The result may be empty, and the whole row array is scanned once per article.
        List<string> categoryNames = ((IEnumerable<artikcle_categoriesArticle_cat>)GetArticleCategories(categories))
          .Where(c => c.ArtNr == articleno)
          .Select(c => c.KatName)
          .ToList();
        // Only the first picture row whose kartikel equals the article's kArtikel is used; with no
        // match the thumbnail stays null.
        artikelpicsArtikelpic picture = ((IEnumerable<artikelpicsArtikelpic>)GetArticlePictures(pictures)).FirstOrDefault(p => p.kartikel == article.kArtikel);
        string thumbnail = picture != null ? (string)ConcatTwo(LookupString(20922), picture.cpfad) : null;
        DateTime lastUpdate;
        // The TryParse result is ignored; on failure lastUpdate keeps DateTime.MinValue. Parsing
        // uses the current culture.
        DateTime.TryParse((string)GetLastUpdate(article), out lastUpdate);
        File file = new File();
        // ModuleID carries the article number, which is also the suffix of the URL built below.
        file.ModuleID = articleno;
        SetFileName(file, GetArticleName(article));
        // Info is the article number, a resource separator, and the short description passed to
        // Ellipse with a limit of 200 and both flags true.
        file.Info = string.Concat(articleno, StringResources.aJl2(17054), (string)EllipseText(article.cKurzBeschreibung, 200, true, true));
        SetFileUrl(file, string.Concat((string)LookupString(17168), articleno));
        SetThumbnail(file, thumbnail);
        SetFileDate(file, lastUpdate);
        file.Categories = categoryNames;
        fileList.Files.Add(file);
      }
      // Goes through the same serialization path as BuildFileIndex, under this method's own
      // resource folder.
      WriteFileList(folder, LookupString(21050), fileList);
    }

    public AdminManageXml()
    {
    }

    /// <summary>
    /// This setter and the other wrappers cast their object arguments, so a value of the wrong type
    /// throws InvalidCastException.
    /// </summary>
    internal static void SetListName(object A_0, object A_1)
    {
      ((FileList)A_0).Name = (string)A_1;
    }

    internal static void SetListInfo(object A_0, object A_1)
    {
      ((FileList)A_0).Info = (string)A_1;
    }

    /// <summary>
    /// Returns exactly what aJl2 returns, typed as object, which is why callers cast the result to
    /// string.
    /// </summary>
    internal static object LookupString(int id)
    {
      return StringResources.aJl2(id);
    }

    internal static object GetFiles(object A_0, object A_1)
    {
      return System.IO.Directory.GetFiles((string)A_0, (string)A_1);
    }

    internal static object SplitString(object A_0, object A_1)
    {
      return ((string)A_0).Split((char[])A_1);
    }

    /// <summary>
    /// Calls string.Contains, which throws on a null argument.
    /// </summary>
    internal static bool ContainsText(object A_0, object A_1)
    {
      return ((string)A_0).Contains((string)A_1);
    }

    internal static long GetFileLength(object A_0)
    {
      return ((System.IO.FileInfo)A_0).Length;
    }

    /// <summary>
    /// Delegates the case-insensitive test to LanraVia.Extensions.ContainsCaseInvariant.
    /// </summary>
    internal static bool ContainsIgnoreCase(object A_0, object A_1)
    {
      return LanraVia.Extensions.ContainsCaseInvariant((string)A_0, (string)A_1);
    }

    internal static object ConcatThree(object A_0, object A_1, object A_2)
    {
      return string.Concat((string)A_0, (string)A_1, (string)A_2);
    }

    internal static void SetFileName(object A_0, object A_1)
    {
      ((File)A_0).Name = (string)A_1;
    }

    internal static void SetFileInfo(object A_0, object A_1)
    {
      ((File)A_0).Info = (string)A_1;
    }

    internal static object GetFileNameOnly(object A_0)
    {
      return Path.GetFileName((string)A_0);
    }

    internal static object ConcatTwo(object A_0, object A_1)
    {
      return string.Concat((string)A_0, (string)A_1);
    }

    internal static void SetFileUrl(object A_0, object A_1)
    {
      ((File)A_0).Url = (string)A_1;
    }

    internal static void SetThumbnail(object A_0, object A_1)
    {
      ((File)A_0).Thumbnail = (string)A_1;
    }

    internal static void SetFileDate(object A_0, DateTime value)
    {
      ((File)A_0).Date = value;
    }

    /// <summary>
    /// Forwards all three arguments unchanged.
    /// </summary>
    internal static void WriteFileList(object A_0, object A_1, object A_2)
    {
      SerializeFileList(A_0, A_1, A_2);
    }

    internal static object ReplaceText(object A_0, object A_1, object A_2)
    {
      return ((string)A_0).Replace((string)A_1, (string)A_2);
    }

    internal static object CombinePathThree(object A_0, object A_1, object A_2)
    {
      return Path.Combine((string)A_0, (string)A_1, (string)A_2);
    }

    internal static void WriteAllText(object A_0, object A_1)
    {
      System.IO.File.WriteAllText((string)A_0, (string)A_1);
    }

    internal static object CombinePath(object A_0, object A_1)
    {
      return Path.Combine((string)A_0, (string)A_1);
    }

    internal static object ReadAllText(object A_0)
    {
      return System.IO.File.ReadAllText((string)A_0);
    }

    internal static void SetOriginalUrl(object A_0, object A_1)
    {
      ((FileList)A_0).OriginalUrl = (string)A_1;
    }

    internal static object GetArticles(object A_0)
    {
      return ((articles)A_0).article;
    }

    internal static object GetCartNumber(object A_0)
    {
      return ((articlesArticle)A_0).cartnr;
    }

    internal static bool IsValidArticleNumber(object A_0)
    {
      // Only a true result keeps the article in the imported list.
      return ModuleLicenseChecker.HasImportedModule(A_0);
    }

    internal static bool StartsWithText(object A_0, object A_1)
    {
      return ((string)A_0).StartsWith((string)A_1);
    }

    internal static object GetArticleCategories(object A_0)
    {
      return ((artikcle_categories)A_0).article_cat;
    }

    internal static object GetArticlePictures(object A_0)
    {
      return ((artikelpics)A_0).artikelpic;
    }

    internal static object GetLastUpdate(object A_0)
    {
      return ((articlesArticle)A_0).dLetzteAktualisierung;
    }

    internal static object GetArticleName(object A_0)
    {
      return ((articlesArticle)A_0).cname;
    }

    internal static object EllipseText(object A_0, int length, bool atWordBoundaries, bool useEllipsis)
    {
      return LanraVia.Extensions.Ellipse((string)A_0, length, atWordBoundaries, useEllipsis);
    }

    /// <summary>
    /// Root of the category export: each article_cat element becomes one array entry, and the root
    /// carries no namespace.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public class artikcle_categories
    {
      private artikcle_categoriesArticle_cat[] article_catField;

      [System.Xml.Serialization.XmlElement("article_cat")]
      public artikcle_categoriesArticle_cat[] article_cat
      {
        get
        {
          return this.article_catField;
        }
        set
        {
          this.article_catField = value;
        }
      }
    }

    /// <summary>
    /// One category row; XmlSerializer maps each public property to a child element of the same
    /// name. ImportArticleData joins on ArtNr and reads KatName.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    public class artikcle_categoriesArticle_cat
    {
      private string artNrField;

      private string artNameField;

      private string katNameField;

      public string ArtNr
      {
        get
        {
          return this.artNrField;
        }
        set
        {
          this.artNrField = value;
        }
      }

      public string ArtName
      {
        get
        {
          return this.artNameField;
        }
        set
        {
          this.artNameField = value;
        }
      }

      public string KatName
      {
        get
        {
          return this.katNameField;
        }
        set
        {
          this.katNameField = value;
        }
      }
    }

    /// <summary>
    /// Root of the article export, with one array entry per article element.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    public class articles
    {
      private articlesArticle[] articleField;

      [System.Xml.Serialization.XmlElement("article")]
      public articlesArticle[] article
      {
        get
        {
          return this.articleField;
        }
        set
        {
          this.articleField = value;
        }
      }
    }

    /// <summary>
    /// One article. kArtikel is a ushort, so a value above 65535 makes deserialization fail.
    /// dLetzteAktualisierung stays a string and is parsed only during import.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class articlesArticle
    {
      private ushort kArtikelField;

      private string cartnrField;

      private string cnameField;

      private string dLetzteAktualisierungField;

      private string cKurzBeschreibungField;

      private string cBeschreibungField;

      public ushort kArtikel
      {
        get
        {
          return this.kArtikelField;
        }
        set
        {
          this.kArtikelField = value;
        }
      }

      public string cartnr
      {
        get
        {
          return this.cartnrField;
        }
        set
        {
          this.cartnrField = value;
        }
      }

      public string cname
      {
        get
        {
          return this.cnameField;
        }
        set
        {
          this.cnameField = value;
        }
      }

      public string dLetzteAktualisierung
      {
        get
        {
          return this.dLetzteAktualisierungField;
        }
        set
        {
          this.dLetzteAktualisierungField = value;
        }
      }

      public string cKurzBeschreibung
      {
        get
        {
          return this.cKurzBeschreibungField;
        }
        set
        {
          this.cKurzBeschreibungField = value;
        }
      }

      public string cBeschreibung
      {
        get
        {
          return this.cBeschreibungField;
        }
        set
        {
          this.cBeschreibungField = value;
        }
      }
    }

    /// <summary>
    /// Root of the picture export, with one array entry per artikelpic element.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    [System.ComponentModel.DesignerCategory("code")]
    public class artikelpics
    {
      private artikelpicsArtikelpic[] artikelpicField;

      [System.Xml.Serialization.XmlElement("artikelpic")]
      public artikelpicsArtikelpic[] artikelpic
      {
        get
        {
          return this.artikelpicField;
        }
        set
        {
          this.artikelpicField = value;
        }
      }
    }

    /// <summary>
    /// One picture row: kartikel is matched against articlesArticle.kArtikel, and cpfad is appended
    /// to a resource prefix to form the thumbnail.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    public class artikelpicsArtikelpic
    {
      private ushort kartikelField;

      private string cpfadField;

      private byte nnrField;

      public ushort kartikel
      {
        get
        {
          return this.kartikelField;
        }
        set
        {
          this.kartikelField = value;
        }
      }

      public string cpfad
      {
        get
        {
          return this.cpfadField;
        }
        set
        {
          this.cpfadField = value;
        }
      }

      public byte nnr
      {
        get
        {
          return this.nnrField;
        }
        set
        {
          this.nnrField = value;
        }
      }
    }
  }
}
