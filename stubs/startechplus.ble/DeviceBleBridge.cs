// Stand-in for the startechplus.ble Bluetooth LE plug-in: what the Android and iOS bridges, which
// BluetoothManager picks on those platforms, share here. Those device bridges do not exist on this
// platform, so they report nothing.
using System;

namespace startechplus.ble
{
	public abstract class DeviceBleBridge : IBleBridge
	{
		public void Startup(bool asCentral, Action startupAction, Action<string> errorAction, Action<string> stateUpdateAction, Action<string, string> didUpdateRssiAction)
		{
		}

		public void ScanForPeripheralsWithServiceUUIDs(string[] serviceUUIDs, Action<string, string> discoveredAction)
		{
		}

		public void ConnectToPeripheralWithIdentifier(string peripheralId, Action<string, string> connectedAction, Action<string, string> discoveredServiceAction, Action<string, string, string> discoveredCharacteristicAction, Action<string, string, string, string> discoveredDescriptorAction, Action<string, string> disconnectedAction)
		{
		}

		public void DisconnectFromPeripheralWithIdentifier(string peripheralId, Action<string, string> disconnectedAction)
		{
		}

		public void SubscribeToCharacteristicWithIdentifiers(string peripheralId, string service, string characteristic, Action<string, string, string> notificationStateAction, Action<string, string, string, byte[]> valueAction, bool isIndication)
		{
		}

		public void WriteCharacteristicWithIdentifiers(string peripheralId, string service, string characteristic, byte[] data, int length, bool withResponse, Action<string, string, string> didWriteAction)
		{
		}
	}
}
