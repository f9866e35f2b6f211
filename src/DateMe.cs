using System;
using System.Globalization;
using UnityEngine;

public class DateMe : MonoBehaviour
{
    public void Start()
    {
        string cultureInfo = CultureInfo.CurrentCulture.EnglishName;
        Debug.Log(cultureInfo);
        IFormatProvider cultureThree = CultureInfo.CurrentCulture;
        Debug.Log(Convert.ToDateTime("2009/12/24", cultureThree).ToString());
    }
}
