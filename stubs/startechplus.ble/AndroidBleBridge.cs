// Stand-in for the startechplus.ble Bluetooth LE plug-in: the Android bridge, which BluetoothManager picks
// on Android. That device bridge does not exist on this platform, so it reports nothing (DeviceBleBridge).
namespace startechplus.ble
{
	public class AndroidBleBridge : DeviceBleBridge
	{
	}
}
