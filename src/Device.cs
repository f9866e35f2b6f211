/*
 * Shows one Bluetooth device as a list row with its name, address and connection state. The state
 * label follows the current language. A click calls one of two callbacks, chosen by isConnected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Device : MonoBehaviour
{
	/// <summary>
	/// Each value is also the index into both state text arrays, so the order here must match the
	/// six entries of each array.
	/// </summary>
	public enum DeviceState{
		NOT_FOUND = 0,
		NOT_CONNECTED = 1,
		SEARCHING = 2,
		CONNECTING = 3,
		CONNECTED = 4,
		DISCONNECTING = 5
	}

	public string deviceName;

	public string address;

	private DeviceState state;

	public bool isConnected;

	public bool active;

	public Button buttonComponent;
	public Text textComponent;
	public Text stateComponent;
	public Scrollbar scrollBar;

	public Action<Device> callBackActionActive;
	public Action<Device> callBackActionInactive;

	private string[] deviceStateTexts_de = { "Nicht gefunden", "Nicht verbunden", "Suche...", "Verbinde...", "Verbunden", "Trennen..." };
	private string[] deviceStateTexts_en = { "Not found", "Not connected", "Searching...", "Connecting...", "Connected", "Disconnecting..." };

	void Start () 
	{
		textComponent.text = deviceName;
	}

	public void SetState (DeviceState state)
	{
		this.state = state;
		stateComponent.text = GetDeviceStateText(state);
	}

	public DeviceState GetState ()
	{
		return state;
	}

	public string GetStateText()
	{
		return GetDeviceStateText(state);
	}

	public void RefreshText()
	{
		stateComponent.text = GetDeviceStateText(state);
	}

	/// <summary>
	/// Both callbacks must be set before the first click; SettingsMenu assigns them whenever it
	/// creates a row.
	/// </summary>
	public void OnButtonClicked()
	{
		if(!isConnected)
		{
			callBackActionActive(this);
		}
		else
		{
			callBackActionInactive(this);
		}
	}

	/// <summary>
	/// German texts are used only when the active language is named "german"; any other language
	/// falls back to English, so CONNECTING (3) shows "Connecting...".
	/// </summary>
	private string GetDeviceStateText(DeviceState state)
	{
		if(CoreLanguage.actualLanguage.name.Equals("german"))
		{
			return deviceStateTexts_de[(int)state];
		}
		return deviceStateTexts_en[(int)state];
	}
}
