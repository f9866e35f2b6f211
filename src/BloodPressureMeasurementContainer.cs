/*
 * Keeps the readings in one list that XmlSerializer writes and reads as a
 * BloodPressureMeasurements element, with one BloodPressureMeasurement item per reading. Add
 * appends in the order given. Save writes UTF-8 text to path. Load reads the file back with DTDs
 * prohibited and no resolver, so no external entities are fetched.
 */
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

using System.IO;
using UnityEngine;

[XmlRoot("BloodPressureMeasurementContainer")]
public class BloodPressureMeasurementContainer {

	[XmlArray("BloodPressureMeasurements")]
	[XmlArrayItem("BloodPressureMeasurement")]
	public List<BloodPressureMeasurement> bloodPressureMeasurements = new List<BloodPressureMeasurement>();

	public void Add(BloodPressureMeasurement measurement) {
		bloodPressureMeasurements.Add (measurement);
	}

	public void Save(string path) {
		Debug.Log ("saving measurements to: "+path);

		System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8"); // hält Umlaute etc.

		var serializer = new XmlSerializer(typeof(BloodPressureMeasurementContainer));
		// false means any existing file at path is overwritten, not appended to.
		using(var stream = new StreamWriter(path, false, enc)) {
			serializer.Serialize(stream, this);
		}
	}

	public static BloodPressureMeasurementContainer Load(string path) {
		Debug.Log ("loading measurements from: "+path);
		var serializer = new XmlSerializer(typeof(BloodPressureMeasurementContainer));
		XmlReaderSettings settings = new XmlReaderSettings ();
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.XmlResolver = null;
		// A missing file makes FileMode.Open throw before any XML is read.
		using (var stream = new FileStream(path, FileMode.Open))
		using (XmlReader reader = XmlReader.Create (stream, settings)) {
			return serializer.Deserialize (reader) as BloodPressureMeasurementContainer;
		}
	}
}
