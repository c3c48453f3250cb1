/*
 * Holds what ParseCommand extracts from one line: the upper-cased verb, the argument list, the
 * untouched original line, and the payload rebuilt from the arguments.
 */
using System.Collections.Generic;

namespace Imaging
{
  public class ParsedCommand
  {
    private string verb;
    private List<string> arguments;
    private string line;
    private string payload;

    public string GetVerb() => this.verb;

    public void SetVerb(string value) => this.verb = value;

    public List<string> GetArguments() => this.arguments;

    public void SetArguments(List<string> value) => this.arguments = value;

    public string GetLine() => this.line;

    public void SetLine(string value) => this.line = value;

    public string GetPayload() => this.payload;

    public void SetPayload(string value) => this.payload = value;
  }
}
