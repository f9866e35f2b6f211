/*
 * Routes the value it receives to the CoreCameraInputManager of the shared CoreCamera, choosing
 * the manager method by actionType. It does nothing when no camera instance or manager exists.
 */
using UnityEngine;


public class CoreCameraInput : CoreInput
{
	/// <summary>
	/// Explicit numbers keep serialized actionType values tied to the same action if members are
	/// reordered.
	/// </summary>
	public enum ActionType
	{
		RotateHorizontal			=	0,
		RotateVertical				=	1,
		DragHorizontal				=	2,
		DragVertical				=	3,
		Zoom						=	4,
		Tilt						=	5,
		MoveForward					=	6,
		MoveHorizontal				=	7,
		MoveVertical				=	8,
		ResetTilt					=	9,
	};

	public ActionType actionType;

	/// <summary>
	/// ResetTilt ignores value and calls UserResetTilt with no argument; the other actions forward
	/// value unchanged, e.g. Zoom with 0.5 calls UserZoom(0.5).
	/// </summary>
	protected override void CallFunction(float value)
	{
		if(CoreCamera.instance == null)
		{
			return;
		}
		
		CoreCameraInputManager cameraInputMan = CoreCamera.instance.cameraInputManager;
		
		if(cameraInputMan == null)
		{
			return;
		}

		switch(actionType)
		{
			case ActionType.RotateHorizontal:
			cameraInputMan.UserRotateHorizontal(value);
				break;

			case ActionType.RotateVertical:
			cameraInputMan.UserRotateVertical(value);
				break;

			case ActionType.MoveForward:
			cameraInputMan.UserMoveForward(value);
				break;

			case ActionType.MoveHorizontal:
			cameraInputMan.UserMoveHorizontal(value);
				break;

			case ActionType.MoveVertical:
			cameraInputMan.UserMoveVertical(value);
				break;

			case ActionType.DragHorizontal:
			cameraInputMan.UserDragHorizontal(value);
				break;

			case ActionType.DragVertical:
			cameraInputMan.UserDragVertical(value);
				break;

			case ActionType.Zoom:
			cameraInputMan.UserZoom(value);
				break;

			case ActionType.Tilt:
			cameraInputMan.UserTilt(value);
				break;
			case ActionType.ResetTilt:
			cameraInputMan.UserResetTilt();
				break;
		}
	}
}
