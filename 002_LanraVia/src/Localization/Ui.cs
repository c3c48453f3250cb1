namespace LanraVia.Localization
{
    /// <summary>
    /// Texts of the file helpers; a key that no resource holds returns its own name.
    /// </summary>
    public static class Ui
    {
        public static string FileExistsRenamed => AppResources.ResourceManager.GetString(nameof(FileExistsRenamed)) ?? nameof(FileExistsRenamed);
    }
}
