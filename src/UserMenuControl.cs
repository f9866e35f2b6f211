/*
 * Manages the user list. Start loads users from BloodPressureUserContainer and creates one UserUI
 * row per user from a prefab. It marks the active row and passes the active user id to
 * BluetoothManager. The add, rename and delete dialogs change the container and save it. Rows are
 * matched to users by name, not id, so two users with the same name share matching. The static
 * instance, set in Awake, lets the settings menu refresh these texts after a language change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class UserMenuControl : MonoBehaviour 
{
	public GameObject userDialog;
	public UserUI userPrefab;
	public InputField name;

	public Text titleText;
	public Text userText;
	public Text enterUserText;
	public Text okText;
	public Text cancelText;

	public GameObject changeUserDialog;
	public Text changeUserTitleText;
	public Text changeUserOkText;
	public Text changeUserCancelText;
	public InputField changeName;

	public GameObject deleteUserDialog;
	public Text deleteUserTitleText;
	public Text deleteUserNameText;
	public Text deleteUserOkText;
	public Text deleteUserCancelText;

	private BloodPressureUserContainer userContainer;
	/// <summary>
	/// These two lists are parallel, holding each row's component and its GameObject; both are
	/// added to in Start and AddUser.
	/// </summary>
	private List<UserUI> userUiContainer = new List<UserUI>();
	private List<GameObject> userUiObjectContainer = new List<GameObject>();

	public static UserMenuControl instance;

	public void Awake()
	{
		// Set in Awake so the instance exists before any Start method or click handler uses it.
		instance = this;
	}

	public void RefreshTexts()
	{
		titleText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "manage_users");
		userText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "users");
		enterUserText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "enter_user");
		okText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "ok");
		cancelText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "cancel");
		changeUserTitleText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "change_username");
		changeUserOkText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "ok");
		changeUserCancelText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "cancel");
		deleteUserTitleText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "delete_user");
		deleteUserOkText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "ok");
		deleteUserCancelText.GetComponent<CoreUITextSetter>().SetTermText("talvirix_texts", "cancel");
	}

	public void OpenAddUserDialog()
	{
		userDialog.SetActive(true);
	}

	public void CloseAddUserDialog()
	{
		userDialog.SetActive(false);
	}

	public void OpenChangeUserDialog()
	{
		changeUserDialog.SetActive(true);
		changeName.text = userContainer.Get(userContainer.activeUser).name;
	}

	public void CloseChangeUserDialog()
	{
		changeUserDialog.SetActive(false);
	}

	public void OpenDeleteUserDialog()
	{
		deleteUserDialog.SetActive(true);
		deleteUserNameText.text = userContainer.Get(userContainer.activeUser).name + " ?";
	}

	public void CloseDeleteUserDialog()
	{
		deleteUserDialog.SetActive(false);
	}

	/// <summary>
	/// Adds the user, makes them active and saves, then clones a row. The row is not marked active
	/// here; ButtonOkPressed does that through SetUserActive(user.id).
	/// </summary>
	public void AddUser(BloodPressureUser user)
	{
		userContainer.Add(user);
		userContainer.SetActiveUser(user.id);
		userContainer.Save();
		userPrefab.gameObject.SetActive(true);
		GameObject obj = Instantiate(userPrefab.gameObject);
		userUiObjectContainer.Add(obj);
		UserUI userUiComponent = obj.GetComponent<UserUI>();
		userUiComponent.userName = user.name;
		userUiComponent.callBackActionActive = SetUserActive;
		userUiComponent.transform.SetParent(userPrefab.transform.parent, false);
		userUiContainer.Add(userUiComponent);
		userPrefab.gameObject.SetActive(false);
	}

	public void ButtonOkPressed()
	{
		BloodPressureUser user = new BloodPressureUser(name.text);
		AddUser(user);
		SetUserActive(user.id);
		BluetoothManager.instance.SetUser(user.id);
		BluetoothManager.instance.ClearMeasurements();
		CloseAddUserDialog();
	}

	/// <summary>
	/// The renamed user is found by id, but rows are matched by the old name, so every row with
	/// that name is renamed.
	/// </summary>
	public void ButtonChangeOkPressed()
	{
		string oldName = userContainer.Get(userContainer.activeUser).name;
		userContainer.Get(userContainer.activeUser).name = changeName.text;
		userContainer.Save();

		foreach(UserUI item in userUiContainer)
		{
			if(item.userName.Equals(oldName))
			{
				item.userName = changeName.text;
				item.textComponent.text = changeName.text;
			}
		}
		RefreshTexts();
		CloseChangeUserDialog();
	}

	public void ButtonDeleteOkPressed()
	{
		// User id 1 cannot be deleted. After any other user is deleted, user 1 becomes active in
		// the rows, in the container and in BluetoothManager.
		if(userContainer.activeUser == 1){
			return;
		}
		string name = userContainer.Get(userContainer.activeUser).name;
		userContainer.DeleteUser(userContainer.activeUser);
		UserUI deleteComponent = null;
		foreach(UserUI item in userUiContainer)
		{
			if(item.userName.Equals(name)) {
				deleteComponent = item;
			}
		}
		userUiContainer.Remove(deleteComponent);
		Debug.Log ("delete: " + deleteComponent.userName);
		GameObject userUiDeleteObj = null;
		foreach(GameObject gameObj in userUiObjectContainer){
			Debug.Log ("a: " + gameObj.GetComponent<UserUI>().userName + " b: " + name);
			if(gameObj.GetComponent<UserUI>().userName.Equals(name)){
				userUiDeleteObj = gameObj;
			}
		}
		if(userUiDeleteObj != null){
			Destroy(userUiDeleteObj);
			Debug.Log ("UI cleared");
		}
		SetUserActive (1);
		userContainer.SetActiveUser (1);
		// The save waits one frame in SaveContainer before writing, so it runs after Destroy has
		// removed the row object.
		StartCoroutine (SaveContainer ());
		deleteUserDialog.SetActive (false);
	}

	/// <summary>
	/// Clears every row's state label and marks the clicked row. Each user with the row's name is
	/// made active in turn, so the last match wins, and then the container is saved.
	/// </summary>
	public void SetUserActive(UserUI user)
	{
		foreach(UserUI item in userUiContainer)
		{
			item.SetState(string.Empty);
		}
		user.SetState("aktiv");

		foreach(BloodPressureUser item in userContainer.bloodPressureUsers)
		{
			if(item.name.Equals(user.userName))
			{
				userContainer.SetActiveUser(item.id);
				BluetoothManager.instance.SetUser(item.id);
			}
		}
		userContainer.Save();
	}

	IEnumerator SaveContainer()
	{
		yield return null;
		userContainer.Save();
	}

	/// <summary>
	/// Marks only the first row with this user's name and informs BluetoothManager. The container's
	/// active user is neither changed nor saved here.
	/// </summary>
	public void SetUserActive(int id)
	{
		foreach(UserUI item in userUiContainer)
		{
			item.SetState(string.Empty);
		}
		string name = userContainer.Get (id).name;
		foreach(UserUI item in userUiContainer)
		{
			if(item.userName.Equals(name))
			{
				item.SetState("aktiv");
				break;
			}
		}

		BluetoothManager.instance.SetUser(id);
	}

	void Start () 
	{
		bool isUsersExistent = false;
		userContainer = BloodPressureUserContainer.Load(out isUsersExistent);
		foreach(BloodPressureUser item in userContainer.bloodPressureUsers)
		{
			userPrefab.gameObject.SetActive(true);
			GameObject obj = Instantiate(userPrefab.gameObject);
			UserUI userUiComponent = obj.GetComponent<UserUI>();
			userUiComponent.userName = item.name;
			userUiComponent.callBackActionActive = SetUserActive;
			userUiComponent.transform.SetParent(userPrefab.transform.parent, false);
			userUiContainer.Add(userUiComponent);
			userUiObjectContainer.Add(obj);
			userPrefab.gameObject.SetActive(false);
		}

		// Rows are marked only when users exist; with an empty list, activeUser is never looked
		// up.
		if(userContainer.bloodPressureUsers.Count > 0)
		{
			SetUserActive(userContainer.activeUser);
		}

		// When Load reports that users exist, measurements are fetched for the active user;
		// otherwise for id 0.
		if (isUsersExistent)
		{
			BluetoothManager.instance.GetMeasurements(userContainer.activeUser);
		}
		else
		{
			BluetoothManager.instance.GetMeasurements(0);
		}

		RefreshTexts();
	}
}
