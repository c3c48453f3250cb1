/*
 * Holds login credentials and converts them to and from a tab-joined form, and to and from a
 * Base64 wrapping of that form.
 */
using System;

namespace LanraVia.User
{
    public class Authentification
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public long Code { get; set; }
        public bool IsOk => HelperX.IsProperEmail(Username) && !string.IsNullOrEmpty(Password);

        /// <summary>
        /// The getter returns an empty string unless IsOk holds. The setter accepts only text that
        /// splits into exactly two tab-separated parts, so a value with no tab or extra tabs leaves
        /// the current credentials unchanged.
        /// </summary>
        public string UserPasswordTabbed {
            get
            {
                if (IsOk == false) 
                    return string.Empty;
                return Username + "\t" + Password;
            }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    string[] split = value.Split('\t');
                    if (split.Length == 2)
                    {
                        Username = split[0];
                        Password = split[1];
                    }
                }
            }
        }

        public string UserPassword64
        {
            get
            {
                return UserPasswordTabbed.Base64Encode();
            }
            set
            {                
                UserPasswordTabbed = value.Base64Decode();
            }
        }

        public bool IsAdmin
        {
            get
            {
                // Uses an exact, case-sensitive comparison against four fixed addresses.
                return Username == "admin.one@company.example" || Username == "admin.two@company.example" || Username == "admin.three@company.example" || Username == "admin.four@company.example";
            }
        }
        public Authentification()
        {
            // Starting with empty strings rather than null means a fresh instance never hands null
            // to the email check or to the tabbed getter.
            Username = string.Empty;
            Password = string.Empty;
        }
    }
}
