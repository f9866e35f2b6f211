/*
 * Drives the settings panel. It toggles sound, background, heart model and language, and keeps
 * each choice as a PlayerPrefs int that Start reads back. It also runs the Bluetooth device list.
 * Start registers this object's handlers on BluetoothManager's static callbacks. A scan clears the
 * rows, UpdateDeviceList adds one row per reported device, and Update ends the scan after five
 * seconds. While a connection is in progress, the scan and row buttons are disabled until the
 * connect or disconnect callbacks enable them again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class SettingsMenu : MonoBehaviour 
{
	public Button soundButton;
	public Button backgroundButton;
	public Button modelButton;
	public Button languageButton;
	public Button userButton;
	public Button scanButton;

	public Text titleText;
	public Text devicesText;
	public Text searchText;

	public Device devicePrefab;
	public GameObject settingsPanel;

	public GameObject userPanel;

	public Image background;
	public Sprite backgroundBlue;
	public Sprite backgroundRed;

	public GameObject heartComplete;
	public GameObject heartCut;

	/// <summary>
	/// Start creates this container empty. It records the devices found in the current scan so
	/// UpdateDeviceList can tell a repeat report from a new device.
	/// </summary>
	DeviceContainer deviceContainer = null;

	bool isSettingsVisible = false;
	bool isBackgroundBlue = true;
	bool isHeartComplete = false;
	bool isLanguageEnglish = false;

	public string[] devArray = new string[] { "Dev1", "Dev2"};
	string[] backgroundStateTexts = { "Blue", "Red" };

	Text soundText;
	Text backgroundText;
	Text modelText;
	Text languageText;
	Text userText;

	Text soundButtonText;
	Text backgroundButtonText;
	Text modelButtonText;
	Text languageButtonText;

	List<Device> devices = new List<Device>();

	public BluetoothManager pluginComponent;

	/// <summary>
	/// Holds Time.time when the last scan began; Update compares it with the current time to end
	/// the scan.
	/// </summary>
	float scanTime;
	bool isScanning = false;
	bool isConnecting = false;

	bool firstRun = true;

	public void Start () 
	{
		// Each settings button needs a child "Text1" for its label and a child "Text2" for its
		// current value (the user button has only Text1). If a child is missing, Start stops with
		// a null reference.
		soundText = soundButton.transform.FindChild ("Text1").GetComponent ("Text") as Text;
		backgroundText = backgroundButton.transform.FindChild ("Text1").GetComponent ("Text") as Text;
		modelText = modelButton.transform.FindChild ("Text1").GetComponent ("Text") as Text;
		languageText = languageButton.transform.FindChild ("Text1").GetComponent ("Text") as Text;
		userText = userButton.transform.FindChild ("Text1").GetComponent ("Text") as Text;

		soundButtonText = soundButton.transform.FindChild ("Text2").GetComponent ("Text") as Text;
		backgroundButtonText = backgroundButton.transform.FindChild ("Text2").GetComponent ("Text") as Text;
		modelButtonText = modelButton.transform.FindChild ("Text2").GetComponent ("Text") as Text;
		languageButtonText = languageButton.transform.FindChild ("Text2").GetComponent ("Text") as Text;

		deviceContainer = new DeviceContainer();

		// These callbacks are static, so only the most recently assigned handler receives events;
		// they are set before any scan can be started from this menu.
		BluetoothManager.callBackForScanStartedSuccessfully = ScanStartedSuccessfully;
		BluetoothManager.callBackForScanStartedWithError = ScanStartedWithError;
		BluetoothManager.callBackForFoundDevice = UpdateDeviceList;
		BluetoothManager.callBackForDeviceConnected = DeviceConnected;
		BluetoothManager.callBackForDeviceDisconnectedManually = DeviceDisconnectedManually;
		BluetoothManager.callBackForDeviceDisconnectedWithError = DeviceDisconnectedWithError;

		scanTime = Time.time;
		isBackgroundBlue = true;
		isSettingsVisible = false;
		settingsPanel.SetActive (false);
		// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch gives sound off, blue
		// background, complete heart and German.
		HeartAnimatorBase.globalPlaySounds = PlayerPrefs.GetInt("Sound") == 1;

		isBackgroundBlue = PlayerPrefs.GetInt("Background") == 0 ? true : false ;
		background.sprite = isBackgroundBlue ? backgroundBlue : backgroundRed;
		backgroundButtonText.text = backgroundStateTexts[isBackgroundBlue ? 0 : 1];
		// The model preference is stored inverted: 1 means the cut heart, and 0 or a missing key
		// means the complete heart.
		isHeartComplete = PlayerPrefs.GetInt("Model") == 1 ? false : true ;
		isLanguageEnglish = PlayerPrefs.GetInt("Language") == 1 ? true : false;
		if (isLanguageEnglish)
		{
			CoreLanguage.SetActualLanguage("english");
		}
		else
		{
			CoreLanguage.SetActualLanguage("german");
		}
		RefreshTexts();
	}

	/// <summary>
	/// Reapplies the localized terms for every label and current value, and shows the heart object
	/// that matches isHeartComplete. Call it after any language change. The background value text
	/// uses the fixed strings in backgroundStateTexts and is not localized.
	/// </summary>
	void RefreshTexts()
	{
		titleText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "settings");
		devicesText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "bluetooth_devices");
		searchText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "search");
		soundText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "sound");
		backgroundText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "background");
		modelText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "model");
		languageText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "language");
		userText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "manage_users");
		if (HeartAnimatorBase.globalPlaySounds)
		{
			soundButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "on");
		}
		else
		{
			soundButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "off");
		}

		if (!isHeartComplete)
		{
			heartCut.SetActive (true);
			heartComplete.SetActive (false);
				modelButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "heart_cut");
			isHeartComplete = false;
		}
		else
		{
			heartCut.SetActive (false);
			heartComplete.SetActive (true);
			isHeartComplete = true;
			modelButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "heart_complete");
		}

		if (isLanguageEnglish)
		{
			languageButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "english");
		}
		else
		{
			languageButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "german");
		}

		// Each device row re-renders its state label, so the rows switch language along with the
		// menu.
		foreach(Device device in devices)
		{
			device.RefreshText();
		}
	}

	public void OnEnable () 
	{
		firstRun = false;
	}

	public void Update()
	{
		// Scan timeout: a scan started at Time.time 10 ends on the first frame after 15. At that
		// point the scan button is enabled again and any row still SEARCHING becomes NOT_FOUND.
		if(isScanning)
		{
			if(Time.time - scanTime > 5)
			{
				isScanning = false;
				scanButton.interactable = true;
				foreach(Device device in devices)
				{
					if(device.GetState() == Device.DeviceState.SEARCHING)
					{
						device.SetState(Device.DeviceState.NOT_FOUND);
					}
				}
			}
		}
	}

	public void SettingsButtonClicked()
	{
		isSettingsVisible = !isSettingsVisible;
		settingsPanel.SetActive(isSettingsVisible);
		// lockAll always equals the panel's visibility, so it is true exactly while the settings
		// panel is open.
		CoreCameraInputManager.lockAll = isSettingsVisible;
	}

	public void CloseClick()
	{
		isSettingsVisible = false;
		settingsPanel.SetActive(isSettingsVisible);
		CoreCameraInputManager.lockAll = isSettingsVisible;
	}

	public void SoundButtonClicked()
	{
		HeartAnimatorBase.globalPlaySounds = !HeartAnimatorBase.globalPlaySounds;
		if (HeartAnimatorBase.globalPlaySounds)
		{
			soundButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "on");
		}
		else
		{
			soundButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "off");
		}
		// The stored value is 1 for on and 0 for off, matching the comparison with 1 in Start.
		int playSounds = HeartAnimatorBase.globalPlaySounds ? 1 : 0;
		PlayerPrefs.SetInt("Sound", playSounds);
	}

	public void BackgroundButtonClicked()
	{
		isBackgroundBlue = !isBackgroundBlue;
		if(isBackgroundBlue){
			background.sprite = backgroundBlue;
			backgroundButtonText.text = backgroundStateTexts[0];
		}
		else{
			background.sprite = backgroundRed;
			backgroundButtonText.text = backgroundStateTexts[1];
		}
		// The stored value is 0 for blue and 1 for red, matching the comparison with 0 in Start.
		int backgroundInt = !isBackgroundBlue ? 1 : 0;
		PlayerPrefs.SetInt("Background", backgroundInt);
	}

	public void ModelButtonClicked()
	{
		isHeartComplete = !isHeartComplete;
		if (isHeartComplete)
		{
			heartComplete.SetActive (true);
			heartCut.SetActive (false);
			modelButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "heart_complete");
		}
		else
		{
			heartComplete.SetActive (false);
			heartCut.SetActive (true);
			modelButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "heart_cut");
		}
		// The value is stored inverted: cut is 1 and complete is 0, as Start expects.
		int heartCompleteValue = !isHeartComplete ? 1 : 0;
		PlayerPrefs.SetInt("Model", heartCompleteValue);
	}

	public void LanguageButtonClicked()
	{
		isLanguageEnglish = !isLanguageEnglish;
		if(isLanguageEnglish)
		{
			CoreLanguage.SetActualLanguage("english");
			modelButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "english");
		}
		else
		{
			CoreLanguage.SetActualLanguage("german");
			modelButtonText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "german");
		}
		int languageValue = isLanguageEnglish ? 1 : 0;
		PlayerPrefs.SetInt("Language", languageValue);
		// After the language switch, this menu and four other singletons refresh their texts. Each
		// instance must exist by now, or a null reference stops the refresh partway.
		RefreshTexts();
		DiagramControl.instance.RefreshTexts();
		MPB_Control.instance.RefreshTexts();
		DataEntryControl.instance.RefreshTexts();
		UserMenuControl.instance.RefreshTexts();
	}

	public void UserButtonClicked()
	{
		userPanel.SetActive(true);
	}

	public void CloseUserClicked()
	{
		userPanel.SetActive(false);
	}

	/// <summary>
	/// A value of 1 selects the cut heart and any other value selects the complete heart. The
	/// objects change only when the state differs. Neither the button text nor PlayerPrefs is
	/// updated here.
	/// </summary>
	public void ModelChange(float v)
	{
		if (v == 1)
		{
			if (isHeartComplete)
			{
				heartComplete.SetActive (false);
				heartCut.SetActive (true);
				isHeartComplete = false;
			}
		}
		else
		{
			if (!isHeartComplete)
			{
				heartComplete.SetActive (true);
				heartCut.SetActive (false);
				isHeartComplete = true;
			}
		}
	}

	/// <summary>
	/// Clears all rows and the container first, so every device reported during this scan is
	/// treated as new and given a fresh row.
	/// </summary>
	public void ScanButtonClicked()
	{
		ClearDeviceList();
		scanTime = Time.time;
		isConnecting = false;
		scanButton.interactable = false;
		foreach(Device device in devices)
		{
			device.SetState(Device.DeviceState.SEARCHING);
		}

		pluginComponent.Scan();
		isScanning = true;
	}

	public void ScanStartedSuccessfully()
	{
		foreach(Device dev in devices)
		{
			dev.SetState(Device.DeviceState.SEARCHING);
		}
	}

	/// <summary>
	/// If the scan fails to start, the scan button is enabled again and every existing row is
	/// marked NOT_FOUND.
	/// </summary>
	public void ScanStartedWithError()
	{
		scanButton.interactable = true;
		foreach(Device dev in devices)
		{
			dev.SetState(Device.DeviceState.NOT_FOUND);
		}
	}

	/// <summary>
	/// Disables the scan button and every row button while connecting. DeviceConnected enables only
	/// the connected row, so the other rows stay disabled until a disconnect callback runs.
	/// </summary>
	public void DeviceSetToActive(Device device)
	{
		scanButton.interactable = false;
		isConnecting = true;
		device.SetState(Device.DeviceState.CONNECTING);
		foreach(Device dev in devices)
		{
			dev.buttonComponent.interactable = false;
		}
		pluginComponent.ConnectDevice(device.address);
		print("connecting to : " + device.address);
	}

	/// <summary>
	/// Only this row is disabled here; the disconnect callbacks enable it again.
	/// </summary>
	public void DeviceSetToInactive(Device device)
	{
		device.SetState(Device.DeviceState.DISCONNECTING);
		device.buttonComponent.interactable = false;
		pluginComponent.Disconnect(device.address);
		print("disconnecting : " + device.address);
	}

	/// <summary>
	/// Updates only the first row whose address matches; an unknown address changes nothing.
	/// </summary>
	public void DeviceConnected(string address)
	{
		foreach(Device dev in devices)
		{
			if(dev.address.Equals(address))
			{
				dev.SetState(Device.DeviceState.CONNECTED);
				dev.isConnected = true;
				dev.buttonComponent.interactable = true;
				break;
			}
		}
	}

	/// <summary>
	/// A manual disconnect sets the row to NOT_CONNECTED. It then enables every NOT_CONNECTED row,
	/// including this one.
	/// </summary>
	public void DeviceDisconnectedManually(string address)
	{
		scanButton.interactable = true;
		foreach(Device dev in devices)
		{
			if(dev.address.Equals(address))
			{
				dev.SetState(Device.DeviceState.NOT_CONNECTED);
				dev.isConnected = false;
				foreach(Device disDev in devices)
				{
					if(disDev.GetState() == Device.DeviceState.NOT_CONNECTED)
					{
						disDev.buttonComponent.interactable = true;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// After an error disconnect, the row becomes NOT_FOUND. Its own button stays disabled, and
	/// only rows that are NOT_CONNECTED are enabled again.
	/// </summary>
	public void DeviceDisconnectedWithError(string address)
	{
		scanButton.interactable = true;
		foreach(Device dev in devices)
		{
			if(dev.address.Equals(address))
			{
				dev.SetState(Device.DeviceState.NOT_FOUND);
				dev.isConnected = false;
				foreach(Device disDev in devices)
				{
					if(disDev.GetState() == Device.DeviceState.NOT_CONNECTED)
					{
						disDev.buttonComponent.interactable = true;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Destroys every row object and empties both the row list and the container, so a new scan
	/// starts with nothing.
	/// </summary>
	void ClearDeviceList()
	{
		for(int i = 0 ; i < devices.Count ; i++ )
		{
			GameObject.Destroy(devices[i].gameObject);
		}
		devices.Clear();
		deviceContainer.devices.Clear();
	}

	void InitDeviceList()
	{
		devicePrefab.gameObject.SetActive(true);
		ClearDeviceList();
		foreach(DeviceInfo info in deviceContainer.devices)
		{
			print(info.name + " " + info.address);
			Device device = Instantiate(devicePrefab.gameObject).GetComponent<Device>();
			device.deviceName = info.name;
			device.address = info.address;
			device.callBackActionActive = DeviceSetToActive;
			device.callBackActionInactive = DeviceSetToInactive;
			device.SetState(Device.DeviceState.NOT_FOUND);
			device.buttonComponent.interactable = false;
			device.transform.SetParent(devicePrefab.transform.parent, false);
			devices.Add(device);
		}
		devicePrefab.gameObject.SetActive(false);
	}

	/// <summary>
	/// For an address already known, the existing row is set to NOT_CONNECTED and enabled. A new
	/// address gets a row named after the reported name plus the last four characters of the
	/// address, so "Sensor" with "ABCDEF" becomes "Sensor CDEF". Addresses shorter than four
	/// characters add only a trailing space.
	/// </summary>
	public void UpdateDeviceList(string name, string address)
	{
		// The prefab is activated so its clones start active, then deactivated at the end so the
		// template row stays hidden.
		devicePrefab.gameObject.SetActive(true);
		if(deviceContainer.DeviceExists(address))
		{
			SetState(address, Device.DeviceState.NOT_CONNECTED);
			SetInteractable(address, true);
		}
		else
		{
			string extName = string.Empty;
			if(address.Length >= 4)
			{
				extName = address.Substring(address.Length-4);
			}
			Device device = Instantiate(devicePrefab.gameObject).GetComponent<Device>();
			device.deviceName = name + " " + extName;
			device.address = address;
			device.callBackActionActive = DeviceSetToActive;
			device.callBackActionInactive = DeviceSetToInactive;
			device.transform.SetParent(devicePrefab.transform.parent, false);
			device.SetState(Device.DeviceState.NOT_CONNECTED);
			device.buttonComponent.interactable = true;
			devices.Add(device);
			deviceContainer.AddDevice(device.deviceName, device.address);
		}
		devicePrefab.gameObject.SetActive(false);
	}

	/// <summary>
	/// Applies to every row with the matching address, not only the first one.
	/// </summary>
	void SetState(string address, Device.DeviceState state)
	{
		foreach(Device device in devices)
		{
			if(device.address.Equals(address))
			{
				device.SetState(state);
			}
		}
	}

	void SetInteractable(string address, bool interactable)
	{
		foreach(Device device in devices)
		{
			if(device.address.Equals(address))
			{
				device.buttonComponent.interactable = interactable;
			}
		}
	}
}
