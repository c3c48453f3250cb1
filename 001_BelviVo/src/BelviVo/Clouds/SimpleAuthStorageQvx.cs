/*
 * Reads and writes string values in the user settings key map, keyed by the operation, the name
 * and one more identifier joined with "$$". A key that is missing reads back as an empty string,
 * not as an exception.
 */
using BelviVo.Settings;
using SimpleAuth;

namespace BelviVo.Clouds
{
    class SimpleAuthStorageQvx : IAuthStorage
    {
        public string GetSecured(string name, string operation, string service, string provider)
        {
            var key = (operation + "$$" + name + "$$" + service);

            if (QvxApp.SettingsUser.Keys.ContainsKey(key))
            {
                return QvxApp.SettingsUser.Keys[key];
            }
            else
            {
                return string.Empty;
            }
        }

        public void SetSecured(string name, string value, string operation, string provider, string service)
        {
            var key = (operation + "$$" + name + "$$" + provider);

            QvxApp.SettingsUser.Keys[key] = value;
        }
    }
}
