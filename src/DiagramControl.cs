/*
 * Drives a diagram screen. It opens and closes the diagram container, switching the screen
 * orientation and the camera background. It keeps one time-span button and one time-of-day label
 * highlighted, and it stores the chosen span and view mode in static fields. Each selection
 * updates those statics and asks BluetoothManager.instance to schedule a repaint; span and panning
 * changes also relabel the x axis from today's date shifted by BloodPressurePainter.versatz. Start
 * must run first, because it captures the colour states the callbacks reuse and stores the arrow
 * that the static SetArrow rotates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DiagramControl : MonoBehaviour
{

    public CoreCameraBackgroundSetter cameraBackgroundSetter;
    public GameObject diagramContainer;

    #region references
    public Button timeSpan1, timeSpan7, timeSpan28, timeSpan84, timeSpan365;
    public Text timeSpan1Text, timeSpan7Text, timeSpan28Text, timeSpan84Text, timeSpan365Text;
    public Text timeChooserMorgensText, timeChooserMittagsText, timeChooserAbendsText, timeChooser24hText;

    /// <summary>
    /// The currently highlighted span button and its label. Each SetTimeSpan callback resets these
    /// to normal colours before switching them, so Start points them at the 28 button before any
    /// callback runs.
    /// </summary>
    private Button activeButtonTimeSpan;
    private Text activeTextTimeSpan;
    private Text activeTextTimeChooser;

    /// <summary>
    /// Static so other classes can read it without a reference; the time-chooser callbacks and the
    /// q, w, e and r test keys set it.
    /// </summary>
    public static int viewMode = 0; /// 0: 24h, 1: morgens, 2: mittags, 3: abends
    /// <summary>
    /// Label slots for the x axis, paired by index with xAxisTexts; PaintXAxis fills them from the
    /// last index downward.
    /// </summary>
    public Button[] xAxisButtons;
    public Text[] xAxisTexts;

    #endregion//! references
    #region colours

    ColorBlock timeSpanNormalState, timeSpanSelectedState;
    Color timeSpanNormalFontColor, timeChooserNormalFontColor;
    Color xAxisTextNormalColor, xAxisTextInvisibleColor;

    #endregion//! colours
    #region variables

    /// <summary>
    /// Left offset of a label from its day position, indexed by the gapIndex that PaintXAxis
    /// chooses: spans 3, 7, 28 and 84 use entries 0 to 3.
    /// </summary>
    float[] xAxisGaps = {0.2f, 0.125f, 0.07f, 0.05f};
    /// <summary>
    /// Set by the span and time-of-day callbacks; Update clears it once more than one second has
    /// passed since startup, and nothing else here reads it.
    /// </summary>
    bool paintBloodPressure;

    public static DiagramControl instance;
    public bool isOpen = false;

    public RectTransform arrow;
    public Image arrowImage;

    #endregion//! variables


    #region init

    void Start()
    {
        instance = this;

        #region set colours
        // The pressed colour of the 1-day button, as set in the inspector, becomes the selected
        // look for every span button.
        Color normalColor = timeSpan1.colors.normalColor;
        Color selectedColor = timeSpan1.colors.pressedColor;
        // Highlighted equals normal, so hovering does not change the look of an unselected button.
        timeSpanNormalState = new ColorBlock();
        timeSpanNormalState.normalColor = normalColor;
        timeSpanNormalState.highlightedColor = normalColor;
        timeSpanNormalState.pressedColor = selectedColor;
        timeSpanNormalState.colorMultiplier = 1f;

        timeSpanSelectedState = new ColorBlock();
        timeSpanSelectedState.normalColor = selectedColor;
        timeSpanSelectedState.highlightedColor = selectedColor;
        timeSpanSelectedState.pressedColor = selectedColor;
        timeSpanSelectedState.colorMultiplier = 1f;

        timeSpanNormalFontColor = timeSpan1Text.color;
        xAxisTextNormalColor = xAxisTexts[0].color;
        xAxisTextInvisibleColor = xAxisButtons[0].colors.pressedColor; // sollte eigentlich durchsichtig sein
        #endregion//! set colours

        #region init timeSpan

        // Pointing the active fields at the 28 button before calling SetTimeSpan28 lets its reset
        // step act on that same button. The colour blocks above must already exist at this point.
        activeButtonTimeSpan = timeSpan28;
        activeTextTimeSpan = timeSpan28Text;

        SetTimeSpan28();

        #endregion//! init timeSpan
        #region init time chooser

        timeChooserNormalFontColor = timeChooser24hText.color;

        activeTextTimeChooser = timeChooser24hText;

        SetTimeChooser24h();
        #endregion//! init time chooser

        // Copied to a static so the static SetArrow can reach it; before Start runs, myArrow is
        // still null.
        myArrow = arrow;
    }

    /// <summary>
    /// Days covered by the diagram and the step used by GoLeft and GoRight; 28 matches the button
    /// highlighted in Start.
    /// </summary>
    static public int timeSpan = 28;
    static RectTransform myArrow;

    #endregion//! init


    void Update()
    {
        if (this.paintBloodPressure)
        {
            if (Time.time > 1) // wait to load blood pressure list from webserver
            {
                this.paintBloodPressure = false;
            }
        }

        #region Testing

        if (Input.GetKeyDown("o"))
        {
            OpenDiagram();
        }

        // These test keys set timeSpan directly and repaint through BloodPressurePainter, without
        // changing the highlighted button or the x-axis labels.
        if (Input.GetKeyDown("1"))
        {
            timeSpan = 1;
            BloodPressurePainter.PaintBloodPressure();
        }
        if (Input.GetKeyDown("2"))
        {
            timeSpan = 7;
            BloodPressurePainter.PaintBloodPressure();
        }
        if (Input.GetKeyDown("3"))
        {
            timeSpan = 28;
            BloodPressurePainter.PaintBloodPressure();
        }
        if (Input.GetKeyDown("4"))
        {
            timeSpan = 84;
            BloodPressurePainter.PaintBloodPressure();
        }

        if (Input.GetKeyDown("q"))
        {
            viewMode = 0;
            BloodPressurePainter.PaintBloodPressure();
        }
        if (Input.GetKeyDown("w"))
        {
            viewMode = 1;
            BloodPressurePainter.PaintBloodPressure();
        }
        if (Input.GetKeyDown("e"))
        {
            viewMode = 2;
            BloodPressurePainter.PaintBloodPressure();
        }
        if (Input.GetKeyDown("r"))
        {
            viewMode = 3;
            BloodPressurePainter.PaintBloodPressure();
        }

        // Test keys for panning the shown window one span backward and forward.
        if (Input.GetKeyDown("<"))
        {
            GoLeft();
        }
        if (Input.GetKeyDown("y"))
        {
            GoRight();
        }



        #endregion//! Testing
    }


    #region methods

    public void OpenDiagram()
    {
        // Landscape while the diagram is open, portrait again after CloseDiagram.
        Screen.orientation = ScreenOrientation.Landscape;
        this.EnableDiagram(true);

        BluetoothManager.instance.ScheduleRepaint();
    }
    public void CloseDiagram()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        this.EnableDiagram(false);
    }
    public void EnableDiagram(bool enable)
    {
        this.isOpen = enable;
        // The camera background is turned off while the diagram is shown and back on when it is
        // hidden.
        this.cameraBackgroundSetter.backgroundEnabled = !enable;
        this.diagramContainer.SetActive(enable);
    }

    /// <summary>
    /// Calls all needed methods to refresh everything
    /// </summary>
	public void RefreshTexts()
    {
        // The first span button gets the three-day term, which matches the value 3 that
        // SetTimeSpan1 stores.
        timeSpan1Text.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "3days");
        timeSpan7Text.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "1week");
        timeSpan28Text.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "4weeks");
        timeSpan84Text.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "12weeks");
        timeSpan365Text.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "1year");

        timeChooserMorgensText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "morning");
        timeChooserMittagsText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "noon");
        timeChooserAbendsText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "evening");
        timeChooser24hText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "24h");
    }

    #region ui-callbacks

    /// <summary>
    /// Every span callback follows the same order. It stores the span, returns the previous button
    /// and label to normal colours, and highlights and remembers the new pair. It then flags
    /// painting, schedules a repaint and relabels the x axis with the new span.
    /// </summary>
    public void SetTimeSpan1()
    {
        timeSpan = 3;

        activeButtonTimeSpan.colors = timeSpanNormalState;
        activeTextTimeSpan.color = timeSpanNormalFontColor;

        timeSpan1.colors = timeSpanSelectedState;
        timeSpan1Text.color = Color.white;

        activeButtonTimeSpan = timeSpan1;
        activeTextTimeSpan = timeSpan1Text;

        paintBloodPressure = true;

        BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }
    public void SetTimeSpan7()
    {
        timeSpan = 7;

        activeButtonTimeSpan.colors = timeSpanNormalState;
        activeTextTimeSpan.color = timeSpanNormalFontColor;

        timeSpan7.colors = timeSpanSelectedState;
        timeSpan7Text.color = Color.white;

        activeButtonTimeSpan = timeSpan7;
        activeTextTimeSpan = timeSpan7Text;

        paintBloodPressure = true;

        BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }
    public void SetTimeSpan28()
    {
        timeSpan = 28;

        activeButtonTimeSpan.colors = timeSpanNormalState;
        activeTextTimeSpan.color = timeSpanNormalFontColor;

        timeSpan28.colors = timeSpanSelectedState;
        timeSpan28Text.color = Color.white;

        activeButtonTimeSpan = timeSpan28;
        activeTextTimeSpan = timeSpan28Text;

        paintBloodPressure = true;

        // Guarded because Start calls this method, when BluetoothManager.instance may not be set
        // yet.
        if(BluetoothManager.instance != null)
            BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }
    public void SetTimeSpan84()
    {
        timeSpan = 84;

        activeButtonTimeSpan.colors = timeSpanNormalState;
        activeTextTimeSpan.color = timeSpanNormalFontColor;

        timeSpan84.colors = timeSpanSelectedState;
        timeSpan84Text.color = Color.white;

        activeButtonTimeSpan = timeSpan84;
        activeTextTimeSpan = timeSpan84Text;

        paintBloodPressure = true;

        BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }
    public void SetTimeSpan365()
    {
        timeSpan = 365;

        activeButtonTimeSpan.colors = timeSpanNormalState;
        activeTextTimeSpan.color = timeSpanNormalFontColor;

        timeSpan365.colors = timeSpanSelectedState;
        timeSpan365Text.color = Color.white;

        activeButtonTimeSpan = timeSpan365;
        activeTextTimeSpan = timeSpan365Text;

        paintBloodPressure = true;

        BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }
    
    /// <summary>
    /// The time-of-day callbacks only swap the highlighted label colour and do not relabel the x
    /// axis, which depends only on span and offset.
    /// </summary>
    public void SetTimeChooserMorgens()
    {
        viewMode = 1;

        activeTextTimeChooser.color = timeChooserNormalFontColor;

        timeChooserMorgensText.color = Color.white;

        activeTextTimeChooser = timeChooserMorgensText;

        BluetoothManager.instance.ScheduleRepaint();
        paintBloodPressure = true;
    }
    public void SetTimeChooserMittags()
    {
        viewMode = 2;

        activeTextTimeChooser.color = timeChooserNormalFontColor;

        timeChooserMittagsText.color = Color.white;

        activeTextTimeChooser = timeChooserMittagsText;

        BluetoothManager.instance.ScheduleRepaint();
        paintBloodPressure = true;
    }
    public void SetTimeChooserAbends()
    {
        viewMode = 3;

        activeTextTimeChooser.color = timeChooserNormalFontColor;

        timeChooserAbendsText.color = Color.white;

        activeTextTimeChooser = timeChooserAbendsText;

        BluetoothManager.instance.ScheduleRepaint();
        paintBloodPressure = true;
    }
    public void SetTimeChooser24h()
    {
        viewMode = 0;

        activeTextTimeChooser.color = timeChooserNormalFontColor;

        timeChooser24hText.color = Color.white;

        activeTextTimeChooser = timeChooser24hText;

        // Guarded for the same reason as in SetTimeSpan28: Start calls this method.
        if (BluetoothManager.instance != null)
            BluetoothManager.instance.ScheduleRepaint();
        paintBloodPressure = true;
    }

    /// <summary>
    /// Moves the window back by one span. With timeSpan 28, versatz drops by 28, and PaintXAxis
    /// then ends the axis 28 days earlier.
    /// </summary>
    public void GoLeft()
    {
        BloodPressurePainter.versatz -= timeSpan;

        BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }
    public void GoRight()
    {
        BloodPressurePainter.versatz += timeSpan;

        BluetoothManager.instance.ScheduleRepaint();
        PaintXAxis();
    }

    /// <summary>
    /// Walks backward one day at a time for timeSpan days, starting from the end of today shifted
    /// by versatz. Labels are written as day.month into xAxisButtons from the last index downward,
    /// and any lower-index labels left over get the invisible colour.
    /// </summary>
    private void PaintXAxis()
    {
        int skip = 0;
        DateTime counter = DateTime.Now;
        counter = new DateTime(counter.Year, counter.Month, counter.Day, 23, 59, 59);
        counter = counter.AddDays(BloodPressurePainter.versatz);
        int iterator = timeSpan;
        int bIterator = xAxisButtons.Length - 1;
        while (iterator > 0)
        {
            // Spans up to 7 label every day; longer spans label only Sundays.
            if (counter.DayOfWeek == DayOfWeek.Sunday || timeSpan <= 7) // Sonntag
            {
                // skip only advances for spans over 30, so a 28-day span labels every Sunday,
                // while 84 and 365 label every other Sunday, starting with the latest.
                if (skip % 2 == 0)
                {
                    // Spans not listed, such as 365, keep index 0.
                    int gapIndex = 0;
                    switch (timeSpan)
                    {
                        case 3:
                            gapIndex = 0;
                            break;
                        case 7:
                            gapIndex = 1;
                            break;
                        case 28:
                            gapIndex = 2;
                            break;
                        case 84:
                            gapIndex = 3;
                            break;
                        case 90:
                            gapIndex = 4;
                            break;
                    }
                    float gap = xAxisGaps[gapIndex];

                    // Position is the day's fraction of the span minus the gap. For span 7, the
                    // latest day (iterator 7) gets 7/7 - 0.125 = 0.875 with anchorMax 0.995, and
                    // the oldest (iterator 1) gets about 0.018.
                    float anchorMinX = (1f * iterator / timeSpan) - gap;
                    RectTransform myRectTransform = xAxisButtons[bIterator].GetComponent<RectTransform>();
                    myRectTransform.anchorMin = new Vector2(anchorMinX, 0f);
                    myRectTransform.anchorMax = new Vector2(anchorMinX + 0.12f, 1f);
                    xAxisTexts[bIterator].text = counter.Day + "." + counter.Month + ".";
					xAxisTexts [bIterator].color = xAxisTextNormalColor;

                    bIterator--;
                }
                
                if(timeSpan > 30)
                    skip++;
            }
            counter = counter.AddDays(-1);
            iterator--;
        }

        // Slots not used for this span keep their place, but their text takes the invisible
        // colour.
        while (bIterator >= 0)
        {
			xAxisTexts[bIterator].color = xAxisTextInvisibleColor;
            bIterator--;
        }
    }

    /// <summary>
    /// calculates trend-equitation from BloodPressurePainter.measurements
    /// </summary>
    private void CalculateTrend()
    {
        // Fits a least-squares line through the systolic values with x = 1..n, using the sums of
        // x, x squared, y and x times y; a is the intercept and b the slope.
        float sumYi = 0;
        float sumXiSquare = 0;
        float sumXi = 0;
        float sumYiMalXi = 0;
        float sumXiSquarePlussMinus = 0;

        print(BloodPressurePainter.measurements.Count);

        for (int i = 0; i < BloodPressurePainter.measurements.Count; i++)
        {
            sumYi += BloodPressurePainter.measurements[i].systolic;
            sumXiSquare += (i + 1) * (i + 1);
            sumXi += (i + 1);
            sumYiMalXi += BloodPressurePainter.measurements[i].systolic * (i + 1);
        }

        sumXiSquarePlussMinus = sumXi * sumXi;

        // Example: readings 120 and 130 give sums y 250, x² 5, x 3 and xy 380, so the denominator
        // is 2*5 - 9 = 1, a = 110 and b = 10. With one reading the denominator is 1 - 1 = 0, and
        // with none it is also 0, so float division yields infinity or NaN instead of throwing.
        float a = (sumYi * sumXiSquare - sumXi * sumYiMalXi) / (BloodPressurePainter.measurements.Count * sumXiSquare - sumXiSquarePlussMinus);
        float b = (BloodPressurePainter.measurements.Count * sumYiMalXi - sumYi * sumXi) / (BloodPressurePainter.measurements.Count * sumXiSquare - sumXiSquarePlussMinus);

        // The results are only printed to the log.
        print("a: " + a);
        print("b: " + b);
    }

    public static void SetArrow(float angle)
    {
        // Sets an absolute rotation of angle degrees about the z axis, replacing any earlier
        // rotation.
        myArrow.rotation = Quaternion.Euler(new Vector3(0,0,angle));
    }

    #endregion//! ui-callbacks

    #endregion//! methods
}
