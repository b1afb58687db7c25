/*
 * Keeps named sets of dialing parameters, namely a service access number, prefixes, suffix,
 * country and area codes and two format flags, and persists them in the application's isolated
 * storage settings. GetInstance caches one object per name in a static dictionary, and on first
 * request loads stored values only if that name's service access number key exists. Every storage
 * key embeds the instance name, so different names keep separate entries. Setters only change
 * fields; nothing reaches storage until SaveSettings writes every key and calls Save.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Collections.Generic;

namespace FenvoTor
{
	public class DialSettings
	{
		#region Private static fields

		/// <summary>
		/// One cached object per name, so repeated GetInstance calls with the same name return the
		/// same object and share its unsaved edits.
		/// </summary>
		private static Dictionary<String, DialSettings>_instances = new Dictionary<String, DialSettings>();

		#endregion

		#region DefaultInstance

		/// <summary>
		/// Shorthand for GetInstance with an empty name; each call returns the same cached object.
		/// </summary>
		public static DialSettings DefaultInstance
		{
			get
			{
				return GetInstance(""); // Empty string as a key
			}
		}

		/// <summary>
		/// Builds and caches the object on first request only. A null name makes the dictionary
		/// lookup throw ArgumentNullException.
		/// </summary>
		public static DialSettings GetInstance(String pSettingsName)
		{
			if (!_instances.ContainsKey(pSettingsName))
			{
				DialSettings dialSettingsObject = new DialSettings(pSettingsName);
				// Presence of the service access number key alone decides whether stored values
				// are read; otherwise the fields keep their empty and false defaults.
				if (dialSettingsObject.SettingsHaveBeenAlreadySaved)
				{
					dialSettingsObject.LoadSettings();
				}
				_instances.Add(pSettingsName, dialSettingsObject);
			}
			return _instances[pSettingsName];
		}

		#endregion

		#region Isolated storage keys

		/// <summary>
		/// Keys are rebuilt on each access from the instance name; for name "Work" this gives
		/// "&lt;DialSettings:Work&gt;&lt;key:ServiceAccessNumber&gt;".
		/// </summary>
		private String SERVICE_ACCESS_NUMBER
			{ get { return "<DialSettings:" + _instanceName + "><key:ServiceAccessNumber>"; } }
		private String PREFIX
			{ get { return "<DialSettings:" + _instanceName + "><key:Prefix>"; } }
		private String SUFFIX
			{ get { return "<DialSettings:" + _instanceName + "><key:Suffix>"; } }
		private String COUNTRY_CODE
			{ get { return "<DialSettings:" + _instanceName + "><key:CountryCode>"; } }
		private String INTERNATIONAL_PREFIX
			{ get { return "<DialSettings:" + _instanceName + "><key:InternationalPrefix>"; } }
		private String LONG_DISTANCE_PREFIX
			{ get { return "<DialSettings:" + _instanceName + "><key:LongDistancePrefix>"; } }
		private String AREA_CODE
			{ get { return "<DialSettings:" + _instanceName + "><key:AreaCode>"; } }
		private String CONVERT_TO_LOCAL_FORMAT
			{ get { return "<DialSettings:" + _instanceName + "><key:ConvertToLocalFormat>"; } }  
		private String CONVERT_TO_NATIONAL_FORMAT
			{ get {	return "<DialSettings:" + _instanceName + "><key:ConvertToNationalFormat>"; } }

        #endregion

        #region Isolated storage

        /// <summary>
        /// The application-wide settings dictionary shared by every instance; writes stay in memory
        /// until Save is called.
        /// </summary>
        IsolatedStorageSettings iSettings = IsolatedStorageSettings.ApplicationSettings;

		#endregion

		#region Private fields

		private String _instanceName = String.Empty;

		private String _serviceAccessNumber = String.Empty;
		private String _prefix = String.Empty;
		private String _suffix = String.Empty;
		private String _countryCode = String.Empty;
		private String _internationalPrefix = String.Empty;
		private String _longDistancePrefix = String.Empty;
		private String _areaCode = String.Empty;
		private Boolean _convertToLocalFormat = false;
		private Boolean _convertToNationalFormat = false;

		#endregion

		#region Constructor

		private DialSettings(String pInstanceName)
		{
			_instanceName = pInstanceName;
		}
			
		#endregion

		#region Public properties

		public String InstanceName
		{
			get { return _instanceName; }
		}

		public String ServiceAccessNumber
		{
			get
			{
				return _serviceAccessNumber;
			}
			set
			{
				_serviceAccessNumber = value;
			}
		}

		public String Prefix
		{
			get
			{
				return _prefix;
			}
			set
			{
				_prefix = value;
			}
		}

		public String Suffix
		{
			get
			{
				return _suffix;
			}
			set
			{
				_suffix = value;
			}
		}

		public String CountryCode
		{
			get
			{
				return _countryCode;
			}
			set
			{
				_countryCode = value;
			}
		}

		public String InternationalPrefix
		{
			get
			{
				return _internationalPrefix;
			}
			set
			{
				_internationalPrefix = value;
			}
		}

		public String LongDistancePrefix
		{
			get
			{
				return _longDistancePrefix;
			}
			set
			{
				_longDistancePrefix = value;
			}
		}

		public String AreaCode
		{
			get
			{
				return _areaCode;
			}
			set
			{
				_areaCode = value;
			}
		}

		public Boolean ConvertToLocalFormat
		{
			get
			{
				return _convertToLocalFormat;
			}
			set
			{
				_convertToLocalFormat = value;
			}
		}
        
		public Boolean ConvertToNationalFormat
		{
			get {
				return _convertToNationalFormat;
			}
			set
			{
				_convertToNationalFormat = value;
			}
		}

		#endregion

		#region Isolated storage save settings

		/// <summary>
		/// SaveSettings always writes this key, so any instance saved at least once reports true
		/// until ClearSettings removes it.
		/// </summary>
		public Boolean SettingsHaveBeenAlreadySaved
		{
			get
			{
				return iSettings.Contains(SERVICE_ACCESS_NUMBER);
			}
		}

		/// <summary>
		/// A missing key yields an empty string; a stored value that is not a string makes the cast
		/// throw InvalidCastException.
		/// </summary>
		private String LoadSetting(String pKey)
		{
			return iSettings.Contains(pKey) ? (String)iSettings[pKey] : String.Empty;
		}

		/// <summary>
		/// Overwrites every field from storage, so edits made since the last save are discarded.
		/// </summary>
		public void LoadSettings()
		{
			_serviceAccessNumber = LoadSetting(SERVICE_ACCESS_NUMBER);
			_prefix = LoadSetting(PREFIX);
			_suffix = LoadSetting(SUFFIX);
			_countryCode = LoadSetting(COUNTRY_CODE);
			_internationalPrefix = LoadSetting(INTERNATIONAL_PREFIX);
			_longDistancePrefix = LoadSetting(LONG_DISTANCE_PREFIX);
			_areaCode = LoadSetting(AREA_CODE);

			// A missing flag key resets the flag to false rather than keeping the current value.
			if (iSettings.Contains(CONVERT_TO_LOCAL_FORMAT))
			{
				_convertToLocalFormat = (Boolean)iSettings[CONVERT_TO_LOCAL_FORMAT];
			}
			else
			{
				_convertToLocalFormat = false;
			}

			if (iSettings.Contains(CONVERT_TO_NATIONAL_FORMAT))
			{
				_convertToNationalFormat = (Boolean)iSettings[CONVERT_TO_NATIONAL_FORMAT];
			}
			else
			{
				_convertToNationalFormat = false;
			}
		}

		/// <summary>
		/// The Contains check is needed because Add throws on a key that already exists.
		/// </summary>
		private void SaveSetting(String pKey, String pValue)
		{
			if (iSettings.Contains(pKey))
			{
				iSettings[pKey] = pValue;
			}
			else
			{
				iSettings.Add(pKey, pValue);
			}
		}
        
		/// <summary>
		/// Each value is written to the in-memory dictionary first, and the final Save persists
		/// them all together.
		/// </summary>
		public void SaveSettings()
		{
			SaveSetting(SERVICE_ACCESS_NUMBER, _serviceAccessNumber);
			SaveSetting(PREFIX, _prefix);
			SaveSetting(SUFFIX, _suffix);
			SaveSetting(COUNTRY_CODE, _countryCode);
			SaveSetting(INTERNATIONAL_PREFIX, _internationalPrefix);
			SaveSetting(LONG_DISTANCE_PREFIX, _longDistancePrefix);
			SaveSetting(AREA_CODE, _areaCode);

			if (iSettings.Contains(CONVERT_TO_LOCAL_FORMAT))
			{
				iSettings[CONVERT_TO_LOCAL_FORMAT] = _convertToLocalFormat;
			}
			else
			{
				iSettings.Add(CONVERT_TO_LOCAL_FORMAT, _convertToLocalFormat);
			}

			if (iSettings.Contains(CONVERT_TO_NATIONAL_FORMAT))
			{
				iSettings[CONVERT_TO_NATIONAL_FORMAT] = _convertToNationalFormat;
			}
			else
			{
				iSettings.Add(CONVERT_TO_NATIONAL_FORMAT, _convertToNationalFormat);
			}

			iSettings.Save();
		}

		private void ClearSetting(String pKey)
		{
			if (iSettings.Contains(pKey))
			{
				iSettings.Remove(pKey);
			}
		}

		/// <summary>
		/// After the keys are removed and saved, LoadSettings finds none of them and resets every
		/// field to an empty string or false. The object stays in the cache.
		/// </summary>
		public void ClearSettings()
		{
			ClearSetting(SERVICE_ACCESS_NUMBER);
			ClearSetting(PREFIX);
			ClearSetting(SUFFIX);
			ClearSetting(COUNTRY_CODE);
			ClearSetting(INTERNATIONAL_PREFIX);
			ClearSetting(LONG_DISTANCE_PREFIX);
			ClearSetting(AREA_CODE);
			ClearSetting(CONVERT_TO_LOCAL_FORMAT);
			ClearSetting(CONVERT_TO_NATIONAL_FORMAT);
			iSettings.Save();
			LoadSettings();
		}

		# endregion
	}
}
