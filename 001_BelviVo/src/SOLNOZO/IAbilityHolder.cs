/*
 * Contract for objects keeping one ADI ability value, settable from plugin info.
 */
namespace SOLNOZO;

public interface IAbilityHolder
{
	ADI Allowed { get; set; }
	ADI AllowedInitially { set; }

	void SetAllowed(IPluginInfo plugin);
}
