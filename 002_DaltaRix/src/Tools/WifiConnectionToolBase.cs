/*
 * Defines the contract for tools that read or write a device's Wi-Fi settings and the result they
 * return. That result is an XML-serializable list of string key/value pairs, looked up by keys
 * such as the Data_ constants.
 */
using System;
using System.Xml.Serialization;

namespace DaltaRix.Tools
{
	public abstract class WifiConnectionToolBase
	{
		public const string Data_Wifi_Connected = "wifi-connected";
		public const string Data_Wifi_Connecting = "wifi-connecting";
		public const string Data_Wifi_Signal = "wifi-signal";
		public const string Data_Wifi_SSID = "wifi-ssid";
		public const string Data_Wifi_WRN500 = "wifi-wrn500";
		public const string Data_Wifi_Available = "wifi-available";

		public const string Data_Serial = "serial";
		public const string Data_Name = "name";

		protected XmlSerializer _serializer = new XmlSerializer(typeof(ReturnValue));

		protected WifiConnectionToolBase()
		{
			
		}

		public abstract ReturnValue GetWifi(string ip, string hostname);
		public abstract ReturnValue SetWifi(string ip, string hostname, string ssid, string user, string pass);
	}

	public class ReturnValue
	{
		[Serializable]
		[XmlType(TypeName = "Data")]
		public struct KeyValuePair<K, V>
		{
			public KeyValuePair(K k, V v)
			{
				this.Key = k;
				this.Value = v;
			}

			public K Key { get; set; }
			public V Value { get; set; }
		};

		public string ip { get; set; }
		public System.Collections.Generic.List<KeyValuePair<string, string>> values { get; set; }

		public ReturnValue()
		{

		}

		/// <summary>
		/// A linear search that returns the first matching value, or null when the key is absent;
		/// values must not be null.
		/// </summary>
		public string Get(string key)
		{
			foreach (var kvp in this.values)
			{
				if (kvp.Key == key)
				{
					return kvp.Value;
				}
			}

			return null;
		}
	}
}
