using System;
using System.Xml.Serialization;

/// <summary>
/// One blood pressure reading: systolic and diastolic pressure in mmHg, pulse rate per minute and
/// the time it was taken. Readings sort by their time stamp, oldest first.
/// </summary>
public class BloodPressureMeasurement : IComparable<BloodPressureMeasurement> {

	[XmlAttribute("Systolic")]
	public float systolic;

	[XmlAttribute("Diastolic")]
	public float diastolic;

	[XmlAttribute("PulseRate")]
	public float pulseRate;

	[XmlAttribute("TimeStamp")]
	public DateTime timeStamp;

	public BloodPressureMeasurement() {
		timeStamp = DateTime.Now;
	}

	/// <summary>
	/// Reads a Blood Pressure Measurement characteristic (0x2A35): flags, then systolic, diastolic
	/// and mean arterial pressure as SFLOAT; a time stamp follows when flag bit 1 is set and the
	/// pulse rate when flag bit 2 is set. Without a time stamp the reading is taken as made now.
	/// </summary>
	public BloodPressureMeasurement(byte[] data) : this() {
		byte flags = data [0];
		systolic = GetSFloat (data, 1);
		diastolic = GetSFloat (data, 3);
		// bytes 5 and 6 hold the mean arterial pressure, which is not kept
		int offset = 7;

		if ((flags & 0x02) != 0) {
			int year = data [offset] | (data [offset + 1] << 8);
			timeStamp = new DateTime (year, data [offset + 2], data [offset + 3], data [offset + 4], data [offset + 5], data [offset + 6]);
			offset += 7;
		}

		if ((flags & 0x04) != 0) {
			pulseRate = GetSFloat (data, offset);
		}
	}

	/// <summary>
	/// IEEE-11073 16-bit SFLOAT, little-endian: 12-bit signed mantissa, 4-bit signed exponent (base 10).
	/// </summary>
	private static float GetSFloat(byte[] data, int offset) {
		int raw = data [offset] | (data [offset + 1] << 8);

		switch (raw) {
		case 0x07FF: // NaN
		case 0x0800: // NRes
		case 0x0801: // reserved
			return float.NaN;
		case 0x07FE:
			return float.PositiveInfinity;
		case 0x0802:
			return float.NegativeInfinity;
		}

		int mantissa = raw & 0x0FFF;
		if (mantissa >= 0x0800)
			mantissa -= 0x1000;
		int exponent = raw >> 12;
		if (exponent >= 0x8)
			exponent -= 0x10;

		return (float)(mantissa * Math.Pow (10, exponent));
	}

	public int CompareTo(BloodPressureMeasurement other) {
		return timeStamp.CompareTo (other.timeStamp);
	}

	/// <summary>
	/// Day and month as the chart's axis shows them, e.g. "24.12."
	/// </summary>
	public string GetDateLabel() {
		return timeStamp.Day + "." + timeStamp.Month + ".";
	}

	/// <summary>
	/// Hours and minutes, both two digits, e.g. "09:05"
	/// </summary>
	public string GetTimeLabel() {
		return timeStamp.Hour.ToString ("00") + ":" + timeStamp.Minute.ToString ("00");
	}

	public override string ToString() {
		return timeStamp + " systolic: " + systolic + " diastolic: " + diastolic + " pulse rate: " + pulseRate;
	}
}
