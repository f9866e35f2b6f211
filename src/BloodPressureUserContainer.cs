/*
 * Keeps the users and the active user id and stores them as users.xml in the persistent data
 * folder through XmlSerializer. When no file exists, Load creates one user named "Standard", makes
 * it active, saves the container and reports through its out flag that no users existed.
 */
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using System.IO;
using UnityEngine;

[XmlRoot("BloodPressureUserContainer")]
public class BloodPressureUserContainer {

	[XmlAttribute("ActiveUser")]
	public int activeUser;

	[XmlArray("BloodPressureUsers")]
	[XmlArrayItem("BloodPressureUser")]
	public List<BloodPressureUser> bloodPressureUsers = new List<BloodPressureUser>();

	public void Add(BloodPressureUser user) {
		// New ids are one above the current highest, so the first user gets 1.
		user.id = GetHighestID () + 1;
		bloodPressureUsers.Add (user);
	}

	public BloodPressureUser Get(int id) {
		foreach (BloodPressureUser user in bloodPressureUsers) {
			Debug.Log ("bpu: " + user.id + " id: " + id);
			if (user.id == id)
				return user;
		}
		return null;
	}

	public void DeleteUser(int id) {
		BloodPressureUser userToDelete = null;
		foreach (BloodPressureUser user in bloodPressureUsers) {
			if (user.id == id)
				userToDelete = user;
		}
		// activeUser is reset to 1 whenever a user is removed, whatever id was deleted; an unknown
		// id changes nothing.
		if (userToDelete != null) {
			activeUser = 1;
			bloodPressureUsers.Remove (userToDelete);
		}
	}

	public void Save() {
		var path = Path.Combine(Application.persistentDataPath, "users.xml");
		Debug.Log ("saving users to: "+path);

		System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8"); // hält Umlaute etc.

		var serializer = new XmlSerializer(typeof(BloodPressureUserContainer));
		// Passing false overwrites any existing file.
		using(var stream = new StreamWriter(path, false, enc)) {
			serializer.Serialize(stream, this);
		}
	}

	public static BloodPressureUserContainer Load (out bool isUsersExistent) {
		var path = Path.Combine(Application.persistentDataPath, "users.xml");
		Debug.Log ("trying to load users from: "+path);
		if (!File.Exists (path)) {
			isUsersExistent = false;
			BloodPressureUserContainer newContainer = new BloodPressureUserContainer ();
			BloodPressureUser newUser = new BloodPressureUser ("Standard");
			newContainer.Add (newUser);
			newContainer.SetActiveUser (newUser.id);
			newContainer.Save ();
			return newContainer;
		} else {
			isUsersExistent = true;
			Debug.Log ("really loading");
			var serializer = new XmlSerializer(typeof(BloodPressureUserContainer));
			XmlReaderSettings settings = new XmlReaderSettings ();
			// DTDs are refused and no resolver is set, so the reader loads no external entities.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			using (var stream = new FileStream(path, FileMode.Open))
			using (XmlReader reader = XmlReader.Create (stream, settings)) {
				return serializer.Deserialize (reader) as BloodPressureUserContainer;
			}
		}
	}

	public void SetActiveUser(int id) {
		activeUser = id;
		Debug.Log ("active user set");
	}

	private int GetHighestID() {
		int highestID = 0;
		foreach (BloodPressureUser user in bloodPressureUsers) {
			if (user.id > highestID)
				highestID = user.id;
		}
		return highestID;
	}
}
