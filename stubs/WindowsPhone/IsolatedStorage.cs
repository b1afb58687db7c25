// Stand-in for the Windows Phone SDK: the app's settings in isolated storage. Save() writes the string and bool values
// to the file __ApplicationSettings in the app's isolated storage folder; the next start reads them again.
// WINDOWSPHONE_ISOLATED_STORAGE points that folder elsewhere.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
	public class IsolatedStorageSettings
	{
		private static IsolatedStorageSettings _applicationSettings;
		private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();
		private readonly string _file;

		private IsolatedStorageSettings(string pFile)
		{
			_file = pFile;
			if (File.Exists(pFile))
			{
				foreach (KeyValuePair<string, JsonElement> setting in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(pFile)))
				{
					_settings[setting.Key] = setting.Value.ValueKind == JsonValueKind.String ? setting.Value.GetString() : (object)setting.Value.GetBoolean();
				}
			}
		}

		public static IsolatedStorageSettings ApplicationSettings
		{
			get
			{
				if (_applicationSettings == null)
				{
					string folder = Environment.GetEnvironmentVariable("WINDOWSPHONE_ISOLATED_STORAGE")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WindowsPhone", Assembly.GetEntryAssembly().GetName().Name);
					_applicationSettings = new IsolatedStorageSettings(Path.Combine(folder, "__ApplicationSettings"));
				}
				return _applicationSettings;
			}
		}

		public ICollection Keys
		{
			get { return _settings.Keys; }
		}

		public object this[string pKey]
		{
			get { return _settings[pKey]; }
			set { _settings[pKey] = value; }
		}

		public void Add(string pKey, object pValue)
		{
			_settings.Add(pKey, pValue);
		}

		public bool Contains(string pKey)
		{
			return _settings.ContainsKey(pKey);
		}

		public bool Remove(string pKey)
		{
			return _settings.Remove(pKey);
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_file));
			File.WriteAllText(_file, JsonSerializer.Serialize(_settings));
		}
	}
}
