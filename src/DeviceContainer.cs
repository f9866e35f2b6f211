/*
 * Keeps the list of known devices, each a name and address pair. The list round-trips through XML
 * in devices.xml under Application.persistentDataPath. Load returns an empty container when the
 * file does not exist yet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine.UI;

[XmlRoot("DeviceCollection")]
public class DeviceContainer
{
	[XmlArray("Devices"),XmlArrayItem("DeviceInfo")]
	public List<DeviceInfo> devices = new List<DeviceInfo>();

	public void AddDevice(string name, string address)
	{
		DeviceInfo deviceInfo = new DeviceInfo();
		deviceInfo.name = name;
		deviceInfo.address = address;
		devices.Add(deviceInfo);
	}

	/// <summary>
	/// This is a linear scan that compares addresses exactly and ignores names; an empty list
	/// always returns false.
	/// </summary>
	public bool DeviceExists(string address)
	{
		foreach(DeviceInfo deviceInfo in devices)
		{
			if(deviceInfo.address.Equals(address))
			{
				return true;
			}
		}
		return false;
	}

	public void Save()
	{
		string path = Path.Combine(Application.persistentDataPath, "devices.xml");
		Debug.Log(path);
		var serializer = new XmlSerializer(typeof(DeviceContainer));
		// FileMode.Create overwrites any previous devices.xml, so the file always holds only the
		// current list.
		var stream = new FileStream(path, FileMode.Create);
		serializer.Serialize(stream, this);
		stream.Close();
	}

	public static DeviceContainer Load()
	{
		string path = Path.Combine(Application.persistentDataPath, "devices.xml");
		if(!File.Exists(path)){
			return new DeviceContainer();
		}
		var serializer = new XmlSerializer(typeof(DeviceContainer));
		using(var stream = new FileStream(path, FileMode.Open))
		{
			// DTD processing is prohibited and no resolver is set, so the reader never fetches
			// external entities while parsing.
			var settings = new XmlReaderSettings();
			settings.ProhibitDtd = true;
			settings.XmlResolver = null;
			var reader = XmlReader.Create(stream, settings);
			return serializer.Deserialize(reader) as DeviceContainer;
		}
	}
}

public class DeviceInfo
{
	public string name;
	public string address;
}
