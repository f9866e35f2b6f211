using UnityEngine;
using Xunit;

/// <summary>The camera module as boot creates it.</summary>
public class CameraTests{

	private static Quaternion Drag(string button){
		Program.Run("mouse 500 500 down" + button);
		Program.Run("mouse 600 500");
		Program.Run("mouse 700 500");
		Program.Run("mouse 700 500 up" + button);
		Program.Frames(90);
		return CoreCamera.instance.transform.rotation;
	}

	[Fact]
	public void MouseDragOrbitsTheWheelZoomsAndLockAllStopsInput(){
		InProcess.Start();
		Program.Frames(2);
		Quaternion start = CoreCamera.instance.transform.rotation;
		Quaternion rotated = Drag("");
		Assert.NotEqual(start.eulerAngles, rotated.eulerAngles);
		float zoom = CoreCamera.instance.GetValues().zoom;
		Program.Run("scroll 1");
		Program.Frames(30);
		Assert.NotEqual(zoom, CoreCamera.instance.GetValues().zoom);
		Program.Frames(90);
		rotated = CoreCamera.instance.transform.rotation;
		CoreCameraInputManager.lockAll = true;
		try{
			Assert.Equal(rotated.eulerAngles, Drag("").eulerAngles);
		}
		finally{
			CoreCameraInputManager.lockAll = false;
		}
	}
}
