namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// The outcome of a cloud sign-in (cloud providers' CheckLoginSuccess, which no provider offers
    /// yet).
    /// </summary>
    public enum LoginStatus
    {
    }
}
