/*
 * Keeps a static registry of objects that display language terms and asks each of them to reload
 * its term when ReloadAllTerms is called; the Contains check makes adding the same user twice
 * harmless.
 */
using System.Collections.Generic;

public class CoreLanguageTermUser {
	private static List <ICoreLanguageTermUser> languageTermUsers = new List<ICoreLanguageTermUser>();

	public static void AddLanguageTermUser (ICoreLanguageTermUser languageTermUser) {
		if (!languageTermUsers.Contains (languageTermUser)) {
			languageTermUsers.Add (languageTermUser);
		}
	}

	public static void RemoveLanguageTermUser (ICoreLanguageTermUser languageTermUser) {
		if (languageTermUsers.Contains (languageTermUser))  {
			languageTermUsers.Remove (languageTermUser);
		}
	}

	public static void Reset () {
		languageTermUsers.Clear();
	}

	/// <summary>
	/// Walks the list by index in insertion order.
	/// </summary>
	public static void ReloadAllTerms () {
		for (int a = 0; a < languageTermUsers.Count; a++) {
			languageTermUsers[a].ReloadTerm ();
		}
	}
}
