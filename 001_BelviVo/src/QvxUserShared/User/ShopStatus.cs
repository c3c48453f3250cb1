namespace QvxUserShared.User
{
    /// <summary>
    /// The order state of a bought article in the shop.
    /// </summary>
    public enum ShopStatus
    {
        unknown,
        Ordered,
        Payed,
        Imported,
        Storno,
        Locked
    }
}
