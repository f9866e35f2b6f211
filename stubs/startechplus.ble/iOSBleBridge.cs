// Stand-in for the startechplus.ble Bluetooth LE plug-in: the iOS bridge, which BluetoothManager picks
// on iOS. That device bridge does not exist on this platform, so it reports nothing (DeviceBleBridge).
namespace startechplus.ble
{
	public class iOSBleBridge : DeviceBleBridge
	{
	}
}
