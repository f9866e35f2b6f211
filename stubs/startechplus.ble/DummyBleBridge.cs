// Stand-in for the startechplus.ble Bluetooth LE plug-in: the dummy bridge, which BluetoothManager
// picks off iOS and Android. It plays the devices that the text file named by the BLE_DEVICES
// environment variable describes (format in FORMAT.md beside this file); without the file it finds
// nothing. Every callback comes a frame or more after the call, on the main thread, from the Update
// of a DummyBleDevices component on an object of its own.
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace startechplus.ble
{
	public class DummyBleBridge : IBleBridge
	{
		private class Note
		{
			public int frames;
			public string characteristic;
			public byte[] data;
		}

		private class Device
		{
			public string id;
			public string name;
			public List<string> services = new List<string>();
			/// <summary>
			/// Pairs of service and characteristic, in the file's order.
			/// </summary>
			public List<string[]> characteristics = new List<string[]>();
			public List<Note> notify = new List<Note>();
			public List<Note> stream = new List<Note>();
			public int lose = -1;
			public bool connected;
			/// <summary>
			/// Subscribed characteristic to its service and value callback.
			/// </summary>
			public Dictionary<string, KeyValuePair<string, Action<string, string, string, byte[]>>> subscriptions = new Dictionary<string, KeyValuePair<string, Action<string, string, string, byte[]>>>();
		}

		private readonly List<Device> devices = new List<Device>();
		private DummyBleDevices runner;
		private Action<string> errorAction;

		public DummyBleBridge()
		{
			runner = new GameObject("DummyBleBridge").AddComponent<DummyBleDevices>();
			string file = Environment.GetEnvironmentVariable("BLE_DEVICES");
			if (!string.IsNullOrEmpty(file) && File.Exists(file))
			{
				Read(File.ReadAllLines(file));
			}
		}

		private void Read(string[] lines)
		{
			Device device = null;
			for (int i = 0; i < lines.Length; i++)
			{
				string[] words = lines[i].Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
					continue;
				try
				{
					if (words[0] == "device")
					{
						device = new Device();
						device.id = words[1];
						device.name = string.Join(" ", words, 2, words.Length - 2);
						devices.Add(device);
					}
					else if (device == null)
						throw new FormatException("no device line before it");
					else if (words[0] == "service")
						device.services.Add(words[1]);
					else if (words[0] == "characteristic")
					{
						if (!device.services.Contains(words[1]))
							device.services.Add(words[1]);
						device.characteristics.Add(new string[] { words[1], words[2] });
					}
					else if (words[0] == "notify" || words[0] == "stream")
					{
						Note note = new Note();
						note.frames = Math.Max(1, int.Parse(words[1]));
						note.characteristic = words[2];
						note.data = Convert.FromHexString(string.Join("", words, 3, words.Length - 3));
						(words[0] == "notify" ? device.notify : device.stream).Add(note);
					}
					else if (words[0] == "lose")
						device.lose = Math.Max(1, int.Parse(words[1]));
					else
						throw new FormatException("unknown word " + words[0]);
				}
				catch (Exception e)
				{
					Debug.LogError("BLE_DEVICES line " + (i + 1) + " skipped: " + e.Message);
				}
			}
		}

		private Device Find(string peripheralId)
		{
			return devices.Find(d => d.id == peripheralId);
		}

		/// <summary>
		/// The connected device that lists the characteristic under the service; anything else is
		/// reported through the error callback, as a failed request.
		/// </summary>
		private Device FindConnected(string peripheralId, string service, string characteristic)
		{
			Device device = Find(peripheralId);
			if (device == null || !device.connected)
				Error("not connected: " + peripheralId);
			else if (!device.characteristics.Exists(c => c[0] == service && c[1] == characteristic))
				Error("no characteristic " + characteristic + " in service " + service + " on " + peripheralId);
			else
				return device;
			return null;
		}

		private void Error(string error)
		{
			runner.Later(1, null, null, () => errorAction?.Invoke(error));
		}

		/// <summary>
		/// Sends the notes in order, each its frames after the one before, through the value
		/// callback subscribed to its characteristic at that time.
		/// </summary>
		private void Send(Device device, List<Note> notes, string tag, string characteristic)
		{
			int frames = 0;
			foreach (Note note in notes)
			{
				if (characteristic != null && note.characteristic != characteristic)
					continue;
				frames += note.frames;
				runner.Later(frames, device.id, tag, () =>
				{
					if (device.connected && device.subscriptions.TryGetValue(note.characteristic, out var subscription))
						subscription.Value(device.id, subscription.Key, note.characteristic, note.data);
				});
			}
		}

		private void Drop(Device device)
		{
			runner.Cancel(device.id, null);
			device.connected = false;
			device.subscriptions.Clear();
		}

		public void Startup(bool asCentral, Action startupAction, Action<string> errorAction, Action<string> stateUpdateAction, Action<string, string> didUpdateRssiAction)
		{
			this.errorAction = errorAction;
			runner.Later(1, null, null, () =>
			{
				startupAction();
				stateUpdateAction("Powered On");
			});
		}

		/// <summary>
		/// Reports every device of the file, whatever the services asked for.
		/// </summary>
		public void ScanForPeripheralsWithServiceUUIDs(string[] serviceUUIDs, Action<string, string> discoveredAction)
		{
			foreach (Device device in devices)
			{
				runner.Later(1, null, null, () => discoveredAction(device.id, device.name));
			}
		}

		/// <summary>
		/// Reports the connection, then each service followed by its characteristics, a frame
		/// apart; a lose line then drops the link that many frames after connecting.
		/// </summary>
		public void ConnectToPeripheralWithIdentifier(string peripheralId, Action<string, string> connectedAction, Action<string, string> discoveredServiceAction, Action<string, string, string> discoveredCharacteristicAction, Action<string, string, string, string> discoveredDescriptorAction, Action<string, string> disconnectedAction)
		{
			Device device = Find(peripheralId);
			if (device == null)
			{
				Error("no device " + peripheralId);
				return;
			}
			Drop(device);
			runner.Later(1, device.id, null, () =>
			{
				device.connected = true;
				connectedAction(device.id, device.name);
			});
			int frames = 1;
			foreach (string service in device.services)
			{
				runner.Later(++frames, device.id, null, () => discoveredServiceAction(device.id, service));
				foreach (string[] c in device.characteristics)
				{
					if (c[0] == service)
						runner.Later(++frames, device.id, null, () => discoveredCharacteristicAction(device.id, c[0], c[1]));
				}
			}
			if (device.lose > 0)
			{
				runner.Later(1 + device.lose, device.id, null, () =>
				{
					Drop(device);
					disconnectedAction(device.id, device.name);
				});
			}
		}

		public void DisconnectFromPeripheralWithIdentifier(string peripheralId, Action<string, string> disconnectedAction)
		{
			Device device = Find(peripheralId);
			if (device == null)
			{
				Error("no device " + peripheralId);
				return;
			}
			Drop(device);
			runner.Later(1, null, null, () => disconnectedAction(device.id, device.name));
		}

		/// <summary>
		/// Confirms the subscription, then sends the device's stream lines for the characteristic.
		/// </summary>
		public void SubscribeToCharacteristicWithIdentifiers(string peripheralId, string service, string characteristic, Action<string, string, string> notificationStateAction, Action<string, string, string, byte[]> valueAction, bool isIndication)
		{
			Device device = FindConnected(peripheralId, service, characteristic);
			if (device == null)
				return;
			device.subscriptions[characteristic] = new KeyValuePair<string, Action<string, string, string, byte[]>>(service, valueAction);
			runner.Later(1, device.id, null, () => notificationStateAction(device.id, service, characteristic));
			Send(device, device.stream, null, characteristic);
		}

		/// <summary>
		/// Confirms the write when asked; the command 0xF1 0x01 starts the device's notify lines
		/// and 0xF1 0x02 stops those not sent yet.
		/// </summary>
		public void WriteCharacteristicWithIdentifiers(string peripheralId, string service, string characteristic, byte[] data, int length, bool withResponse, Action<string, string, string> didWriteAction)
		{
			Device device = FindConnected(peripheralId, service, characteristic);
			if (device == null)
				return;
			if (withResponse)
				runner.Later(1, device.id, null, () => didWriteAction(device.id, service, characteristic));
			if (data.Length >= 2 && data[0] == 0xF1 && (data[1] == 0x01 || data[1] == 0x02))
			{
				runner.Cancel(device.id, "notify");
				if (data[1] == 0x01)
					Send(device, device.notify, "notify", null);
			}
		}
	}

	/// <summary>
	/// Runs the dummy bridge's callbacks when their frame comes.
	/// </summary>
	public class DummyBleDevices : MonoBehaviour
	{
		private class Pending
		{
			public int frame;
			public string device;
			public string tag;
			public Action action;
		}

		private readonly List<Pending> pending = new List<Pending>();
		private int frame;

		/// <summary>
		/// Runs action frames from now; device and tag let Cancel find it.
		/// </summary>
		public void Later(int frames, string device, string tag, Action action)
		{
			pending.Add(new Pending { frame = frame + frames, device = device, tag = tag, action = action });
		}

		/// <summary>
		/// Drops the device's pending actions with the tag, or all of them for a null tag.
		/// </summary>
		public void Cancel(string device, string tag)
		{
			pending.RemoveAll(p => p.device == device && (tag == null || p.tag == tag));
		}

		void Update()
		{
			frame++;
			int i;
			// Each is taken off before it runs, so one that throws leaves the rest for the next frame.
			while ((i = pending.FindIndex(p => p.frame <= frame)) >= 0)
			{
				Pending p = pending[i];
				pending.RemoveAt(i);
				p.action();
			}
		}
	}
}
