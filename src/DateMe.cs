/*
 * On start, logs the current culture's English name and a fixed date string parsed with that
 * culture's formats.
 */
using System;
using System.Globalization;
using UnityEngine;

public class DateMe : MonoBehaviour
{
    public void Start()
    {
        string cultureName = CultureInfo.CurrentCulture.EnglishName;
        Debug.Log(cultureName);
        IFormatProvider culture = CultureInfo.CurrentCulture;
        Debug.Log(Convert.ToDateTime("2009/12/24", culture).ToString());
    }
}
