/*
 * Editor helper that fills the blood pressure chart with random readings without touching stored
 * data. A rightward mouse drag of more than 60 pixels between two frames, or the Z key, calls
 * CreateTestData, which builds 180 readings and hands them straight to BloodPressurePainter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class BluetoothTester : MonoBehaviour {

    private List<BloodPressureMeasurement> measurements;
    private bool isDone;
    private float xPos;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // xPos is 0 while no button is held, so the first held frame records the starting
            // position.
            if (xPos == 0)
            {
                xPos = Input.mousePosition.x;
            }

            // Moving from x 100 to x 170 gives -70, which triggers. Because xPos is updated every
            // frame, the 60 pixels must be covered between two frames.
            if (xPos - Input.mousePosition.x < -60)
            {

                CreateTestData();
            }

            xPos = Input.mousePosition.x;
        }
        else
        {
            xPos = 0;
        }
        if (Time.time > 1 && !isDone)
        {


            isDone = true;
        }

        if (Input.GetKeyDown("z"))
        {
            CreateTestData();
        }

    }

    private void CreateTestData()
    {

        measurements = new List<BloodPressureMeasurement>();
        DateTime dateTime = DateTime.Now;
        // Starts at 9:00 today and steps back 12 or 13 hours per reading, because Random.Range
        // with ints excludes its upper bound.
        dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 9, 00, 00);
        int sysBase = 150;
        int diaBase = 110;

        for (int i = 0; i < 180; i++)
        {
            BloodPressureMeasurement bpm = new BloodPressureMeasurement();
            bpm.systolic = UnityEngine.Random.Range(115, sysBase);
            bpm.diastolic = UnityEngine.Random.Range(70, diaBase);
            bpm.pulseRate = UnityEngine.Random.Range(60, 75);
            bpm.timeStamp = dateTime;

            // With integer division, i % 5 / 4 is 1 only when i % 5 is 4, so both upper bounds
            // rise by 1 every fifth reading: 36 over the run, taking sysBase from 150 to 186.
            sysBase += i % 5 / 4;
            diaBase += i % 5 / 4;

            measurements.Add(bpm);
            dateTime = dateTime.AddHours(UnityEngine.Random.Range(-13, -11));
        }

        // Readings are generated newest first, so sorting puts them in the measurement type's
        // order before painting.
        measurements.Sort();
        BloodPressurePainter.PaintBloodPressure(measurements);
    }

}
