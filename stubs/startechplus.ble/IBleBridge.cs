// Stand-in for the startechplus.ble Bluetooth LE plug-in: the bridge interface that
// BluetoothManager drives, with the calls and callbacks it passes. Every callback may come later,
// on the main thread, as a device answers.
using System;

namespace startechplus.ble
{
	public interface IBleBridge
	{
		/// <summary>
		/// Starts the adapter; stateUpdateAction then reports its state ("Powered On").
		/// </summary>
		void Startup(bool asCentral, Action startupAction, Action<string> errorAction, Action<string> stateUpdateAction, Action<string, string> didUpdateRssiAction);

		/// <summary>
		/// Reports each device found with its id and name.
		/// </summary>
		void ScanForPeripheralsWithServiceUUIDs(string[] serviceUUIDs, Action<string, string> discoveredAction);

		void ConnectToPeripheralWithIdentifier(string peripheralId, Action<string, string> connectedAction, Action<string, string> discoveredServiceAction, Action<string, string, string> discoveredCharacteristicAction, Action<string, string, string, string> discoveredDescriptorAction, Action<string, string> disconnectedAction);

		void DisconnectFromPeripheralWithIdentifier(string peripheralId, Action<string, string> disconnectedAction);

		/// <summary>
		/// Turns on notifications; each value the device sends then comes through valueAction.
		/// </summary>
		void SubscribeToCharacteristicWithIdentifiers(string peripheralId, string service, string characteristic, Action<string, string, string> notificationStateAction, Action<string, string, string, byte[]> valueAction, bool isIndication);

		void WriteCharacteristicWithIdentifiers(string peripheralId, string service, string characteristic, byte[] data, int length, bool withResponse, Action<string, string, string> didWriteAction);
	}
}
