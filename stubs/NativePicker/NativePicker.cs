// Stand-in for the NativePicker plug-in: native date, time and list picker dialogs. A picker opens
// by printing itself to the console and stays open until the player's pick command answers it
// through Answer. Date and time values are seconds since 1970-01-01 00:00, on the local clock.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public class NativePicker
{
	public static readonly NativePicker Instance = new NativePicker();

	private static readonly DateTime epoch = new DateTime(1970, 1, 1);

	/// <summary>
	/// The open picker: "date", "time" or "custom", or null when none is open.
	/// </summary>
	private static string kind;
	private static long openValue;
	private static string[] choices;
	private static Action<long> onPicked;
	private static Action onCancel;

	public static long DateTimeForDate(int year, int month, int day)
	{
		return (long)(new DateTime(year, month, day) - epoch).TotalSeconds;
	}

	/// <summary>
	/// The time on today's date.
	/// </summary>
	public static long DateTimeForTime(int hour, int minute, int second)
	{
		return (long)(DateTime.Today.AddHours(hour).AddMinutes(minute).AddSeconds(second) - epoch).TotalSeconds;
	}

	public static DateTime ConvertToDateTime(long value)
	{
		return epoch.AddSeconds(value);
	}

	public void ShowDatePicker(Rect screenRect, long date, Action<long> onPicked, Action onCancel)
	{
		Open("date", date, null, onPicked, onCancel, "date " + ConvertToDateTime(date).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
	}

	public void ShowTimePicker(Rect screenRect, long time, Action<long> onPicked, Action onCancel)
	{
		Open("time", time, null, onPicked, onCancel, "time " + ConvertToDateTime(time).ToString("HH:mm", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// A list of choices, answered with the index of the one picked.
	/// </summary>
	public void ShowCustomPicker(Rect screenRect, string[] items, int selectedItem, Action<long> onPicked, Action onCancel)
	{
		StringBuilder text = new StringBuilder("at " + selectedItem + ":");
		for (int i = 0; i < items.Length; i++)
			text.Append(" " + i + "=" + items[i]);
		Open("custom", selectedItem, items, onPicked, onCancel, text.ToString());
	}

	private static void Open(string openKind, long value, string[] items, Action<long> picked, Action cancel, string text)
	{
		kind = openKind;
		openValue = value;
		choices = items;
		onPicked = picked;
		onCancel = cancel;
		Console.WriteLine("picker: " + text);
	}

	/// <summary>
	/// Answers the open picker as the person would: a date yyyy-mm-dd (its time of day kept), a
	/// time hh:mm (its date kept) or an index into the choices; an empty value cancels. Returns
	/// false when no picker is open; a value that does not fit the picker throws FormatException
	/// and leaves it open.
	/// </summary>
	public static bool Answer(string value)
	{
		if (kind == null)
			return false;
		value = value.Trim();
		Action<long> picked = onPicked;
		Action cancel = onCancel;
		long result = 0;
		if (value.Length > 0)
		{
			DateTime open = ConvertToDateTime(openValue);
			if (kind == "date")
				result = (long)(DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture) + open.TimeOfDay - epoch).TotalSeconds;
			else if (kind == "time")
				result = (long)(open.Date + DateTime.ParseExact(value, "H:mm", CultureInfo.InvariantCulture).TimeOfDay - epoch).TotalSeconds;
			else if (!long.TryParse(value, out result) || result < 0 || result >= choices.Length)
				throw new FormatException("pick an index from 0 to " + (choices.Length - 1));
		}
		kind = null;
		choices = null;
		onPicked = null;
		onCancel = null;
		if (value.Length > 0)
			picked(result);
		else
			cancel();
		return true;
	}
}
