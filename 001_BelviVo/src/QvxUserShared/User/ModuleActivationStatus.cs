namespace QvxUserShared.User
{
    /// <summary>
    /// Where a module licence stands with its activations, as the account server and the program
    /// report it.
    /// </summary>
    public enum ModuleActivationStatus
    {
        Unknown,
        Ok,
        Useless,
        NotAvailable,
        Available,
        NotActivated,
        Waiting,
        Error,
        ErrorOtherClient,
        ErrorDb,
        ErrorUnknownSerialNo,
        ErrorArticleNoMismatch,
        OutOfOrders,
        Activated,
        ActivatedDemo,
        ActivatedAtLocalMachine,
        ActivationSuccessful,
        ACTIVATED
    }
}
