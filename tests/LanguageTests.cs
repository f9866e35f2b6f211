/*
 * Tests of loading and switching languages, run either in process after InProcess.Start or in a
 * separate player through PlayerRun. They check the list of languages read at start-up and that a
 * switch notifies registered term users and saves the choice in PlayerPrefs. They also check title
 * and paragraph lookups together with their fallbacks for unknown names, and the dump of all
 * languages to the clipboard. The in-process tests that switch to German switch back to English in
 * a finally block, so later tests start alike.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>CoreLanguage as boot loads it from the shipped language data (issue 3).</summary>
public class LanguageTests{

	/// <summary>
	/// Counts ReloadTerm calls, which shows how many times a switch notified the registered users.
	/// </summary>
	private class CountingTermUser : ICoreLanguageTermUser{
		public int reloads;
		public void ReloadTerm(){
			reloads++;
		}
	}

	[Fact]
	public void BootLoadsTheLanguagesInNameOrderAndSwitchingReloadsTermUsersAndSaves(){
		InProcess.Start();
		// Languages are listed in name order.
		Assert.Equal(new[]{"english", "german"}, CoreLanguage.languages.Select(l => l.name));
		Assert.Equal(new[]{"English", "Deutsch"}, CoreLanguage.languages.Select(l => l.nativeName));
		CountingTermUser user = new CountingTermUser();
		CoreLanguageTermUser.AddLanguageTermUser(user);
		try{
			Assert.NotNull(CoreLanguage.SetActualLanguage("german"));
			Assert.Equal("german", CoreLanguage.actualLanguage.name);
			// One switch gives one reload.
			Assert.Equal(1, user.reloads);
			Assert.Equal("german", PlayerPrefs.GetString("CoreLanguage_selectedLanguage"));
			// An unknown name returns null and leaves the language, the saved choice and the
			// reload count as they were.
			Assert.Null(CoreLanguage.SetActualLanguage("klingon"));
			Assert.Equal("german", CoreLanguage.actualLanguage.name);
			Assert.Equal(1, user.reloads);
		}
		finally{
			// Removing the user first keeps the switch back to English from calling it and keeps
			// it from staying registered for later tests.
			CoreLanguageTermUser.RemoveLanguageTermUser(user);
			CoreLanguage.SetActualLanguage("english");
		}
	}

	[Fact]
	public void StartLanguageIsTheDataOneUntilAChoiceIsSavedAndAnUnknownNameChangesNothing(){
		// One PlayerRun keeps one data folder, so its second Run starts with whatever language the
		// first one saved.
		PlayerRun player = new PlayerRun();
		const string title = "call CoreLanguage.GetLanguageTermTitle talvirix_information";
		// The title is read in English, then after switching to German, and the unknown name in
		// between must change nothing.
		string first = player.Run(title, "call CoreLanguage.SetActualLanguage german", "call CoreLanguage.SetActualLanguage klingon", title);
		Assert.Contains("CoreLanguage.GetLanguageTermTitle = Blood pressure\n", first);
		Assert.Contains("CoreLanguage.GetLanguageTermTitle = Blutdruck\n", first);
		// A new player process on the same data folder starts in the saved German.
		Assert.Contains("CoreLanguage.GetLanguageTermTitle = Blutdruck\n", player.Run(title));
	}

	[Fact]
	public void TitlesAndParagraphsByIndexAndUidFollowTheActualLanguageAndUnknownOnesGivePlaceholders(){
		InProcess.Start();
		try{
			CoreLanguage.SetActualLanguage("english");
			Assert.Equal("Blood pressure", CoreLanguage.GetLanguageTermTitle("talvirix_information"));
			Assert.Equal("March", CoreLanguage.GetLanguageTermParagraph("talvirix_texts", "month_3"));
			// Paragraphs are found either by uid or by index.
			Assert.StartsWith("Choose a time span", CoreLanguage.GetLanguageTermParagraph("talvirix_diagram", 1));
			CoreLanguage.SetActualLanguage("german");
			Assert.Equal("Blutdruck", CoreLanguage.GetLanguageTerm("talvirix_information").title);
			Assert.Equal("März", CoreLanguage.GetLanguageTermParagraph("talvirix_texts", "month_3"));
			Assert.StartsWith("Wählen Sie einen Zeitraum", CoreLanguage.GetLanguageTermParagraph("talvirix_diagram", 1));
			// Unknown terms, unknown uids and out-of-range indexes give the shared empty term, a
			// null title or an empty paragraph instead of throwing.
			Assert.Same(CoreLanguageTerm.emptyTerm, CoreLanguage.GetLanguageTerm("no_such_term"));
			Assert.Null(CoreLanguage.GetLanguageTermTitle("no_such_term"));
			Assert.Equal("", CoreLanguage.GetLanguageTermParagraph("no_such_term", "intro"));
			Assert.Equal("", CoreLanguage.GetLanguageTermParagraph("talvirix_texts", "no_such_uid"));
			Assert.Equal("", CoreLanguage.GetLanguageTermParagraph("talvirix_diagram", 99));
		}
		finally{
			CoreLanguage.SetActualLanguage("english");
		}
	}

	[Fact]
	public void InEnglishAPublishedContentWhoseParagraphHasNoTextNeedsNoEditing(){
		InProcess.Start();
		CoreLanguage.SetActualLanguage("english");
		// Published content whose only paragraph is a picture with no text.
		CoreLanguageTermContent content = XMLSupplier.DeserializeObject<CoreLanguageTermContent>("<CoreLanguageTermContent published=\"true\"><Paragraph type=\"PICTURE\" path=\"CoreCameraBackgroundImage\" /></CoreLanguageTermContent>");
		Assert.False(content.RecalculateNeedsEditing());
	}

	[Fact]
	public void DioramaDumpOfEveryLanguageGoesToTheClipboard(){
		InProcess.Start();
		// The clipboard is emptied first, so what is read below can only come from the dump.
		GUIUtility.systemCopyBuffer = "";
		CoreLanguage.CreateDioramaDump();
		CoreLanguageContainer dump = XMLSupplier.DeserializeObject<CoreLanguageContainer>(GUIUtility.systemCopyBuffer);
		Assert.Equal(new[]{"english", "german"}, dump.languages.Select(l => l.name));
		// Each language in the dump carries its full term list, shown here by the German one.
		Assert.Contains(dump.languages[1].terms, t => t.name == "talvirix_texts");
	}
}
