using System.Xml.Serialization;

/// <summary>
/// A user of the app; each has its own measurements file, chosen by id.
/// </summary>
public class BloodPressureUser {

	[XmlAttribute("ID")]
	public int id;

	[XmlAttribute("Name")]
	public string name;

	public BloodPressureUser() {
	}

	public BloodPressureUser(string name) {
		this.name = name;
	}
}
