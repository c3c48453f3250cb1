// Stand-in for Itinero.Navigation.Language (Itinero routing library): the words of instruction
// texts. The default reference keeps the English words; the German one translates the words of
// directions, and leaves the rest (such as "on") in English.
using System.Collections.Generic;

namespace Itinero.Navigation.Language
{
    public interface ILanguageReference
    {
        string this[string value] { get; }
    }

    public class DefaultLanguageReference : ILanguageReference
    {
        public string this[string value] => value;
    }

    public class GermanLanguageReference : ILanguageReference
    {
        static readonly Dictionary<string, string> Words = new Dictionary<string, string>
        {
            ["Start"] = "Start", ["Go"] = "Fahre", ["Arrived at destination"] = "Ziel erreicht",
            ["straighton"] = "geradeaus", ["left"] = "links", ["right"] = "rechts",
            ["slightlyleft"] = "halb links", ["slightlyright"] = "halb rechts",
            ["sharpleft"] = "scharf links", ["sharpright"] = "scharf rechts",
        };

        public string this[string value] => Words.TryGetValue(value, out var word) ? word : value;
    }
}
