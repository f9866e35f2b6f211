/*
 * Drives the hand-entry dialog for a reading. Opening it resets the date and time to now. The pick
 * methods show native pickers anchored to a button's screen rect and write each choice into a
 * value label or into the selected date or time. ButtonOkPressed reads those back, joins the date
 * from selectedDate with the time from selectedTime, and passes the reading to
 * BluetoothManager.AddMeasurement, which may still drop it as out of range.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DataEntryControl : MonoBehaviour
{
	public GameObject addMeasurementDialog;
		
	public Text titleText;
	
	public Button systolicButton;
	public Text systolicText;
	public Text systolicValueText;
	
	public Button diastolicButton;
	public Text diastolicText;
	public Text diastolicValueText;
	
	public Button heartRateButton;
	public Text heartRateText;
	public Text heartRateValueText;
	
	public Button dateButton;
	public Text dateText;
	public Text dateValueText;
	
	public Button timeButton;
	public Text timeText;
	public Text timeValueText;
	
	public Text okText;
	public Text cancelText;
	
	public InputField day;
	public InputField month;
	public InputField year;
	
	public InputField hour;
	public InputField minute;
	
	/// <summary>
	/// Kept apart because each picker returns a full DateTime; only the date part of one and the
	/// time part of the other are used.
	/// </summary>
	private System.DateTime selectedDate;
	private System.DateTime selectedTime;
	
	public static DataEntryControl instance;
	
	// Use this for initialization
	void Start ()
	{
		// Set in Start, so it is null for any caller that runs earlier.
		instance = this;
	}
	
	/// <summary>
	/// Each label must carry a CoreUITextSetter, otherwise GetComponent returns null and the
	/// ReloadTerm call throws.
	/// </summary>
	public void RefreshTexts()
	{
		dateText.GetComponent<CoreUITextSetter>().ReloadTerm();
		timeText.GetComponent<CoreUITextSetter>().ReloadTerm();
		titleText.GetComponent<CoreUITextSetter>().ReloadTerm();
		systolicText.GetComponent<CoreUITextSetter>().ReloadTerm();
		diastolicText.GetComponent<CoreUITextSetter>().ReloadTerm();
		heartRateText.GetComponent<CoreUITextSetter>().ReloadTerm();
		okText.GetComponent<CoreUITextSetter>().ReloadTerm();
		cancelText.GetComponent<CoreUITextSetter>().ReloadTerm();
	}

	public void OpenAddMeasurementDialog()
	{

		// Starting from the current moment means that pressing OK without picking saves the
		// reading at the present date and time.
		SetDateText(DateTime.Now);
		SetTimeText(DateTime.Now);
		selectedDate = DateTime.Now;
		selectedTime = DateTime.Now;

        addMeasurementDialog.SetActive(true);

		Debug.Log (GetUIRect(dateButton.gameObject));
	}
	
	public void CloseAddMeasurementDialog()
	{
		addMeasurementDialog.SetActive(false);
	}
	
	public void PickDate()
	{
		NativePicker.Instance.ShowDatePicker(GetUIRect(dateButton.gameObject),
			NativePicker.DateTimeForDate(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day),
			delegate (long val)
			{
			SetDateText(NativePicker.ConvertToDateTime(val));
			selectedDate = NativePicker.ConvertToDateTime(val);
			},
			delegate ()
			{
			});
	}
	
	public void PickTime()
	{
		NativePicker.Instance.ShowTimePicker(GetUIRect(timeButton.gameObject),
			NativePicker.DateTimeForTime(System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second),
			delegate (long val)
			{
			SetTimeText(NativePicker.ConvertToDateTime(val));
			selectedTime = NativePicker.ConvertToDateTime(val);
			},
			delegate ()
			{
			});
	}
	
	public void PickSystolicValue()
	{
		// Entry i shows 90 + i, covering 90 to 189, so the callback adds 90 back to the chosen
		// index; the start index 30 shows 120.
		string[] systolicArray = new string[100];
		for(int i = 90; i < 190; i++)
		{
			systolicArray[i-90] = i.ToString();
		}
		NativePicker.Instance.ShowCustomPicker(GetUIRect(dateButton.gameObject),
			                                       systolicArray,
			                                       30,
			                                       delegate (long val)
			                                       {
			systolicValueText.text = (90 + val).ToString();
			},
			                                       delegate ()
			                                       {
			});
	}
	
	public void PickDiastolicValue()
	{
		// Same scheme: 60 to 159, with start index 20 showing 80.
		string[] diastolicArray = new string[100];
		for(int i = 60; i < 160; i++)
		{
			diastolicArray[i-60] = i.ToString();
		}
		NativePicker.Instance.ShowCustomPicker(GetUIRect(dateButton.gameObject),
			                                       diastolicArray,
			                                       20,
			                                       delegate (long val)
			                       {
			diastolicValueText.text = (60 + val).ToString();
			},
			                                       delegate ()
			                       {
			});
	}
	
	public void PickHeartRateValue()
	{
		// Same scheme: 40 to 179, with start index 25 showing 65.
		string[] heartRateArray = new string[140];
		for(int i = 40; i < 180; i++)
		{
			heartRateArray[i-40] = i.ToString();
		}
		NativePicker.Instance.ShowCustomPicker(GetUIRect(dateButton.gameObject),
			                                       heartRateArray,
			                                       25,
			                                       delegate (long val)
			                                       {
			heartRateValueText.text =  (40 + val).ToString();
			},
			                                       delegate ()
			                                       {
			});
	}

	public void ButtonOkPressed()
	{
		BloodPressureMeasurement bpm = new BloodPressureMeasurement();
		// The seconds also come from selectedTime.
		bpm.timeStamp = new DateTime(selectedDate.Year,selectedDate.Month,selectedDate.Day,selectedTime.Hour,selectedTime.Minute,selectedTime.Second);
		// float.Parse throws FormatException if a label holds non-numeric text, and the dialog
		// then stays open.
		bpm.systolic = float.Parse(systolicValueText.text);
		bpm.diastolic = float.Parse(diastolicValueText.text);
		bpm.pulseRate = float.Parse(heartRateValueText.text);
		BluetoothManager.instance.AddMeasurement(bpm);
		CloseAddMeasurementDialog();
	}
	
	/// <summary>
	/// Converts the element's world corners to a rect whose y is measured from the top of the
	/// screen. The corners come bottom-left, top-left, top-right, bottom-right, so with a screen
	/// height of 1920, a bottom of 400 and a top of 520, y is 1520 and height is 120.
	/// </summary>
	private Rect GetUIRect(GameObject go)
	{
		Rect result = new Rect();
		
		Vector3[] c = new Vector3[4];
		go.GetComponent<RectTransform>().GetWorldCorners(c);
		result.x = c[0].x;
		result.y = Screen.height-c[0].y;
		result.width = c[2].x-c[0].x;
		result.height = c[1].y-c[0].y;
		return result;
	}
	
	private void SetDateText(System.DateTime date)
	{
		// The day is not zero-padded, and the month text comes from MonthFactory.
		dateValueText.text = date.Day.ToString() + " " + MonthFactory.GetMonth(date.Month) + " " + date.Year.ToString();
	}
	
	private void SetTimeText(System.DateTime time)
	{
		string hour = time.Hour.ToString();
		string minute = time.Minute.ToString();
		
		// Pads each part to two digits, so 9:05 shows as 09:05.
		if(hour.Length == 1)
			hour = "0" + hour;

		if(minute.Length == 1)
			minute = "0" + minute;

		timeValueText.text = hour + ":" + minute;
	}
}
