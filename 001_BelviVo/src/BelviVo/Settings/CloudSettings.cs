/*
 * Stores one key string per cloud provider in a dictionary that may stay null until the first
 * SetKey. Lookups and removals treat a null dictionary as empty, and construction first runs
 * Bootstrap.Initialize.
 */
using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Live.Cloud;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using Imaging;

namespace BelviVo.Settings
{
	public class CloudSettings
	{
		Dictionary<Providers, string> keys;
		public Dictionary<Providers, string> Keys
		{
			get => this.keys;
			set => this.keys = value;
		}

		public string GetKey(Providers provider)
		{
			if (Keys == null)
				return string.Empty;
			if (Keys.ContainsKey(provider))
				return Keys[provider];
			return string.Empty;
		}

		public void SetKey(Providers provider, string key)
		{
			if (Keys == null)
				Keys = new Dictionary<Providers, string>();
			// The indexer assignment overwrites any existing key for the provider instead of
			// throwing on a duplicate.
			Keys[provider] = key;
		}

		public void RemoveKey(Providers provider)
		{
			if (Keys != null && Keys.ContainsKey(provider))
				Keys.Remove(provider);
		}

		public CloudSettings()
		{
            InitializeDependencies();
        }

		internal static void InitializeDependencies() => Bootstrap.Initialize();
	}
}
