/*
 * Owns the app's Bluetooth session and the current user's stored readings. Start picks a platform
 * bridge and starts it. When the adapter reports it is powered on, a scan runs, and
 * DiscoveredDevice connects to the first cuff and heart rate strap it recognises by advertised
 * name. Characteristic discovery then subscribes to measurement data and remembers the service
 * used for the start and stop commands, and every value notification comes back through
 * DidUpdateCharacteristicValueAction, which routes it by device ID. Finished cuff readings and
 * hand-entered ones are added to the container, saved to the per-user XML file at path and handed
 * to BloodPressurePainter, so GetMeasurements or SetUser must run before anything saves.
 */
using UnityEngine;
using System;
using System.IO;
using System.Timers;
using startechplus.ble;

public class BluetoothManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach it from their Start onward; a second instance would
	/// replace it.
	/// </summary>
	public static BluetoothManager instance;
	private bool isStarting = true;
	/// <summary>
	/// Loaded from the DeviceID preference in Start, replaced by the first matching cuff found in a
	/// scan, and set to "0" after a manual disconnect; cuff notifications are recognised by
	/// comparing against it.
	/// </summary>
	private string bloodPressureDeviceID;
	private string heartRateDeviceID;
	/// <summary>
	/// Service of the start/stop command characteristic, captured in
	/// DiscoveredCharacteristicAction; StartMeasurement and StopMeasurement both write through it.
	/// </summary>
	private string starterService = String.Empty;
	
	private IBleBridge bleBridge;
	private BloodPressureMeasurementContainer bpmContainer;
	/// <summary>
	/// The per-user XML file that every save writes to; GetMeasurements sets it.
	/// </summary>
	private string path;
	
	/// <summary>
	/// Frame countdown for a deferred repaint: -1 is idle, and setting it to 2 makes Update paint
	/// on the third frame after that.
	/// </summary>
	private int paintCounter = -1;
	/// <summary>
	/// Once set, later scan results of the same kind are ignored, and isBloodPressureDeviceFound
	/// also stops StateUpdateAction from scanning again.
	/// </summary>
	private bool isBloodPressureDeviceFound;
	private bool isHeartRateDeviceFound;
	private bool paintLoadedValues = false;
	private bool isHeartRateDeviceConnected;

	// Dummy Date
	private DateTime dummyDate = new DateTime(2015, 8, 15, 12, 0, 0);
	
	
	
	/// <summary>
	/// UI hooks that DiscoveredDevice, ConnectedPeripheralAction and DisconnectedPeripheralAction
	/// invoke directly, so each one these events reach needs a handler attached beforehand.
	/// </summary>
	public static Action callBackForScanStartedSuccessfully;
	public static Action callBackForScanStartedWithError;
	public static Action<String, String> callBackForFoundDevice;
	public static Action<String> callBackForDeviceConnected;
	public static Action<String> callBackForDeviceDisconnectedManually;
	public static Action<String> callBackForDeviceDisconnectedWithError;

	
	public void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		// "none" marks that no cuff has been saved yet; ConnectBloodPressureDevice refuses to
		// connect with it.
		bloodPressureDeviceID = PlayerPrefs.GetString("DeviceID","none");
		Debug.Log("Bluetooth starting with device id: " + bloodPressureDeviceID);

		// Only iOS and Android get a real bridge; the editor and every other platform use
		// DummyBleBridge.
		switch (Application.platform) 
		{
		case RuntimePlatform.IPhonePlayer:
			bleBridge = new iOSBleBridge();
			break;
		case RuntimePlatform.Android:
			bleBridge = new AndroidBleBridge();
			break;
		default:
			bleBridge = new DummyBleBridge();
			break;
		}
		
		
		// Registers the adapter callbacks only; the scan itself starts later, from
		// StateUpdateAction.
		bleBridge.Startup(true, StartupAction, ErrorAction, StateUpdateAction, DidUpdateRssiAction);
		
		
		
	}
	
	/// <summary>
	/// Picks the file for user id, then loads it or starts a new one: an id of 1 or lower uses
	/// measurements.xml, and id 3 uses measurements-3.xml.
	/// </summary>
	public void GetMeasurements(int id)
	{
		string fileName = "measurements";
		if(id>1)
			fileName += "-" + id;
			
		fileName += ".xml";
	
		path = Path.Combine(Application.persistentDataPath, fileName);
		
		// IsMeasurements is one flag shared by all users. A missing file for this user forces a
		// fresh container even when the flag is 1, and a flag of 0 replaces an existing file with
		// a fresh one.
		int isMeasurements = PlayerPrefs.GetInt("IsMeasurements",0);
		if(!File.Exists(path))
			isMeasurements = 0;
		
		if(isMeasurements == 0)
		{
			Debug.Log("Creating a new Measurement Container...");
			// A fresh container always starts with one placeholder reading that has a fixed early
			// timestamp and default values, and it is saved at once so the file exists on the next
			// call.
			this.bpmContainer = new BloodPressureMeasurementContainer();
			BloodPressureMeasurement bpmBegin = new BloodPressureMeasurement();
			bpmBegin.timeStamp = new DateTime(2000,1,1);
			bpmContainer.bloodPressureMeasurements.Add(bpmBegin);
			BloodPressurePainter.SetMeasurements(bpmContainer.bloodPressureMeasurements);
			this.bpmContainer.Save(path);
			PlayerPrefs.SetInt("IsMeasurements",1);
		}
		else
		{
			this.bpmContainer = BloodPressureMeasurementContainer.Load(path);
			paintLoadedValues = true;
			Debug.Log("Container after loading " + bpmContainer.bloodPressureMeasurements.Count);
			foreach(BloodPressureMeasurement bpm in bpmContainer.bloodPressureMeasurements)
			{
				Debug.Log(bpm);
			}
			BloodPressurePainter.SetMeasurements(bpmContainer.bloodPressureMeasurements);
		}
	}
	
	/// <summary>
	/// Switches users: GetMeasurements rebuilds path and loads that user's file, then ScheduleRepaint
	/// schedules a repaint a few frames later.
	/// </summary>
	public void SetUser(int id)
	{
	// set id for which measurements file should be loaded
		string fileName = "measurements";
		if(id>1)
			fileName += "-" + id;
			
		fileName += ".xml";
	
		path = Path.Combine(Application.persistentDataPath, fileName);
		GetMeasurements(id);
		
		// tell painter to refresh content
		ScheduleRepaint();
	}
	
	/// <summary>
	/// Replaces the current user's readings with a single placeholder and overwrites the file at
	/// path, so path must already be set.
	/// </summary>
	public void ClearMeasurements()
	{
		this.bpmContainer = new BloodPressureMeasurementContainer();
		BloodPressureMeasurement bpmBegin = new BloodPressureMeasurement();
		bpmBegin.timeStamp = new DateTime(2000,1,1);
		bpmContainer.bloodPressureMeasurements.Add(bpmBegin);
		this.bpmContainer.Save(path);
		BloodPressurePainter.SetMeasurements(bpmContainer.bloodPressureMeasurements);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Counts down one step per frame; at zero it repaints once and drops to -1, where it stays
		// until something sets it again.
		if(paintCounter > 0)
			paintCounter --;
		else if(paintCounter == 0)
		{
			BloodPressurePainter.PaintBloodPressure ();
			paintCounter --;
		}
	
	}
	
	/// <summary>
	/// Round-trips three readings through test.xml and logs what loads back; index 2 exists because
	/// three readings were just added.
	/// </summary>
	private void Test()
	{

		BloodPressureMeasurement bpm = new BloodPressureMeasurement();
		bpm.diastolic = 180;
		bpmContainer.Add (bpm);
		bpm = new BloodPressureMeasurement();
		bpmContainer.Add (bpm);
		bpm = new BloodPressureMeasurement();
		bpmContainer.Add (bpm);

		string path = Path.Combine(Application.persistentDataPath, "test.xml");
		bpmContainer.Save(path);
		
		BloodPressureMeasurementContainer bpmCold = BloodPressureMeasurementContainer.Load (path);
		
		Debug.Log ("COUNT: " + bpmCold.bloodPressureMeasurements.Count);
		Debug.Log ("dia: " + bpmCold.bloodPressureMeasurements[2].diastolic); 
		foreach(BloodPressureMeasurement bp in bpmCold.bloodPressureMeasurements)
		{
			Debug.Log (bp.timeStamp.Year);
		}
	}
	
	public void Scan()
	{
		Debug.Log("Applicaton: Scanning for ble devices...");
		// we have to set null in parameter to get all devices, so the "bridge" can send the name andd device-id to the "manager"
		bleBridge.ScanForPeripheralsWithServiceUUIDs(null, DiscoveredDevice);
	}
	
	/// <summary>
	/// Sets the cuff ID before connecting, so ConnectedPeripheralAction recognises this device as
	/// the cuff and persists its ID.
	/// </summary>
	public void ConnectDevice(String address)
	{// this function is used if an address of a bluetooth device is known
		bloodPressureDeviceID = address;
		Debug.Log("Application: trying to connect...");
		bleBridge.ConnectToPeripheralWithIdentifier(address, ConnectedPeripheralAction, DiscoveredServiceAction, DiscoveredCharacteristicAction, DiscoveredDescriptorAction, DisconnectedPeripheralAction);
	}
	
	public void ConnectBloodPressureDevice()
	{// this function connects to a blood pressure device with a known ID
		if(bloodPressureDeviceID!=null && !bloodPressureDeviceID.Equals("none"))
		{
			Debug.Log("Application: trying to connect...");
			bleBridge.ConnectToPeripheralWithIdentifier(bloodPressureDeviceID, ConnectedPeripheralAction, DiscoveredServiceAction, DiscoveredCharacteristicAction, DiscoveredDescriptorAction, DisconnectedPeripheralAction);
		}
		else
		{
			Debug.Log("Applicaton: device not found...");
		}
	}
	
	public void ConnectHeartRateDevice()
	{// this function connects to a heart rate device with a known ID
		if(heartRateDeviceID!=null && !heartRateDeviceID.Equals("none"))
		{
			Debug.Log("Application: trying to connect to heart rate monitor...");
			bleBridge.ConnectToPeripheralWithIdentifier(heartRateDeviceID, ConnectedPeripheralAction, DiscoveredServiceAction, DiscoveredCharacteristicAction, DiscoveredDescriptorAction, DisconnectedPeripheralAction);
		}
		else
		{
			Debug.Log("Applicaton: device was not found...");
		}
	}

	
	private bool isDisconnecting = false;
	/// <summary>
	/// The flag is set after the request and read by DisconnectedPeripheralAction to tell a
	/// requested disconnect from a lost link.
	/// </summary>
	public void Disconnect(String address)
	{
		Debug.Log("Application: trying to disconnect device " + address);
		bleBridge.DisconnectFromPeripheralWithIdentifier(address, DisconnectedPeripheralAction);

		isDisconnecting = true;
	}


	private void StateUpdateAction(String state)
	{
		Debug.Log("Adapter: State Update = " + state);
		// This is an exact match on the bridge's state text; any other state is only logged.
		if(state.Equals("Powered On"))
		{
			if(!isBloodPressureDeviceFound)
			{
				Scan();
			}
		}
	}

	private void StartupAction()
	{
		Debug.Log("Bridge: Startup");
	}
	
	private void ShutdownAction()
	{
		Debug.Log("Bridge: Shutdown");
	}
	
	private void ErrorAction(String error)
	{
		Debug.Log("Error: " + error);
	}
	
	private void DiscoveredDevice(String peripheralId, String name)
	{
		Debug.Log("Bridge: Discovered Device = " + name + ", " + peripheralId);
		// Names in this first test are skipped before any matching. Each later branch handles only
		// the first device of its kind and sets its found flag, so duplicates in the same scan are
		// ignored.
		if(name.Equals("JT4FA911") || name.Equals("Unknown"))
		{
			Debug.Log ("seems to be equal to: JT4FA911 or Unknown");
		}
		else
		{
			
			if(name.Equals("Beurer BM85") && !isBloodPressureDeviceFound)
			{
				bloodPressureDeviceID = peripheralId;
				
				Debug.Log("connect to device ID: " + bloodPressureDeviceID);
				
				ConnectBloodPressureDevice();		
				isBloodPressureDeviceFound = true;
			}
			else if(name.Equals("MIO GLOBAL-VELO") && !isHeartRateDeviceFound)
			{
				heartRateDeviceID = peripheralId;
				
				Debug.Log("connect to device ID: " + heartRateDeviceID);
				
				ConnectHeartRateDevice();		
				isHeartRateDeviceFound = true;
			}
			else if(name.Equals("BLE HRM") && !isHeartRateDeviceFound)
			{
				heartRateDeviceID = peripheralId;
				
				Debug.Log("connect to device ID: " + heartRateDeviceID);
				
				ConnectHeartRateDevice();		
				isHeartRateDeviceFound = true;
			}
			else if(name.Equals("QardioARM") && !isBloodPressureDeviceFound)
			{

				Debug.Log("found device ID: " + peripheralId);
				
				// This name never connects on its own: it is offered to the UI and connects only
				// if its ID equals the cuff ID saved from an earlier connection. The found flag
				// stays false, so the device can be reported again.
				callBackForFoundDevice(name,peripheralId);
				
				if(peripheralId.Equals(bloodPressureDeviceID))
				{
					ConnectDevice(bloodPressureDeviceID);		
				}

			}
		}

	}

	private void RetrievedConnectedPeripheralAction(String peripheralId, String name)
	{
		Debug.Log("Bridge: Retrieved Device = " + name + ", " + peripheralId);
	}

// ConnectedPeripheralAction gets called if app has connected to a device
	private void ConnectedPeripheralAction(String peripheralId, String name)
	{//store the id of the preferred connected device
		Debug.Log("Bridge: Connected to Device = " + name + ", " + peripheralId);

		// Only the cuff is persisted and reported; a heart rate connection is just logged.
		if(peripheralId.Equals(bloodPressureDeviceID))
		{
			PlayerPrefs.SetString("DeviceID", bloodPressureDeviceID);
			MPB_Control.instance.SetConnection(true);

			callBackForDeviceConnected(peripheralId);
		}
	}

// DisconnectedPeripheralAction gets called if the BLE-device is disconnected
	private void DisconnectedPeripheralAction(String peripheralId, String name)
	{
		// A manual disconnect clears the saved cuff ID so that Start will not reuse it, then
		// resets the flag. Either way the control is told that the link is down.
		if(isDisconnecting)
		{// this is for manual disconnect

			Debug.Log("Bridge: Manually disconnected from device = " + name + ", " + peripheralId);

			callBackForDeviceDisconnectedManually(peripheralId);


			bloodPressureDeviceID = "0";
			PlayerPrefs.SetString("DeviceID", "0");
			isDisconnecting=false;
		}
		else
		{// this informs the app that the connection is suddenly lost

			Debug.Log("Bridge: lost device = " + name + ", " + peripheralId);


			callBackForDeviceDisconnectedWithError(peripheralId);
		}
		MPB_Control.instance.SetConnection(false);

	}

	private void DiscoveredServiceAction(String peripheralId, String service)	
	{// this function is called wenn the mobile device discovers a service of bl ueth device
		Debug.Log("Bridge: Discovered Service = " + service + ", " + peripheralId);
	}

	private void DiscoveredCharacteristicAction(String peripheralId, String service, String characteristic)
		{    //this tells us which characteristics are supported by the device. we want to use 2A35 to get Blood Pressure Measurement Data    
		Debug.Log("Bridge: Discovered Characteristic = " + characteristic + ", " + peripheralId);
		// whenever a blood pressure monitor is connected... 
		if(IsBloodPressureCharacteristic(characteristic))
		{// subscribe to receive new information about blood pressure
			Debug.Log("Application: Subscribing to blood pressure measurement");
			// datastring: "2A35"
			bleBridge.SubscribeToCharacteristicWithIdentifiers(peripheralId, service, characteristic, 
			                                               DidUpdateNotifiationStateForCharacteristicAction, 
			                                               DidUpdateCharacteristicValueAction, false);
		}
		else if(IsHeartRateCharacteristic(characteristic))
		{// subscribe to receive new information about heart rate
			Debug.Log("Application: Subscribing to heart rate measurement");
			// datastring: "2A37"
			bleBridge.SubscribeToCharacteristicWithIdentifiers(peripheralId, service, characteristic, 
			                                               DidUpdateNotifiationStateForCharacteristicAction, 
			                                               DidUpdateCharacteristicValueAction, false);
		}
		else if(characteristic == ("583CB5B3-875D-40ED-9098-C39EB0C1983D"))
		{// subscribe to receive new information about blood pressure
			Debug.Log("Application: Subscribing to characteristic " + characteristic);
			Debug.Log("Service ID: " + service);
			bleBridge.SubscribeToCharacteristicWithIdentifiers(peripheralId, service, characteristic, 
			                                               DidUpdateNotifiationStateForCharacteristicAction, 
			                                               DidUpdateCharacteristicValueAction, false);
			// Remembered for the start and stop writes.
			starterService = service;
		}
	}


	bool IsBloodPressureCharacteristic(String characteristic)
	{
		bool result = false;
		if(characteristic.Equals("2A35"))
			result = true;
	
		// Also matches the long form: for "00002A35-0000-1000-8000-00805F9B34FB", the part before
		// the first dash is "00002A35", which contains "2A35".
		if(characteristic.Length > 4 && 
		   characteristic.Substring(0,characteristic.IndexOf('-')).Contains("2A35"))
		   result = true;
		
		return result;
	}


	bool IsHeartRateCharacteristic(String characteristic)
	{
		bool result = false;
		if(characteristic.Equals("2A37"))
			result = true;
		
		if(characteristic.Length > 4 && 
		   characteristic.Substring(0,characteristic.IndexOf('-')).Contains("2A37"))
			result = true;
		
		return result;
	}


	/// <summary>
	/// Writes a two-byte command to the command characteristic on the saved cuff through
	/// starterService; StopMeasurement sends the same first byte with 2 in place of 1.
	/// </summary>
	public void StartMeasurement()
	{
		isStarting=true;
		// returns somthing like 583CB5B3-875D-40ED-9098-C39EB0C1983D-0002
		String characteristic = "583CB5B3-875D-40ED-9098-C39EB0C1983D";
		
		byte[] data = new byte[2];
		data[0] = 0xf1;
		data[1] = 0x1;
		
	
		bleBridge.WriteCharacteristicWithIdentifiers(bloodPressureDeviceID, starterService, characteristic, data, 2, true, DidWriteCharacteristicAction);
		
		Debug.Log("Trying to Write start measurement data... to " + characteristic);
		Debug.Log ("with service: " + starterService);
		Debug.Log ("and device: " + bloodPressureDeviceID);
	}
	
	public void StopMeasurement()
	{
		isStarting=false;
		// returns somthing like 583CB5B3-875D-40ED-9098-C39EB0C1983D-0002
		String characteristic = "583CB5B3-875D-40ED-9098-C39EB0C1983D";
		
		byte[] data = new byte[2];
		data[0] = 0xf1;
		data[1] = 0x2;
		
		bleBridge.WriteCharacteristicWithIdentifiers(bloodPressureDeviceID, starterService, characteristic, data, 2, true, DidWriteCharacteristicAction);
		
		Debug.Log("Trying to Write stop measurement data...");
	}
	

	private void DidWriteCharacteristicAction(String peripheralId, String service, String characteristic)
	{
		Debug.Log("Bridge: Did Write Characteristic = " + characteristic + ", " + service + ", " + peripheralId);
	}

	private void DidUpdateNotifiationStateForCharacteristicAction(String peripheralId, String service, String characteristic)
	{
		Debug.Log("Bridge: Did Update Notification State = " + characteristic + ", " + service + ", " + peripheralId);
	}


	private void DidUpdateCharacteristicValueAction(String peripheralId, String service, String characteristic, byte[] data)
	{ // gets called when the new measurement data is available 
		Debug.Log("Bridge: Did Update Characteristic = " + characteristic + ", " + peripheralId);
		
		// Cuff data is matched first and heart rate data second; notifications from any other ID
		// are dropped.
		if (peripheralId == bloodPressureDeviceID)
		{
			// Seven-byte payloads are only shown as live values; a payload of any other length is
			// treated as the finished reading.
			if (data.Length == 7) {
				
				BloodPressureMeasurement bpm = new BloodPressureMeasurement (data);
				
				if (MPB_Control.instance != null) {
					MPB_Control.instance.SetNewMeasurementData(bpm, true);
				}
			}
			else {
				BloodPressureMeasurement bpm = new BloodPressureMeasurement(data);
				
				if (MPB_Control.instance != null) {
					MPB_Control.instance.SetNewMeasurementData(bpm, true);
					MPB_Control.instance.MeasurementFinished();
				}
	
				
				// Added, saved to the current user's file and repainted at once, without the frame
				// delay that AddMeasurement uses.
				bpmContainer.Add(bpm);
				bpmContainer.Save(path);
				BloodPressurePainter.PaintBloodPressure(bpmContainer.bloodPressureMeasurements);

				
				Debug.Log(bpm.ToString());
			}

		}
		else if (peripheralId == heartRateDeviceID)
		{// heart rate bluetooth device has sent new data

			// The second byte is read as the rate (0 to 255); a zero is ignored.
			int heartRate = data[1];

			
			if(heartRate != 0)
			{
				
				OscilloControl.SetHeartRate(heartRate); 
				
				if(MPB_Control.instance != null)
				{
					MPB_Control.instance.SetPulseRate(heartRate);
				}
			}
		}
	}
	
	public void AddMeasurement(BloodPressureMeasurement bpm)
	{
		// Out-of-range readings are dropped silently: systolic 250 or diastolic 45 never reaches
		// the file or the chart.
		if(bpm.systolic > 240 || bpm.diastolic < 50)
		{// value wrong, dont save or plot it
			return;
		}
		bpmContainer.bloodPressureMeasurements.Add(bpm);
		// Sorting with the measurement type's own ordering keeps back-dated hand entries in their
		// place.
		bpmContainer.bloodPressureMeasurements.Sort();
		bpmContainer.Save(path);

		
		paintCounter = 2; // wait for xml file to be saved than update...
	}
	
	/// <summary>
	/// Schedules the same deferred repaint that AddMeasurement uses.
	/// </summary>
	public void ScheduleRepaint()
	{
		paintCounter = 2;
	}
	
	/// <summary>
	/// Each call adds a fixed 120/80/65 reading one day after the previous call's, then saves and
	/// repaints.
	/// </summary>
	private void Tester()
	{
		BloodPressureMeasurement bpm = new BloodPressureMeasurement();

		bpm.timeStamp = dummyDate;
		bpm.systolic = 120;
		bpm.diastolic = 80;
		bpm.pulseRate = 65;
		
		dummyDate = dummyDate.AddDays(1);
		
		bpmContainer.bloodPressureMeasurements.Add(bpm);
		bpmContainer.Save(path);
		BloodPressurePainter.PaintBloodPressure(bpmContainer.bloodPressureMeasurements);
		
	}

	private void DidWriteDescriptorAction(String peripheralId, String characteristic, String descriptor)
	{
		Debug.Log("Bridge: Did Write Descriptor = " + descriptor + ", " + characteristic + ", " + peripheralId);
	}
	
	private void DidReadDescriptorAction(String peripheralId, String characteristic, String descriptor, byte[] data)
	{
		Debug.Log("Bridge: Did Read Descriptor = " + descriptor + ", " + characteristic + ", " + peripheralId);
	}

	private void DiscoveredDescriptorAction(String peripheralId, String service, String characteristic, String descriptor)
	{
		Debug.Log("Bridge: Discovered Descriptor = " + descriptor + ", " + characteristic + ", " + service + ", " + peripheralId);
	}

	private void DidUpdateRssiAction(String peripheralId, String rssi)
	{
		Debug.Log("Bridge: RSSI Update = " + rssi + ", " + peripheralId);
	}
}
