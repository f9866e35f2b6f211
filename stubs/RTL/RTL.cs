// Stand-in for the RTL plug-in: right-to-left text turned for display by left-to-right text
// fields. It does the plain part: each line's characters in reverse order, digit runs kept
// readable, lines wrapped first. It shapes no letters.
using System.Collections.Generic;
using System.Text;

public static class RTL
{
	public static string GetText(string text)
	{
		return GetText(text, true, false, 0, true);
	}

	/// <summary>
	/// keepNumbers keeps runs of digits (with . , : / inside them) in their own order;
	/// shapeLetters would join letters into their connected forms, which the stand-in does not do;
	/// with maxCharsPerLine above 0 each line is wrapped to that many characters before it is
	/// turned, at spaces when wrapAtSpaces is set (a longer word is cut) and anywhere otherwise.
	/// </summary>
	public static string GetText(string text, bool keepNumbers, bool shapeLetters, int maxCharsPerLine, bool wrapAtSpaces)
	{
		List<string> lines = new List<string>();
		foreach (string line in text.Replace("\r", "").Split('\n'))
		{
			string rest = line;
			while (maxCharsPerLine > 0 && rest.Length > maxCharsPerLine)
			{
				int cut = wrapAtSpaces ? rest.LastIndexOf(' ', maxCharsPerLine) : -1;
				if (cut <= 0)
					cut = maxCharsPerLine;
				lines.Add(rest.Substring(0, cut));
				rest = rest.Substring(cut).TrimStart(' ');
			}
			lines.Add(rest);
		}
		for (int i = 0; i < lines.Count; i++)
			lines[i] = Turn(lines[i], keepNumbers);
		return string.Join("\n", lines);
	}

	private static string Turn(string line, bool keepNumbers)
	{
		StringBuilder result = new StringBuilder(line.Length);
		int i = line.Length - 1;
		while (i >= 0)
		{
			int start = i;
			if (keepNumbers && char.IsDigit(line[i]))
			{
				while (start > 0 && (char.IsDigit(line[start - 1]) || (start > 1 && ".,:/".IndexOf(line[start - 1]) >= 0 && char.IsDigit(line[start - 2]))))
					start--;
			}
			result.Append(line, start, i - start + 1);
			i = start - 1;
		}
		return result.ToString();
	}
}
