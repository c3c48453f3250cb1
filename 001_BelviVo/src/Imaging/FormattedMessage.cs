/*
 * A reply made of a leading message part and optional text. ToString joins the two with the
 * StringTable separator and formats the text with the stored arguments and culture. When a
 * ResourceManager is set, Text is used as a resource name instead of a format string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace Imaging
{
  public class FormattedMessage
  {
    private string message;
    private string text;
    private bool locked;
    private List<object> arguments;
    private CultureInfo culture;
    private ResourceManager resourceManager;

    public FormattedMessage() => this.SetArguments(new List<object>());

    public string GetMessage() => this.message;

    public void SetMessage(string value) => this.message = value;

    public string Text
    {
      get => this.text;
      set => this.text = value;
    }

    public bool IsLocked() => this.locked;

    public void SetLocked(bool value) => this.locked = value;

    public List<object> GetArguments() => this.arguments;

    public void SetArguments(List<object> value) => this.arguments = value;

    public CultureInfo Culture
    {
      get => this.culture;
      set => this.culture = value;
    }

    public ResourceManager GetResourceManager() => this.resourceManager;

    public void SetResourceManager(ResourceManager value) => this.resourceManager = value;

    /// <summary>
    /// Replaces any earlier arguments rather than adding to them, and returns this for chaining.
    /// </summary>
    public FormattedMessage WithArguments(params object[] data)
    {
      this.GetArguments().Clear();
      this.GetArguments().AddRange((IEnumerable<object>) data);
      return this;
    }

    public FormattedMessage WithCulture(CultureInfo culture)
    {
      this.Culture = culture;
      return this;
    }

    /// <summary>
    /// A null Culture is set to the current culture on the first call and keeps that value
    /// afterwards. For example, message "200" with Text "Hi {0}" and argument "x" gives "200", the
    /// separator, then "Hi x". With no Text and no ResourceManager, only the message is returned.
    /// </summary>
    public override string ToString()
    {
      if (this.Culture == null)
        this.Culture = CultureInfo.CurrentCulture;
      if (this.GetResourceManager() != null)
        return this.GetMessage() + StringTable.Lookup(588) + string.Format(this.Culture, this.GetResourceManager().GetString(this.Text, this.Culture), this.GetArguments().ToArray());
      return this.Text != null ? this.GetMessage() + StringTable.Lookup(588) + string.Format(this.Culture, this.Text, this.GetArguments().ToArray()) : this.GetMessage();
    }
  }
}
