/*
 * Allowed capability, readable and writable, plus a write-only initial value and an xpe-based
 * setter.
 */
namespace mp
{
    using LanraVia;
    public interface IMarkCapabilities
    {
        MarkFormatCapability Allowed { get; set; }
        MarkFormatCapability AllowedInitially { set; }

        void SetAllowed(xpe userLocationType);
    }
}
