/*
 * Converts arrays, colors and vectors to and from comma-separated text, and checks e-mail address
 * syntax. The color and vector string parsers build on StringToIntArray and StringToFloatArray,
 * and fall back to a default value with a low-level warning when too few numbers come back. The
 * FromString extensions instead strip labels and brackets and call float.Parse, so bad input
 * throws instead of falling back.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class StringSupplier
{
	/// <summary>
	/// Filled in through ValidateEmailAddress's out parameter. VALID is the starting value and is
	/// kept only if every check passes.
	/// </summary>
	public enum EmailValidationResult {
		VALID,
		EMPTY,
		NO_AT_SYMBOL,
		NO_LOCAL_PART,
		NO_DOMAIN_PART,
		NO_DOT_IN_DOMAIN_PART,
		DOT_AT_LOCAL_PART_START,
		DOT_AT_LOCAL_PART_END,
		DOT_AT_DOMAIN_PART_START,
		DOT_AT_DOMAIN_PART_END,
		MULTIPLE_AT_SYMBOLS,
		MULTIPLE_POINTS_CONSECUTIVELY,
		INVALID_CHARACTER_IN_LOCAL_PART,
		INVALID_CHARACTER_IN_DOMAIN_PART,
	}

	/// <summary>
	/// Two nulls count as equal, and one null never equals a string.
	/// </summary>
	public static bool CheckStringsEqual(string a, string b)
	{
		if (a == null && b == null)
		{
			return true;
		}
		if (a == null || b == null)
		{
			return false;
		}
		return a.Equals(b);
	}

	#region ArrayToString and StringToArray
	/// <summary>
	/// The last element is appended outside the loop so there is no trailing comma: {1, 2, 3}
	/// becomes "1,2,3". Null and empty arrays both give an empty string.
	/// </summary>
	public static string ArrayToString(int[] intArray)
	{
		if (intArray == null || intArray.Length == 0)
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < intArray.Length - 1; i++)
		{
			builder.Append(intArray[i]).Append(",");
		}
		builder.Append(intArray[intArray.Length - 1]);
		return builder.ToString();
	}

	/// <summary>
	/// Splits on commas only. A part that fails to parse logs a warning and keeps the 0 that
	/// TryParse writes, so "1,,3" yields {1, 0, 3}. An empty string yields {0} rather than an empty
	/// array, and null returns null.
	/// </summary>
	public static int[] StringToIntArray(string arrayString)
	{
		if (arrayString == null) 
		{
			Debugger.LogWarningMedium("no string to split");
			return null;
		}
		string[] parts = arrayString.Split(',');
		int count = parts.Length;
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			if (!int.TryParse(parts[i], out array[i]))
			{
				Debugger.LogWarningMedium("string '" + parts[i] + "' could not be parsed as int");
			}
		}
		return array;
	}

	/// <summary>
	/// Invariant culture keeps a dot as the decimal separator, so StringToFloatArray reads the text
	/// back on any system locale.
	/// </summary>
	public static string ArrayToString(float[] floatArray)
	{
		if (floatArray == null || floatArray.Length == 0)
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < floatArray.Length - 1; i++)
		{
			builder.Append(floatArray[i].ToString(CultureInfo.InvariantCulture)).Append(",");
		}
		builder.Append(floatArray[floatArray.Length - 1].ToString(CultureInfo.InvariantCulture));
		return builder.ToString();
	}

	/// <summary>
	/// Same rules as StringToIntArray, with each part parsed as an invariant-culture float.
	/// </summary>
	public static float[] StringToFloatArray(string arrayString)
	{
		if (arrayString == null)
		{
			Debugger.LogWarningMedium("no string to split");
			return null;
		}
		string[] parts = arrayString.Split(',');
		int count = parts.Length;
		float[] array = new float[count];
		for (int i = 0; i < count; i++)
		{
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out array[i]))
			{
				Debugger.LogWarningMedium("string '" + parts[i] + "' could not be parsed as float");
			}
		}
		return array;
	}
	#endregion

	#region Color
	/// <summary>
	/// Removes "RGBA", parentheses, spaces and every 'f' before splitting, then parses four
	/// components as given, with no scaling or clamping. It throws if fewer than four parts remain.
	/// The receiver is a struct copy, so callers must use the returned color.
	/// </summary>
	public static Color FromString(this Color color, string value)
	{
		string[] tempRGBA = value.Replace("RGBA", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty).Replace("f", string.Empty).Split(',');
		color.r = float.Parse(tempRGBA[0]);
		color.g = float.Parse(tempRGBA[1]);
		color.b = float.Parse(tempRGBA[2]);
		color.a = float.Parse(tempRGBA[3]);
		return color;
	}

	/// <summary>
	/// Same parsing as FromString, but each component is divided by 255, so "RGBA(255, 128, 0,
	/// 255)" gives about (1, 0.502, 0, 1).
	/// </summary>
	public static Color FromString255(this Color color, string value)
	{
		string[] tempRGBA = value.Replace("RGBA", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty).Replace("f", string.Empty).Split(',');
		color.r = float.Parse(tempRGBA[0])/255f;
		color.g = float.Parse(tempRGBA[1])/255f;
		color.b = float.Parse(tempRGBA[2])/255f;
		color.a = float.Parse(tempRGBA[3])/255f;
		return color;
	}

	/// <summary>
	/// The cast truncates, so 0.5 becomes 127 rather than 128, and values outside 0..1 are not
	/// clamped.
	/// </summary>
	public static string ColorToString(Color color) 
	{
		return (int)(color.r * 255f) + "," +
			   (int)(color.g * 255f) + "," +
			   (int)(color.b * 255f) + "," +
			   (int)(color.a * 255f);
	}

	/// <summary>
	/// Reads ColorToString's format and needs at least four integers, ignoring any extra.
	/// "127,0,0,255" gives (0.498, 0, 0, 1). Unparsable parts count as 0, so only null or too few
	/// parts fall back to gray.
	/// </summary>
	public static Color StringToColor(string colorString) 
	{
		int[] intArray = StringToIntArray(colorString);
		if (intArray != null && intArray.Length > 3) 
		{
			return new Color(intArray[0]/255f,
				intArray[1]/255f,
				intArray[2]/255f,
				intArray[3]/255f);
		}
		
		Debugger.LogWarningLow("string '" + colorString + "' could not be converted to Color, returning Color.gray");
		return Color.gray;
	}
	#endregion
	
	#region Vectors
	public static Vector2 FromString(this Vector2 vector, string value)
	{
		string[] tempVector = value.Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty).Replace("f", string.Empty).Split(',');
		Debug.Log(tempVector[0]);
		Debug.Log(tempVector[1]);
		vector.x = float.Parse(tempVector[0]);
		vector.y = float.Parse(tempVector[1]);
		return vector;
	}
	
	public static string Vector2ToString(Vector2 vector) 
	{
		return vector.x.ToString(CultureInfo.InvariantCulture) + "," + vector.y.ToString(CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Needs at least two numbers, and extra ones are ignored. "3" or null falls back to
	/// Vector2.one.
	/// </summary>
	public static Vector2 StringToVector2(string vectorString) 
	{
		float[] floatArray = StringToFloatArray(vectorString);
		if (floatArray != null && floatArray.Length > 1) 
		{
			return new Vector2(floatArray[0], floatArray[1]);
		}
		
		Debugger.LogWarningLow("string '" + vectorString + "' could not be converted to Vector2, returning Vector2.one");
		return Vector2.one;
	}

	/// <summary>
	/// "(1.5f, 2, 3)" parses as (1.5, 2, 3). Fewer than three parts throws.
	/// </summary>
	public static Vector3 FromString(this Vector3 vector, string value)
	{
		string[] tempVector = value.Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty).Replace("f", string.Empty).Split(',');
		vector.x = float.Parse(tempVector[0]);
		vector.y = float.Parse(tempVector[1]);
		vector.z = float.Parse(tempVector[2]);
		return vector;
	}
	
	public static string Vector3ToString(Vector3 vector) 
	{
		return vector.x.ToString(CultureInfo.InvariantCulture) + "," + vector.y.ToString(CultureInfo.InvariantCulture) + "," + vector.z.ToString(CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Two numbers are read as a point with z = 0, and three or more use the first three. One
	/// number, an empty string (which parses as a single 0) or null returns Vector3.one.
	/// </summary>
	public static Vector3 StringToVector3(string vectorString) 
	{
		float[] floatArray = StringToFloatArray(vectorString);
		if (floatArray != null) 
		{
			if (floatArray.Length == 2) 
			{
				return new Vector3(floatArray[0], floatArray[1], 0);
			}
			
			if (floatArray.Length > 2) 
			{
				return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
			}
		}
		
		Debugger.LogWarningLow("string '" + vectorString + "' could not be converted to Vector3, returning Vector3.one");
		return Vector3.one;
	}
	#endregion
	
	#region E-Mail
	public static bool ValidateEmailAddress(string address)
	{
		EmailValidationResult dummyResult;
		char dummyInvalidCharacter;
		return ValidateEmailAddress(address, out dummyResult, out dummyInvalidCharacter);
	}
	/// <summary>
	/// Checks run in a fixed order and the first failure wins, so "a..b@c" reports
	/// MULTIPLE_POINTS_CONSECUTIVELY even though its domain also lacks a dot. invalidCharacter
	/// stays (char)0 unless a character check fails.
	/// </summary>
	public static bool ValidateEmailAddress(string address, out EmailValidationResult validationResult, out char invalidCharacter)
	{
		invalidCharacter = (char)0;
		validationResult = EmailValidationResult.VALID;
		if (string.IsNullOrEmpty(address))
		{
			validationResult = EmailValidationResult.EMPTY;
			return false;
		}

		int atSymbolIndex = address.IndexOf("@");

		if(atSymbolIndex == -1){
			validationResult = EmailValidationResult.NO_AT_SYMBOL;
			return false;
		}
		if(atSymbolIndex == 0){
			validationResult = EmailValidationResult.NO_LOCAL_PART;
			return false;
		}
		if(atSymbolIndex == address.Length - 1){
			validationResult = EmailValidationResult.NO_DOMAIN_PART;
			return false;
		}
		
		if(address.IndexOf("..") != -1)
		{
			validationResult = EmailValidationResult.MULTIPLE_POINTS_CONSECUTIVELY;
			return false;
		}
		
		string localPart = address.Substring(0, atSymbolIndex);
		string domainPart = address.Substring(atSymbolIndex + 1);

		if(localPart.IndexOf("@") != -1 ) {
			validationResult = EmailValidationResult.MULTIPLE_AT_SYMBOLS;
			return false;
		}
		if(domainPart.IndexOf("@") != -1) {
			validationResult = EmailValidationResult.MULTIPLE_AT_SYMBOLS;
			return false;
		}

		if(localPart.IndexOf(".") == 0){
			validationResult = EmailValidationResult.DOT_AT_LOCAL_PART_START;
			return false;
		}
		// The local part is non-empty here because '@' is not at index 0. With no dot, LastIndexOf
		// returns -1 and the check passes.
		if(localPart.LastIndexOf(".") == localPart.Length - 1) {
			validationResult = EmailValidationResult.DOT_AT_LOCAL_PART_END;
			return false;
		}

		// Only the domain needs a dot: "x@example" fails here, while a dotless local part is
		// accepted.
		int domainDotIndex = domainPart.IndexOf(".");
		if(domainDotIndex == -1) {
			validationResult = EmailValidationResult.NO_DOT_IN_DOMAIN_PART;
			return false;
		}
		if(domainDotIndex == 0) {
			validationResult = EmailValidationResult.DOT_AT_DOMAIN_PART_START;
			return false;
		}
		if(domainPart.LastIndexOf(".") == domainPart.Length - 1) {
			validationResult = EmailValidationResult.DOT_AT_DOMAIN_PART_END;
			return false;
		}

		for(int index = 0; index < localPart.Length; index++) {
			if(!IsValidEmailCharacter(localPart[index], true)){
				validationResult = EmailValidationResult.INVALID_CHARACTER_IN_LOCAL_PART;
				invalidCharacter = localPart[index];
				return false;
			}
		}
		for(int index = 0; index < domainPart.Length; index++) {
			if(!IsValidEmailCharacter(domainPart[index], false)) {
				validationResult = EmailValidationResult.INVALID_CHARACTER_IN_DOMAIN_PART;
				invalidCharacter = domainPart[index];
				return false;
			}
		}

	    return true;
	}

	public static bool IsValidEmailCharacter(char character, bool isInLocalPart) {
		int asciiValue = character;
		if (asciiValue > 0x3F && asciiValue < 0x5B) {// A - Z
			return true;
		}
		if (asciiValue > 0x60 && asciiValue < 0x7B) {// a - z
			return true;
		}
		if (asciiValue > 0x2F && asciiValue < 0x3A) {// 0 - 9
			return true;
		}
		if (asciiValue == 0x2D || asciiValue == 0x2E) {// -.
			return true;
		}
		if (isInLocalPart) {
			if(asciiValue == 0x21 ||
				asciiValue > 0x22 && asciiValue < 0x28 ||
				asciiValue > 0x5D && asciiValue < 0x61 ||
				asciiValue > 0x7A && asciiValue < 0x7F ||
				asciiValue == 0x2A || asciiValue == 0x2B || asciiValue == 0x2F || asciiValue == 0x3D || asciiValue == 0x3F) { // !#$%&'*+-/=?
				return true;
			}
		}
		return false;
	}
	#endregion
}
