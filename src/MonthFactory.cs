/// <summary>
/// Month names in the active language
/// </summary>
public static class MonthFactory
{
	/// <summary>
	/// month as in DateTime.Month: 1 is January
	/// </summary>
	public static string GetMonth(int month)
	{
		return CoreLanguage.GetLanguageTermParagraph("talvirix_texts", "month_" + month);
	}
}
