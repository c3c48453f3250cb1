/*
 * Describes a plugin by name, version and description, and answers ability queries by string or
 * ADI.
 */
namespace SOLNOZO;

public interface IPluginInfo
{
	string Name { get; }
	string QvArticleNo { get; }

	Dg Description { get; set; }

	string Version { get; }

	bool Supports(string ability);

	bool Supports(ADI ability);

	uDj AbilitiesFixed { get; }
}
