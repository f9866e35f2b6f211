/*
 * Downloads a version list as XML and looks for an entry whose id equals CoreBase.applicationName
 * and whose version is higher than the running version or the best one found so far. It stores
 * that entry in newVersion and dispatches coreBase_newVersion. A temporary component added to
 * CoreBase's game object runs the download coroutine and is destroyed when the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class CoreUpdateManager : MonoBehaviour 
{
	private static bool versionsLoaded = false;

	private static CoreUpdateManager instance = null;

	public static CoreVersionEntry newVersion = null;

	public static void CheckForUpdates(bool checkByUser = false)
	{
		if(versionsLoaded && !checkByUser)
		{
			return;
		}
		
		// The location is read from a static field by name, with a fallback when that type or
		// field is missing; a random query value makes each request URL differ.
		string versionsLocation = ClassSupplier.GetStaticFieldOfClass("CoreBaseData", "versionsLocation", "http://intranet.example/data/versions.xml").ToString();

		//create component in CoreBase, to start the download coroutine
		instance = CoreBase.instance.gameObject.AddComponent<CoreUpdateManager>();
		instance.StartCoroutine(LoadVersionsXMLFromURL(versionsLocation + "?r=" + Random.Range(0,100000), checkByUser));
	}

	private static IEnumerator LoadVersionsXMLFromURL(string url, bool dispatchEventIfFails)
	{
		// Captured before the first yield because a user-started check can replace the static
		// instance while this download is running.
		CoreUpdateManager manager = instance;

		newVersion = null;
		
		// Start a download of the given URL
		WWW xmlText = new WWW(url);			
		
		// Wait for download to complete
		yield return xmlText;

		if(xmlText.error == null)
		{
			CoreVersionEntryContainer  versionEntryContainer = XMLSupplier.DeserializeObject<CoreVersionEntryContainer>(xmlText.text, true);
			
			if(versionEntryContainer.entriesArray.entries != null)
			{
				Debug.Log(versionEntryContainer.entriesArray.entries.Length);
				
				foreach (CoreVersionEntry versionEntry in versionEntryContainer.entriesArray.entries) 
				{
					// Once newVersion is set, CheckNewVersion compares against it, so the highest
					// version among the matching entries wins.
					if(versionEntry.id == CoreBase.applicationName && versionEntry.version != CoreBase.applicationVersion)
					{
						if(CheckNewVersion(versionEntry.version))
						{
							newVersion = versionEntry;
						}
					}
				}	
			}			
		}

		// A user-started check dispatches even when the download failed or nothing newer was
		// found, so listeners must test newVersion for null.
		if(newVersion != null || dispatchEventIfFails)
		{
			CoreEventSystem.DispatchEvent("coreBase_newVersion");
		}

		versionsLoaded = true;

		Destroy(manager);

		instance = null;
	}

	/// <summary>
	/// Compares dot-separated parts left to right, padding the shorter list with zeros and reading
	/// any part that fails to parse as 0. Comparing 1.2 with 1.10.1 gives [1,2,0] against [1,10,1],
	/// and 10 &gt; 2 returns true; equal versions return false.
	/// </summary>
	private static bool CheckNewVersion(string newVersionString)
	{
		string[] currentVersion = (CoreUpdateManager.newVersion == null ? CoreBase.applicationVersion : CoreUpdateManager.newVersion.version).Split('.');
		string[] newVersion = newVersionString.Split('.');

		int[] currentVersionSplit = new int[Mathf.Max(currentVersion.Length, newVersion.Length)];
		int[] newVersionSplit = new int[Mathf.Max(currentVersion.Length, newVersion.Length)];

		for ( int i = 0; i < currentVersion.Length; i++)
		{
			int.TryParse(currentVersion[i], out currentVersionSplit[i]);
		}

		for ( int i = 0; i < newVersion.Length; i++)
		{
			int.TryParse(newVersion[i], out newVersionSplit[i]);
		}

		for ( int i = 0; i < currentVersionSplit.Length; i++)
		{
			if(newVersionSplit[i] != currentVersionSplit[i])
			{
				return newVersionSplit[i] > currentVersionSplit[i];
			}
		}

		return false;
	}
}

/// <summary>
/// Maps a VersionEntries root holding an entries element of VersionEntry elements, whose attributes
/// fill the fields below.
/// </summary>
[XmlRoot("VersionEntries")]
public class CoreVersionEntryContainer
{
	[XmlElement("entries")]
	public CoreVersionEntryArray entriesArray;
}

public class CoreVersionEntryArray
{
	[XmlElement("VersionEntry")]
	public CoreVersionEntry[] entries;
}

public class CoreVersionEntry
{
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("version")]
	public string version;

	[XmlAttribute("download")]
	public string download;

	[XmlAttribute("whatsNew")]
	public string whatsNew;
}
