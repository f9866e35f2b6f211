/*
 * Holds display strings and numeric values for five purchases, matched by index across the two
 * arrays.
 */
using UnityEngine;

public class InAppPrices : MonoBehaviour {

	public static string[] priceStrings = new string[] {"0,99 $","0,89 $","0,99 $","0,99 $","9,99 $"};
	public static float[] prices = new float[] {0.99f,0.89f,0.99f,0.99f,9.99f};
}
