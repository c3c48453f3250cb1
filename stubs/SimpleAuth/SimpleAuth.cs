// Stand-in for SimpleAuth (not served): the OAuth API and account, the secure storage the program
// registers, and the type resolver. Sign-in never succeeds: Authenticate always fails.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SimpleAuth
{
    /// <summary>Where the library keeps tokens; the program hands in its own (through Resolver).</summary>
    public interface IAuthStorage
    {
        string GetSecured(string name, string operation, string service, string provider);

        void SetSecured(string name, string value, string operation, string provider, string service);
    }

    /// <summary>Maps an interface of the library to the program's class that implements it.</summary>
    public static class Resolver
    {
        static readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();

        public static void Register(Type service, Type implementation)
        {
            lock (Registered)
                Registered[service] = implementation;
        }
    }

    /// <summary>Constants of the library that the program reads.</summary>
    public static class Dictionary
    {
        /// <summary>The prefix of the addresses of web services (http and https).</summary>
        public const string PubKey = "http";
    }

    public class Account
    {
    }

    public class OAuthAccount : Account
    {
        public string Token { get; set; }

        public string RefreshToken { get; set; }
    }

    public abstract class OAuthApi
    {
        protected OAuthApi(string clientId, string clientSecret, string redirectUrl, string scope, HttpMessageHandler handler)
        {
        }

        /// <summary>Signs in; in this stand-in the sign-in window is never shown and this always fails.</summary>
        public Task<Account> Authenticate()
        {
            return Windows.LoginWindow.ShowAsync(this);
        }

        public void Logout()
        {
        }
    }
}

namespace SimpleAuth.Providers
{
    public class DropBoxApi : OAuthApi
    {
        public DropBoxApi(string clientId, string clientSecret, string redirectUrl, string scope, HttpMessageHandler handler)
            : base(clientId, clientSecret, redirectUrl, scope, handler)
        {
        }
    }
}

namespace SimpleAuth.Windows
{
    /// <summary>The Windows sign-in window of the library; the stand-in has none, so no one signs in.</summary>
    internal static class LoginWindow
    {
        internal static Task<Account> ShowAsync(OAuthApi api)
        {
            return Task.FromException<Account>(new NotSupportedException("Sign-in is not available: the SimpleAuth stand-in signs no one in."));
        }
    }
}

namespace SimpleAuth.Client
{
    /// <summary>The web client of the library, which the stand-in never needs: no call goes out.</summary>
    internal static class NoClient
    {
    }
}
