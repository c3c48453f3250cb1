// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// Kinds of images a style symbol can hold.
    /// </summary>
    public enum KnownImageType
    {
        Base64stringPng
    }
}
