/*
 * Builds scene objects with Program's text commands ("add", "set", "call", "key", "frames"), runs
 * frames, and checks the values the components wrote onto those objects or into their static
 * fields. Each fact starts the app with InProcess.Start, creates its objects under its own root
 * paths, and most destroy those roots at the end so a later fact does not find them. Run, Get and
 * Near are the shared helpers. Several checks read static state (ControllAnimation.progress,
 * SpeedSlider.value, the Provider flags, InternetConnection.isConnected), so a fact resets or sets
 * that state before asserting on it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PrefabEvolution;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The components attached in scenes (issue 12), added and set as the editor would.</summary>
public class ComponentTests{

	/// <summary>
	/// Commands run strictly in order, so an "add" must come before any "set" or "call" that names
	/// its component.
	/// </summary>
	private static void Run(params string[] commands){
		foreach(string command in commands){
			Program.Run(command);
		}
	}

	/// <summary>
	/// The marker test expects null from this once a component has been removed.
	/// </summary>
	private static T Get<T>(string path){
		return Program.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// Absolute tolerance of 0.001, so 0.36 against 0.3605 passes; the message carries both values
	/// for a failing case.
	/// </summary>
	private static void Near(float expected, float actual){
		Assert.True(Mathf.Abs(expected - actual) < 0.001f, "expected " + expected + ", got " + actual);
	}

	// ---- artery preview ----

	[Fact]
	public void TheArteryPreviewDrivesItsModifiersMaterialsBubblesAndAnimationFromTheSlider(){
		InProcess.Start();
		Run("add Art/Morph MegaMorph", "add Art/Morph2 MegaMorph", "add Art/Morph2 MeshRenderer", "set Art/Morph2 MeshRenderer sharedMaterial Cutout",
			"add Art/Morph3 MegaMorph", "add Art/Squeeze MegaSqueeze", "add Art/Glatt MegaNoise", "add Art/Glatt MegaSqueeze", "add Art/Glatt MegaPush",
			"add Art/Kollagen MeshRenderer", "set Art/Kollagen MeshRenderer sharedMaterial Cutout", "add Art/Fibro MegaSqueeze", "add Art/Fibro MegaSqueeze",
			"add Art/Endo/Girl/Boy MeshRenderer", "set Art/Endo/Girl/Boy MeshRenderer sharedMaterial Blend",
			"add Art/Warp WarpBubblePreview", "add Art/Warp/Bubble MegaBubbleWarp", "add Art/Anim Animator", "add Art/Anim ControllAnimation",
			"set Art/Anim ControllAnimation animators Art/Anim", "add Art SqzeezePreview");
		// All seven bubble slots point at the same Bubble object.
		for(int i = 1; i <= 7; i++){
			Program.Run("set Art/Warp WarpBubblePreview bubble0" + i + " Art/Warp/Bubble");
		}
		// Each range list holds one min,max pair per channel: two pairs for Morph and four for
		// Morph2, matching the two and four percents asserted below.
		foreach(string field in new[]{"megaMorph Art/Morph", "valuesMinMax 0,100;0,100", "megaMorph2 Art/Morph2", "valuesMinMax2 0,100;0,100;0,100;0,100",
				"megaSqueezes Art/Squeeze", "amountMinMax 0,1", "amountRadialMinMax 0,2", "warpBubblePreview Art/Warp", "glatteMasterzelleRef1 Art/Glatt",
				"glatteMasterzelleRef2 Art/Glatt", "glatteMasterzelleRef3 Art/Glatt", "megaMorph3 Art/Morph3", "glatteZelleL Art/Glatt", "glatteZelleR Art/Glatt",
				"glatteZelleLParent Art/Endo", "glatteZelleRParent Art/Endo", "endothelFarbe Art/Endo", "kollagen Art/Kollagen", "verschwinden Art/Morph2",
				"fibroblastHalb Art/Fibro", "endothelTopFarbe Art/Endo/Girl", "rMax 1", "sMax 1", "cMax 1", "sliderValue 50"}){
			Program.Run("set Art SqzeezePreview " + field);
		}
		// Two frames, so the first frame's morphs and the lowering of c that follows them have
		// both run before the checks.
		Program.Frames(2);
		// r = s = c = 0.5; c is lowered by 0.07 after the first morphs.
		Near(0.5f, Get<SqzeezePreview>("Art").progress);
		Near(0.36f, ControllAnimation.progress);
		// The Animator follows ControllAnimation because its animators field was set to Art/Anim.
		Near(0.36f, Get<Animator>("Art/Anim").normalizedTime);
		Assert.Equal(new[]{0f, 85f}, Get<MegaMorph>("Art/Morph").percents);
		// Rounded to three places so float error in the 0.43 × 100 product still compares equal to
		// 43.
		Assert.Equal(new[]{50f, 50f, 43f, 50f}, Get<MegaMorph>("Art/Morph2").percents.ConvertAll(p => (float)Math.Round(p, 3)));
		Near(43, Get<MegaMorph>("Art/Morph3").percents[0]);
		Near(0.5f, Get<MegaSqueeze>("Art/Squeeze").amount);
		Near(1, Get<MegaSqueeze>("Art/Squeeze").radialamount);
		// The bubble radius scales with the lowered c: 0.27 × 0.43 ≈ 0.1161.
		Near(0.27f * 0.43f, Get<MegaBubbleWarp>("Art/Warp/Bubble").radius);
		Assert.Equal(new Vector3(0.01f, 0, 0.01f), Get<MegaNoise>("Art/Glatt").Strength);
		// The Glatt squeeze is −0.25 × progress: −0.125 at 0.5 here, −0.25 at slider 100 and −0.05
		// at progress 0.2 further down.
		Near(-0.125f, Get<MegaSqueeze>("Art/Glatt").amount);
		Near(-0.0075f, Get<MegaPush>("Art/Glatt").amount);
		Assert.Equal(new Vector3(0.85f, 1, 0.85f), Program.Find("Art/Endo/Girl").transform.localScale);
		Near(0.35f, Get<Renderer>("Art/Morph2").sharedMaterial.floats["_Cutoff"]);
		Near(0.5f, Get<Renderer>("Art/Endo/Girl/Boy").sharedMaterial.floats["_Blend"]);
		Near(0.3704f, Get<Renderer>("Art/Kollagen").sharedMaterial.floats["_Cutoff"]);
		// Both squeezes on Fibro must get the same amount, not only the first one found.
		Assert.All(Program.Find("Art/Fibro").GetComponents<MegaSqueeze>(), f => Near(-0.25f, f.amount));
		// Squeeze ranges that do not match the squeezes leave the squeezes and morphs alone.
		Run("set Art SqzeezePreview amountRadialMinMax ", "set Art SqzeezePreview sliderValue 100", "frames 1");
		Near(0.5f, Get<MegaSqueeze>("Art/Squeeze").amount);
		Assert.Equal(new[]{0f, 85f}, Get<MegaMorph>("Art/Morph").percents);
		// The Glatt squeeze still follows the slider (−0.25 × 1) while Squeeze and Morph keep
		// their earlier values.
		Near(-0.25f, Get<MegaSqueeze>("Art/Glatt").amount);
		// progress set directly drives the preview while the slider stays where it is
		Run("set Art SqzeezePreview progress 0.2", "frames 1");
		Near(0.2f, Get<SqzeezePreview>("Art").progress);
		Near(-0.05f, Get<MegaSqueeze>("Art/Glatt").amount);
		// Destroying the root also removes every child built under Art.
		Object.Destroy(Program.Find("Art"));
	}

	// ---- mesh helpers ----

	[Fact]
	public void SnapToVertexFollowsItsMeshsVertexKeptWithinTheMesh(){
		InProcess.Start();
		// The mesh has two vertices, (0,0,0) and (1,2,3); vertex 0 plus the position (10,0,0) plus
		// the offset (0,1,0) gives (10,1,0).
		Run("add Mesh MeshFilter", "set Mesh MeshFilter sharedMesh 0,0,0;1,2,3", "set Mesh Transform position 10,0,0",
			"add Mesh/Pin SnapToVertex", "set Mesh/Pin SnapToVertex meshLinkObject Mesh", "set Mesh/Pin SnapToVertex offset 0,1,0", "frames 1");
		Assert.Equal(new Vector3(10, 1, 0), Program.Find("Mesh/Pin").transform.position);
		// Vertex 5 does not exist in a two-vertex mesh, so it is clamped to index 1: (20,0,0) +
		// (1,2,3) + (0,1,0) = (21,3,3).
		Run("set Mesh/Pin SnapToVertex vertexNr 5", "set Mesh Transform position 20,0,0", "frames 1");
		Assert.Equal(1, Get<SnapToVertex>("Mesh/Pin").vertexNr);
		Assert.Equal(new Vector3(21, 3, 3), Program.Find("Mesh/Pin").transform.position);
		Object.Destroy(Program.Find("Mesh"));
	}

	[Fact]
	public void SharedMeshMasterGivesItsSlavesItsMesh(){
		InProcess.Start();
		Run("add Master MeshFilter", "set Master MeshFilter sharedMesh 1,1,1", "add Slave MeshFilter", "add Master SharedMeshMaster",
			"set Master SharedMeshMaster slaves Slave", "frames 1");
		// Assert.Same requires the slave to hold the master's mesh instance itself, not an equal
		// copy.
		Assert.Same(Get<MeshFilter>("Master").sharedMesh, Get<MeshFilter>("Slave").sharedMesh);
		Object.Destroy(Program.Find("Master"));
		Object.Destroy(Program.Find("Slave"));
	}

	/// <summary>
	/// With updateEveryFrame false, a later change to 2000 is kept; with true, the next frame puts
	/// back 3100.
	/// </summary>
	[Theory]
	[InlineData(false, 2000)]
	[InlineData(true, 3100)]
	public void TransparencyQueueFixSetsTheQueueAtStartAndEachFrameOnlyWhenAsked(bool everyFrame, int queueAfterChange){
		InProcess.Start();
		Run("add Glass MeshRenderer", "set Glass MeshRenderer sharedMaterial Transparent", "add Glass TransparencyQueueFix",
			"set Glass TransparencyQueueFix queueDepth 3100", "set Glass TransparencyQueueFix updateEveryFrame " + everyFrame, "frames 1");
		Material material = Get<Renderer>("Glass").material;
		Assert.Equal(3100, material.renderQueue);
		material.renderQueue = 2000;
		Program.Frames(1);
		Assert.Equal(queueAfterChange, material.renderQueue);
		Object.Destroy(Program.Find("Glass"));
	}

	// ---- layout ----

	[Fact]
	public void LayoutAndTextSettersSizeFromTheScreenHeightAndDpi(){
		InProcess.Start();
		// Row gets 0.1 × Screen.height as its height and 0.075 × Screen.height as its width. Icon
		// keeps its 1:2 ratio rescaled so 133 maps to one Screen.dpi, e.g. 160 and 320 at 160 dpi.
		Run("add Row LayoutElement", "add Row LayoutHeightSetter", "set Row LayoutHeightSetter relativeHeight 0.1", "add Row LayoutWidthSetter",
			"add Icon LayoutElement", "set Icon LayoutElement preferredWidth 133", "set Icon LayoutElement preferredHeight 266", "add Icon SimpleLayoutDPISetter",
			"add Label Text", "add Label SimpleTextSetter", "set Label SimpleTextSetter relativeFontSize 0.25", "frames 1");
		Assert.Equal(0.1f * Screen.height, Get<LayoutElement>("Row").preferredHeight);
		Assert.Equal(0.075f * Screen.height, Get<LayoutElement>("Row").preferredWidth);
		Assert.Equal(Screen.dpi, Get<LayoutElement>("Icon").preferredWidth);
		Assert.Equal(2 * Screen.dpi, Get<LayoutElement>("Icon").preferredHeight);
		// The font size is truncated to an int, e.g. (int)(0.25 × 90) = 22.
		Assert.Equal((int)(0.25f * Screen.dpi), Get<Text>("Label").fontSize);
		// A changed relativeFontSize is applied on the next frame, not only at start.
		Run("set Label SimpleTextSetter relativeFontSize 0.5", "frames 1");
		Assert.Equal((int)(0.5f * Screen.dpi), Get<Text>("Label").fontSize);
		foreach(string name in new[]{"Row", "Icon", "Label"}){
			Object.Destroy(Program.Find(name));
		}
	}

	// ---- input and connection ----

	[Fact]
	public void TabMovesTheSelectionToTheNearestFieldBelowAndStaysAtTheLast(){
		InProcess.Start();
		// Right sits at the same height as Top, so Tab must skip it and pick Middle, the nearest
		// field below.
		Run("add Form/Top InputField", "add Form/Middle InputField", "add Form/Bottom InputField", "add Form/Right InputField",
			"set Form/Middle Transform position 0,-50,0", "set Form/Bottom Transform position 0,-100,0", "set Form/Right Transform position 100,0,0",
			"add Form TabNavigation", "call CoreBase/Modules/CoreUI EventSystem SetSelectedGameObject Form/Top", "key Tab");
		Assert.Equal("Middle", EventSystem.current.currentSelectedGameObject.name);
		// The second Tab reaches Bottom and the third finds nothing below, so the selection stays
		// there.
		Run("key Tab", "key Tab");
		Assert.Equal("Bottom", EventSystem.current.currentSelectedGameObject.name);
		// Clearing the selection keeps later facts from starting with a selected field.
		EventSystem.current.SetSelectedGameObject(null);
		Object.Destroy(Program.Find("Form"));
	}

	[Fact]
	public void TheConnectionTestSetsConnectedFromAPingToThisMachineAndCallsBack(){
		// Set before InProcess.Start so the address is in place when the app starts.
		Environment.SetEnvironmentVariable("PING_ADDRESS", "127.0.0.1");
		InProcess.Start();
		Run("add Net InternetConnection");
		InternetConnection host = Get<InternetConnection>("Net");
		int calls = 0;
		// Cleared first so the assertion shows that this test run set the flag.
		InternetConnection.isConnected = false;
		host.StartCoroutine(InternetConnection.TestConnection(() => calls++));
		// Polls up to 100 times 20 ms, about two seconds, pumping one frame each time so the
		// coroutine can advance; it stops at the first callback.
		for(int i = 0; i < 100 && calls == 0; i++){
			Thread.Sleep(20);
			Program.Frames(1);
		}
		// Exactly one callback: a second call would also fail here.
		Assert.Equal(1, calls);
		Assert.True(InternetConnection.isConnected);
		Object.Destroy(host.gameObject);
	}

	[Fact]
	public void InputSupplierLogsThePressedKeyAndDateMeTheCultureAndADate(){
		// Runs in a separate player process whose output echoes each command after "> ", followed
		// by what the components logged.
		string output = new PlayerRun().Run("frames 5", "add Keys InputSupplier", "key A", "frames 1", "add Date DateMe", "frames 1");
		// The pressed key is logged on the frame of the press, and "None" is logged on the next
		// frame.
		Assert.Contains("> key A\nA\n> frames 1\nNone\n", output);
		// The date is formatted with the current culture, the same culture DateMe reports.
		Assert.Contains(System.Globalization.CultureInfo.CurrentCulture.EnglishName + "\n" + new DateTime(2009, 12, 24) + "\n", output);
	}

	// ---- markers and states ----

	[Fact]
	public void CoreMarkerTakesOverALegacyMarkerAndItsVertexAndRemovesIt(){
		InProcess.Start();
		// Valve carries a VertexControlledMarker and Aorta a plain Marker, so both takeover paths
		// are covered.
		Run("add Heart MeshFilter", "add Heart/Valve VertexControlledMarker", "set Heart/Valve VertexControlledMarker xmlID valve",
			"set Heart/Valve VertexControlledMarker meshGameObject Heart", "set Heart/Valve VertexControlledMarker vertexNumber 3",
			"set Heart/Valve VertexControlledMarker distance 0,1,0", "add Heart/Valve CoreMarker",
			"add Heart/Aorta Marker", "set Heart/Aorta Marker xmlID aorta", "add Heart/Aorta CoreMarker");
		CoreMarker valve = Get<CoreMarker>("Heart/Valve"), aorta = Get<CoreMarker>("Heart/Aorta");
		Assert.Null(Get<Marker>("Heart/Valve"));
		Assert.Null(Get<Marker>("Heart/Aorta"));
		// xmlID becomes termID, and the vertex marker's distance becomes distanceToVertex.
		Assert.True(valve.useTerm && valve.snapToVertex);
		Assert.Equal("valve", valve.termID);
		Assert.Same(Program.Find("Heart"), valve.meshGameObject);
		Assert.Equal(3, valve.vertexNumber);
		Assert.Equal(new Vector3(0, 1, 0), valve.distanceToVertex);
		Assert.True(aorta.useTerm);
		// A plain Marker has no vertex, so snapToVertex stays false.
		Assert.False(aorta.snapToVertex);
		Assert.Equal("aorta", aorta.termID);
		Object.Destroy(Program.Find("Heart"));
	}

	/// <summary>
	/// Records each EnableStau call in order, so the test can count how often the Provider sent it.
	/// </summary>
	private class BloodController : MonoBehaviour{
		public readonly List<bool> stau = new List<bool>();
		void EnableStau(bool on){
			stau.Add(on);
		}
	}

	[Fact]
	public void ProviderKeepsTheBloodFlowStatesAndTellsTheBloodControllerOfAHeartAttackOnce(){
		InProcess.Start();
		// The object is named _BloodFlowController, the name under which the Provider's calls are
		// expected to reach it.
		BloodController controller = new GameObject("_BloodFlowController").AddComponent<BloodController>();
		Run("add States Provider", "call Provider.setHeartAttack", "call Provider.setHeartAttack", "call Provider.setFlattern true");
		Assert.True(Provider.isHeartAttack && Provider.isFlattern);
		Run("call Provider.stopHeartAttack");
		// Two setHeartAttack calls gave one true only, and stopHeartAttack added the false.
		Assert.Equal(new[]{true, false}, controller.stau);
		Run("call Provider.setHeartAttack", "call Provider.reset");
		// reset after a heart attack also sends false.
		Assert.Equal(new[]{true, false, true, false}, controller.stau);
		// Destroyed immediately so the States2 part runs with no controller present.
		Object.DestroyImmediate(controller.gameObject);
		Run("add States2 Provider", "call Provider.setHeartAttack", "call Provider.setExitus");
		// setExitus clears both the heart attack and the flattern flags.
		Assert.False(Provider.isHeartAttack || Provider.isFlattern);
		Assert.True(Provider.isExitus && Provider.exit);
		Provider.verkrampfung = Provider.cholesterin = 1;
		Run("call Provider.reset");
		Assert.False(Provider.isExitus);
		Assert.Equal(0, Provider.verkrampfung + Provider.cholesterin);
		Object.Destroy(Program.Find("States"));
		Object.Destroy(Program.Find("States2"));
	}

	// ---- sliders ----

	[Fact]
	public void TheSpeedSliderTurnsItsTrackIntoASpeedAndBackAndLeavesRoomForItsHandle(){
		InProcess.Start();
		Run("add MPB_Control/Speed Slider", "add MPB_Control/Speed/Area RectTransform", "add MPB_Control/Speed/Handle RectTransform",
			"set MPB_Control/Speed/Handle RectTransform sizeDelta 20,20", "add MPB_Control/Speed SpeedSlider", "set MPB_Control/Speed SpeedSlider slider MPB_Control/Speed",
			"set MPB_Control/Speed SpeedSlider sliderArea MPB_Control/Speed/Area", "set MPB_Control/Speed SpeedSlider sliderHandle MPB_Control/Speed/Handle");
		Slider slider = Get<Slider>("MPB_Control/Speed");
		SpeedSlider.value = 0.25f;
		Near(0.25f, slider.value);
		SpeedSlider.value = 4;
		// Above 1 the slider is 0.5 × value^0.25, so 4 maps to about 0.707. The inverse is (2 ×
		// slider)^4, which turns slider 1 into 16.
		Near(Mathf.Pow(4, 0.25f) * 0.5f, slider.value);
		Near(4, SpeedSlider.value);
		slider.value = 1;
		Near(16, SpeedSlider.value);
		SpeedSlider.Reset();
		Near(1, SpeedSlider.value);
		Program.Frames(1);
		// After a frame the track area is narrowed by the handle's width of 20.
		Assert.Equal(new Vector2(-20, 0), Get<RectTransform>("MPB_Control/Speed/Area").sizeDelta);
	}
}
