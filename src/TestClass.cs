/*
 * Round-trips three measurements with diastolic 80, 90 and 100 through
 * BloodPressureMeasurementContainer. On Start it saves them as test.xml under
 * Application.persistentDataPath, loads the file back, and logs the count and each diastolic
 * value.
 */
using UnityEngine;

public class TestClass : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Test();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void Test()
	{
		var newCon = new BloodPressureMeasurementContainer();
		var newMeasurement = new BloodPressureMeasurement();
		newMeasurement.diastolic = 80;
		newCon.Add(newMeasurement);

		newMeasurement = new BloodPressureMeasurement();
		newMeasurement.diastolic = 90;
		newCon.Add(newMeasurement);

		newMeasurement = new BloodPressureMeasurement();
		newMeasurement.diastolic = 100;
		newCon.Add(newMeasurement);

		var path = System.IO.Path.Combine(Application.persistentDataPath, "test.xml");
		newCon.Save(path);

		var test = BloodPressureMeasurementContainer.Load(path);

		Debug.Log("COUNT: " + test.bloodPressureMeasurements.Count);
		foreach (var item in test.bloodPressureMeasurements)
		{
			Debug.Log(item.diastolic);
		}


	}

}
