using System;
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The chart: the user's readings painted by BloodPressurePainter through Diagram and AntialiasedLines, the span,
/// time-of-day and page buttons of DiagramControl and its x axis, as the player's scene joins them.</summary>
public class ChartTests{

	private const string Container = "Diagram/diagramContainer/";

	private static BloodPressurePainter Painter{get{return Program.Find("Diagram").GetComponent<BloodPressurePainter>();}}

	private static DateTime At(int day, int hour){
		return DateTime.Today.AddDays(day).AddHours(hour);
	}

	/// <summary>Starts the app on a user file that holds the readings (day from today, hour, systolic, diastolic, pulse), as an
	/// earlier run saved it, and opens the chart on the span of the given button.</summary>
	private static void Open(string span, params (int day, int hour, float systolic, float diastolic, float pulse)[] readings){
		InProcess.Start();
		BloodPressurePainter.versatz = 0; // a new process starts on today's page
		BloodPressureMeasurementContainer file = new BloodPressureMeasurementContainer();
		foreach((int day, int hour, float systolic, float diastolic, float pulse) in readings){
			file.Add(new BloodPressureMeasurement{timeStamp = At(day, hour), systolic = systolic, diastolic = diastolic, pulseRate = pulse});
		}
		file.Save(Path.Combine(Application.persistentDataPath, "measurements.xml"));
		PlayerPrefs.SetInt("IsMeasurements", 1);
		Program.Frames(1);
		Program.Run("click MPB_Control/diagrammButton");
		Click(span);
	}

	/// <summary>Clicks a button (of the chart when no path is given) and runs the frames until the chart is repainted.</summary>
	private static void Click(string path){
		Program.Run("click " + (path.Contains('/') ? path : Container + path));
		Program.Frames(5);
	}

	/// <summary>The pixel of the chart image (from its bottom left) where a value at a time lies over the span and page.</summary>
	private static (int x, int y) Place(int width, int height, DateTime time, float value, int span, int page = 0){
		DateTime left = DateTime.Today.AddDays(page - span + 1).AddSeconds(1), right = DateTime.Today.AddDays(page + 1).AddSeconds(-1);
		double x = (time - left).Ticks / (double)(right - left).Ticks * (width - 1);
		double y = (((value - 25) * 4 / 3 - 100) / 2.4 + 100) * (width - 1) / 200 - (width - height) / 2;
		return ((int)Math.Round(x), (int)Math.Round(y));
	}

	private static Color Pixel(DateTime time, float value, int span, int page = 0){
		Texture2D chart = BloodPressurePainter.diagramTexture;
		(int x, int y) = Place(chart.width, chart.height, time, value, span, page);
		return chart.GetPixel(x, y);
	}

	private static bool Near(Color a, Color b){
		return Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b) + Math.Abs(a.a - b.a) < 0.03f;
	}

	private static string[] Labels(){
		return DiagramControl.instance.xAxisTexts.Where(t => t.color.a > 0).Select(t => t.text).ToArray();
	}

	[Fact]
	public void TheShotOfTheChartShowsTheGridTheGreenLinesAndTheReadingsByDateAndValue(){
		Open("timeSpan7", (-3, 9, 150, 95, 75), (-1, 18, 125, 85, 65));
		string file = Path.Combine(Application.persistentDataPath, "chart.png");
		Program.Run("shot " + Container + "panel/diagramImage " + file);
		ImageResult png = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
		Color Shot(DateTime time, float value){
			(int x, int y) = Place(png.Width, png.Height, time, value, 7);
			int o = ((png.Height - 1 - y) * png.Width + x) * 4;
			return new Color32(png.Data[o], png.Data[o + 1], png.Data[o + 2], png.Data[o + 3]);
		}
		BloodPressurePainter painter = Painter;
		Assert.True(Near(painter.matrixColor, Shot(At(-5, 12), 150)));
		Assert.True(Near(painter.matrixColorGreen, Shot(At(-5, 12), 120)) && Near(painter.matrixColorGreen, Shot(At(-5, 12), 80)));
		Assert.Equal(0, Shot(At(-5, 12), 135).a);
		foreach((DateTime time, float systolic, float diastolic, float pulse) in new[]{(At(-3, 9), 150f, 95f, 75f), (At(-1, 18), 125f, 85f, 65f)}){
			Assert.True(Near(painter.systolicColor, Shot(time, systolic)));
			Assert.True(Near(painter.diastolicColor, Shot(time, diastolic)));
			Assert.True(Near(painter.pulseRateColor, Shot(time, pulse)));
		}
		// the systolic line between the two
		Assert.True(Near(painter.systolicColor, Shot(At(-3, 9).AddTicks((At(-1, 18) - At(-3, 9)).Ticks / 2), 137.5f)));
	}

	[Fact]
	public void EachSpanLabelsItsDaysOnTheXAxisAndRepaintsWithPointsUnder30DaysLinesAbove(){
		Open("timeSpan28", (-2, 12, 130, 80, 60), (-1, 12, 130, 80, 60));
		// a point reaches 8 pixels above the reading, the flat line between the two does not
		bool PointAbove(int span){
			Texture2D chart = BloodPressurePainter.diagramTexture;
			(int x, int y) = Place(chart.width, chart.height, At(-1, 12), 130, span);
			Assert.True(Near(Painter.systolicColor, chart.GetPixel(x, y)));
			return Near(Painter.systolicColor, chart.GetPixel(x, y + 8));
		}
		Assert.True(PointAbove(28));
		// one label a day up to a week, else one a Sunday, every other one over more than 30 days; the last one today or last Sunday
		DateTime sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
		foreach((string button, int span, int labels, DateTime last) in new[]{("timeSpan1", 3, 3, DateTime.Today), ("timeSpan7", 7, 7, DateTime.Today),
			("timeSpan365", 365, DateTime.Today == sunday ? 27 : 26, sunday), ("timeSpan28", 28, 4, sunday), ("timeSpan84", 84, 6, sunday)}){
			Program.Run("click " + Container + button);
			Assert.Equal(span, DiagramControl.timeSpan);
			string[] shown = Labels();
			Assert.Equal((labels, last.Day + "." + last.Month + "."), (shown.Length, shown.Last()));
		}
		Program.Frames(5);
		Assert.False(PointAbove(84));
	}

	[Fact]
	public void EachTimeOfDayKeepsOnlyTheReadingsOfItsHours(){
		(int day, int hour, float systolic, float diastolic, float pulse)[] readings = {(-4, 3, 170, 90, 60), (-3, 10, 155, 90, 60), (-2, 16, 140, 90, 60), (-1, 23, 110, 90, 60)};
		Open("timeSpan7", readings);
		foreach((string button, string shown) in new[]{("timeChooserMorgens", "1000"), ("timeChooserMittags", "0100"), ("timeChooserAbends", "0010"), ("timeChooser24h", "1111")}){
			Click(button);
			Assert.Equal(shown, string.Concat(readings.Select(r => Near(Painter.systolicColor, Pixel(At(r.day, r.hour), r.systolic, 7)) ? "1" : "0")));
		}
	}

	[Fact]
	public void LeftAndRightPageByOneSpanAndASpanWithoutReadingsShowsTheGridAlone(){
		Open("timeSpan7", (-1, 12, 140, 90, 70), (-8, 12, 130, 85, 65));
		Assert.True(Near(Painter.systolicColor, Pixel(At(-1, 12), 140, 7)));
		Click("goLeft");
		Assert.True(Near(Painter.systolicColor, Pixel(At(-8, 12), 130, 7, -7)));
		DateTime last = DateTime.Today.AddDays(-7);
		Assert.Equal(last.Day + "." + last.Month + ".", Labels().Last());
		Click("goLeft");
		BloodPressurePainter painter = Painter;
		Color[] pixels = BloodPressurePainter.diagramTexture.GetPixels();
		Assert.DoesNotContain(pixels, p => Near(p, painter.systolicColor) || Near(p, painter.diastolicColor) || Near(p, painter.pulseRateColor));
		Assert.Contains(pixels, p => Near(p, painter.matrixColorGreen));
		Click("goRight");
		Assert.Equal(-7, BloodPressurePainter.versatz);
		Assert.True(Near(painter.systolicColor, Pixel(At(-8, 12), 130, 7, -7)));
	}

	[Fact]
	public void TheChartsTextsFollowTheLanguageAndClosingReturnsThePortraitViewAndTheCameraBackground(){
		Open("timeSpan7");
		Assert.Equal((ScreenOrientation.Landscape, false), (Screen.orientation, CoreCameraBackground.backgroundEnabled));
		DiagramControl diagram = DiagramControl.instance;
		Text[] texts = {diagram.timeSpan1Text, diagram.timeSpan365Text, diagram.timeChooserMorgensText, diagram.timeChooser24hText};
		Assert.Equal(new[]{"3 Tage", "1 Jahr", "Morgens", "24 Std."}, texts.Select(t => t.text));
		Click("MPB_Control/settingsButton");
		Click("Settings/settingsPanel/languageButton");
		Assert.Equal(new[]{"3 days", "1 year", "Morning", "24 h"}, texts.Select(t => t.text));
		Click("Settings/settingsPanel/close");
		Click("MPB_Control/infoButton");
		Assert.False(diagram.diagramContainer.activeSelf);
		Assert.Equal((ScreenOrientation.Portrait, true), (Screen.orientation, CoreCameraBackground.backgroundEnabled));
	}

	[Fact]
	public void TheBluetoothTesterFillsTheChartWith180RandomReadingsOnZ(){
		Open("timeSpan7");
		Program.Run("add Tester BluetoothTester");
		Program.Run("key z");
		Program.Frames(2);
		Assert.Equal(180, BloodPressurePainter.measurements.Count);
		BloodPressureMeasurement newest = BloodPressurePainter.measurements.Last();
		Assert.Equal(At(0, 9), newest.timeStamp);
		Assert.True(Near(Painter.systolicColor, Pixel(newest.timeStamp, newest.systolic, 7)));
	}
}
