using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CameraZoom : MonoBehaviour
{

	/// <summary>
	/// Specifcy which value of the lists affect the zoom effect.
	/// MoveCamera: ZoomValue & HeightValue;
	/// FieldOfView: FOVValue & YawValue
	/// Hybrid: All Lists contribute.
	/// </summary>
	public enum ZoomType {
		Hybrid,
		MoveCamera,
		FieldOfView
	}

	public Transform ZoomPivot; //Pivot for Camera to shift towards when zooming, set in code.
	[Header("RequiredConnections:")]
	public Targetting targetSystem; //Reference to Targetting System.
	public GameObject scope; //Scope Effect.
	public GameObject VisionBlock;

	[Header("")]
	private float defaultRotation; //Camera's Default Rotation.
	private float defaultHeight; //Camera's Default Height.
	private GameCamera gameCamera; //Reference for Game Camera
	private int zoomLv = 0; //Current Lv of Zoom
	private float oldXSensitivity; //Keep in memory previous X Sensitivity
	private float oldYSensitivity; //Keep in memory previous Y Sensitivity
	public CameraZoom.ZoomType zoomtype; //Specifcy which value of the lists affect the zoom effect.
	public bool useZoomPivot = false; //Specify if Should Use Special Nest Camera Pivot.
	public bool DisableZoomScreenShake = true; //Should we Disable Zoom Screen Shake.
	public float CameraZoomSensitivity = 0.25f; // Keep the camera sensitivity in memory.

	/// <summary>
	/// FOV and Yaw are incremental.
	/// ZoomValue and HeightValue are absolute.
	/// </summary>
	[Header("FOV Zoom")]
	public List<float> FOVValue = new List<float>(); //The higher the number, the lower the Field of View. 
	public List<Vector2> YawValue = new List<Vector2>(); //Min and Max Value the camera can ride pitch.
	[Header("Camera Zoom")]
	public List<float> ZoomValue = new List<float>(); //The lower the number, the closer the camera.
	public List<float> HeightValue = new List<float>(); //The lower the number, the lower the Height.

	[Header("Scope Display")]
	public bool useScope = false; //Is there a Scope Effect such as Near Camera, Sniper Scope, Heat Effect, etc.
	bool init = false;

	private float rotationOffset = 12.0f;
	private bool pitchOffset = false; //Is the pitch lowered by rotationOffset while zoomed in.

	CameraShake cameraShake;
	CameraShake aimShake;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// Init runs from Awake, Reset and every zoom input, so this guard keeps the level-0
		// entries below from being inserted more than once.
		if(init)
			return;
		
		//Get Game Camera from the parent.
		gameCamera = Camera.main.transform.GetComponentInParent<GameCamera>();

		if(gameCamera == null) //If the Camera isn't contain within two or so Prefabs,
			gameCamera = Camera.main.transform.GetComponent<GameCamera>(); //Get's the component it's Direct

		//Store's Default Value.
		defaultRotation = gameCamera.transform.localRotation.x;
		defaultHeight = gameCamera.transform.localPosition.x;

		//Disable Scope to display Character.
		DisableScope();

		//Zoom Setup
		ZoomValue.Insert(0, 0);
		HeightValue.Insert(0, transform.position.y);
		FOVValue.Insert(0, gameCamera.minimumFOV);
		YawValue.Insert(0, new Vector2(-40, 20));
		// Only the first zoom level is offset by the camera's distance.
		ZoomValue[1] += gameCamera.distance;


		//Zoom Setup for Aimming
		if (DisableZoomScreenShake)
			cameraShake = GetComponentInChildren<CameraShake>();
		// Applies level 0 at startup. Zoom(int) does not call Init and does not change zoomLv.
		Zoom(0);

		init = true;
	}

	void Reset() {

		Init();
	}

	public void ResetZoom()
	{
		zoomLv = 0;
		Zoom(0);
	}

	public void Zoom()
	{
		Init();	

		if (useZoomPivot && ZoomPivot == null) {
			
			// The pivot is looked up only while ZoomPivot is null. It replaces the level-1 values
			// with the CrowsNest values.
			CrowsNest crowsNest = gameCamera.playerCar.GetComponentInChildren<CrowsNest>();
			ZoomPivot = crowsNest.transform;
			CameraZoomSensitivity = crowsNest.CameraZoomSensitivity;
			FOVValue[1] = crowsNest.FOV;
			YawValue[1] = crowsNest.YawValue;
			HeightValue[1] = crowsNest.HeightValue;
			ZoomValue[1] = crowsNest.ZoomValue + gameCamera.distance;
		}

		// Hybrid reads every list at the same level as FOVValue, so all four lists need as many
		// entries. For example, two FOV entries give a count of 3 after the insert, so levels 0, 1
		// and 2 are used and the next input wraps to 0.
		int maxZoomLv = zoomtype == CameraZoom.ZoomType.MoveCamera ? ZoomValue.Count -1 : FOVValue.Count -1;
			
		if (zoomLv < maxZoomLv) {
			if (cameraShake != null)
				cameraShake.UseShake = !DisableZoomScreenShake;
			gameCamera.ShakeZoomAim = DisableZoomScreenShake;
			zoomLv++;
		} else {
			if (cameraShake != null)
				cameraShake.UseShake = true;
			gameCamera.ShakeZoomAim = false;
			zoomLv = 0;
		}
		Zoom(zoomLv);
	}
	protected void Zoom(int _lv) {
		gameCamera.targetting.zoomType = zoomtype;
		switch (zoomtype) {
		case CameraZoom.ZoomType.MoveCamera:
			ZoomCameraType(_lv);
			break;
		case CameraZoom.ZoomType.FieldOfView:
			ZoomFoVType(_lv);

			// Leaving level 0 lowers the pitch by 12 and coming back to it raises it by 12 again, so
			// the Zoom(0) call from Init and a reset at level 0 leave it as it is.
			if (pitchOffset != (_lv != 0)) {
				pitchOffset = _lv != 0;
				gameCamera.CurrentMovementRotation += pitchOffset ? new Vector3(-rotationOffset, 0, 0) : new Vector3(rotationOffset, 0, 0);
			}
			break;
		case CameraZoom.ZoomType.Hybrid:
			ZoomCameraType(_lv);
			ZoomFoVType(_lv);
			break;
		default:
			break;
		}
		if(_lv == 0) {
			if(useZoomPivot && ZoomPivot != null) {
				gameCamera.ResetPivotPoint();
			}

			//Restore Old Sensitivity
			gameCamera.CameraSensitivityModifier = 1;
		} else {
			if(useZoomPivot && ZoomPivot != null) {
				gameCamera.SetPivotPoint(ZoomPivot);
			}

			//Update Old Sensitivity
			gameCamera.CameraSensitivityModifier = CameraZoomSensitivity;
		}

		if (useScope && _lv == 0) {
			DisableScope();
		} else if (useScope) {
			EnableScope();
		}


	}

	private void ZoomCameraType(int _lv) {
		gameCamera.ZoomDistance = ZoomValue[_lv];
		// Distance changes at once, while height tweens over 0.3 seconds.
		DOVirtual.Float(gameCamera.height, HeightValue[_lv], .3F, delegate(float a) {  
			gameCamera.height = a;
		});
	}

	private void ZoomFoVType(int _lv) {
		DOVirtual.Float(gameCamera.FieldOfView, FOVValue[_lv], .3F, delegate(float a) {
			gameCamera.FieldOfView = a;
		});
		// Pitch limits change at once, while the FOV tweens.
		gameCamera.MinYawAngle = YawValue[_lv].x;
		gameCamera.MaxYawAngle = YawValue[_lv].y;
	}

	private void EnableScope() {
		if(scope != null)
			scope.SetActive(true);
		if(VisionBlock != null)
			VisionBlock.SetActive(true);
	}

	private void DisableScope() {
		if(scope != null)
			scope.SetActive(false);
		if(VisionBlock != null)
			VisionBlock.SetActive(false);
	}

	void OnEnable()
	{
		// Every subscription here is removed in OnDisable, so re-enabling does not add duplicate
		// handlers.
		EventManager.OnZoomInput += Zoom;

		MissionEvents.OnMissionComplete += ResetZoom;
		MissionEvents.OnMissionFail += ResetZoom;

		MissionEvents.OnExternalFailMission += ResetZoom;
		MissionEvents.OnExternalCompleteMission += ResetZoom;
	}

	void OnDisable()
	{
		EventManager.OnZoomInput -= Zoom;

		MissionEvents.OnMissionComplete -= ResetZoom;
		MissionEvents.OnMissionFail -= ResetZoom;

		MissionEvents.OnExternalFailMission -= ResetZoom;
		MissionEvents.OnExternalCompleteMission -= ResetZoom;
	}
		
		

}
