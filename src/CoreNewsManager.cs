/*
 * Downloads the news XML once, using a temporary component added to CoreBase's object. It keeps
 * only the entries relevant to this application and dispatches coreBase_newNews when the first
 * kept entry's date differs from the date stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoreNewsManager:MonoBehaviour{
	
	public static CoreNewsEntry[] news = new CoreNewsEntry[0];
	private static bool newsLoaded;
	private static CoreNewsManager instance;
	
	/// <summary>
	/// CoreBase.instance must already be set, which CoreBase does before calling this. The random
	/// query parameter makes each request URL differ, so caches return a fresh file.
	/// </summary>
	public static void LoadNews(){
		if(newsLoaded){
			return;
			}
		string newsLocation = ClassSupplier.GetStaticFieldOfClass("CoreBaseData","newsLocation","http://data-server.example/data/news.xml").ToString();
		instance = CoreBase.instance.gameObject.AddComponent<CoreNewsManager>();
		instance.StartCoroutine(LoadNewsXMLFromURL(newsLocation+"?r="+UnityEngine.Random.Range(0,100000)));
		}
	
	private static IEnumerator LoadNewsXMLFromURL (string url) {
		WWW xmlText = new WWW(url);
		yield return xmlText;
		if(xmlText.error == null){
			CoreNewsEntryContainer newsContainer = XMLSupplier.DeserializeObject<CoreNewsEntryContainer>(xmlText.text,true);
			List<CoreNewsEntry> relevantNews = new List<CoreNewsEntry>();
			if(newsContainer.news != null){
				foreach(CoreNewsEntry newsEntry in newsContainer.news){
					if(newsEntry.IsRelevant()){
						relevantNews.Add(newsEntry);
						}
					}
				}
			news = relevantNews.ToArray();
			// Only the first entry is compared, so the file needs to list the newest entry first.
			// Storing its date makes the event fire once per new date.
			if(news.Length > 0 && news[0].date != PlayerPrefs.GetString("coreBase_newestNewsDate",string.Empty)){
				PlayerPrefs.SetString("coreBase_newestNewsDate", news[0].date);
				CoreEventSystem.DispatchEvent("coreBase_newNews");
				}
			}
		else{
			Debugger.LogError("news not loaded: "+xmlText.error,Debugger.DebugLevel.LOW);
			}
		// newsLoaded is set even when the download fails, so a failure is not retried. The helper
		// component is removed either way.
		newsLoaded = true;
		Destroy(instance);
		instance = null;
		}
	
	}
