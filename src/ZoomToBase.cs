/*
 * Switches the 2D camera between preset CamSetting views: the base, a locked or free map view, and
 * end-of-game views of the bus, the rocket or the defeat point. Start fills in both map settings
 * from the current screen size and zoom limits, subscribes to map resizes and to game end, and
 * locks to the base. Each switch runs HideAll, which stops camera tweens, restores cached pan
 * flags and hides the end-of-game objects. changeSetting then snaps the zoom and camera target
 * with smoothing briefly off. The tween methods move the camera target without changing the
 * setting.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using MapGeneration;
using UnityEngine;
using UnityEngine.Serialization;

public class ZoomToBase : MonoBehaviour
{
	[SerializeField] private CamSetting baseCam;
	[SerializeField] private Camera cam;
	[SerializeField] private ProCamera2D camera2D;
	[SerializeField] private float relativeMapPadding = 0f;

	public CamSetting CurrentSetting { get; private set; }

	private MapGenerationCoordinator mapGen;
	[SerializeField] private CamSetting mapLockedCam;
	[SerializeField] private CamSetting mapFreeCam;

	public CamSetting MapLockedCam =>  mapLockedCam;
	public CamSetting MapFreeCam =>  mapFreeCam;

	[SerializeField] private int switchBaseCamZoomOverride = 8;
	[SerializeField] private CamSetting busDrivingCam;
	[SerializeField] private CamSetting rocketCam;
	[SerializeField] private CamSetting defeatCam;

	[SerializeField] private KeepTargetPointOnMap targetPointKeeper;

	private float originalXSmoothing;
	private float originalYSmoothing;
	private ProCamera2DPanAndZoom zoom;

	private DefeatFocusPoint defeatObject;
	private LoadingBubbleBus loadingBubbleBus;
	private RocketWorldFocusPoint rocketWorldFocusPoint;

	private RAGameManager gameManager;

	private bool needsToRestorePanSettings;
	private bool cachedAllowZoom;
	private bool cachedAllowPan;
	
	private void Start()
	{
		zoom = cam.GetComponent<ProCamera2DPanAndZoom>();
		FindDefeatObject();
		FindVictoryObject();
		FindRocketObject();
		baseCam.cameraTarget = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseCameraTarget>().transform;
		HideAll();
		mapGen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGenerationCoordinator>();
		mapGen.MapResized += MapResized;
		// Both map views start at half the current screen height in world units, so entering the
		// map keeps the present zoom.
		mapLockedCam.camZoom = mapFreeCam.camZoom = camera2D.ScreenSizeInWorldCoordinates.y * 0.5f;

		mapLockedCam.maxZoomin = mapFreeCam.maxZoomin = zoom.MaxZoomInAmount;
		mapLockedCam.maxZoomout = mapFreeCam.maxZoomout = zoom.MaxZoomOutAmount;

		// The two map views differ only in allowPanAfter: the locked one keeps pan and zoom off,
		// and the free one allows both once switched to.
		mapLockedCam.allowPanBefore = mapFreeCam.allowPanBefore = false;
		mapLockedCam.allowPanAfter = false;
		mapFreeCam.allowPanAfter = true;

		// Saved so that ForceTempSmoothingOff can put the smoothing back after zeroing it.
		originalXSmoothing = camera2D.HorizontalFollowSmoothness;
		originalYSmoothing = camera2D.VerticalFollowSmoothness;

		// Runs after baseCam.cameraTarget is assigned above, so the camera snaps to the base
		// target.
		LockToBase();

		gameManager = RAGameManager.FindInstance();
		if (gameManager != null)
		{
			gameManager.GameFinished += OnGameFinished;
		}
	}

	/// <summary>
	/// The game's end: the defeat view, the rocket flying off when it was launched (it leaves in
	/// the GoingToGame state), else the bus driving away.
	/// </summary>
	private void OnGameFinished(bool won)
	{
		if (!won)
		{
			LockToDefeat();
		}
		else if (GameObjectSingleton<GUIStateManager>.Instance.CurrentState == GUIState.GoingToGame)
		{
			LockToRocketship();
		}
		else
		{
			LockToDrivingBus();
		}
	}

	private void FindDefeatObject()
	{
		if (defeatObject == null)
		{
			defeatObject = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<DefeatFocusPoint>();
		}
	}
	private void FindVictoryObject()
	{
		if (loadingBubbleBus == null)
		{
			loadingBubbleBus = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LoadingBubbleBus>();
		}
	}
	private void FindRocketObject()
	{
		if (rocketWorldFocusPoint == null)
		{
			rocketWorldFocusPoint = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RocketWorldFocusPoint>();
		}
	}
	private void OnDestroy()
	{
		if (mapGen != null)
		{
			mapGen.MapResized -= MapResized;
		}
		if (gameManager != null)
		{
			gameManager.GameFinished -= OnGameFinished;
		}
	}
	private void MapResized(Bounds bounds)
	{
		// Each edge is pushed outward by 1 plus relativeMapPadding world units. With padding 0 and
		// x bounds of -10 to 10, the left and right edges become -11 and 11.
		mapLockedCam.topBound = mapFreeCam.topBound = bounds.max.y + (1f + relativeMapPadding);
		mapLockedCam.bottomBound = mapFreeCam.bottomBound = bounds.min.y - (1f + relativeMapPadding);
		mapLockedCam.rightBound = mapFreeCam.rightBound = bounds.max.x + (1f + relativeMapPadding);
		mapLockedCam.leftBound = mapFreeCam.leftBound = bounds.min.x - (1f + relativeMapPadding);
	}

	public void LockToBase()
	{
		// A repeated call while already on the base target returns here, so it skips HideAll and
		// the zoom reset.
		if (CurrentSetting.cameraTarget == baseCam.cameraTarget) return;
		HideAll();
		changeSetting(baseCam);
		targetPointKeeper.enabled = false;
	}
	
	public void LockToMap()
	{
		HideAll();
		changeSetting(mapLockedCam);
		// The map views enable targetPointKeeper and call Activate, while the base and end-of-game
		// views disable it.
		targetPointKeeper.enabled = true;
		targetPointKeeper.Activate();
	}

	public void SetFreeMap()
	{
		HideAll();
		changeSetting(mapFreeCam);
		targetPointKeeper.enabled = true;
		targetPointKeeper.Activate();
	}

	public void LockToDrivingBus()
	{
		HideAll();
		FindVictoryObject();
		
		if (loadingBubbleBus != null)
		{
			// The target and direction are set before the same-target check, so a repeat call
			// still runs them after HideAll and skips only changeSetting.
			busDrivingCam.cameraTarget = loadingBubbleBus.transform;
			loadingBubbleBus.SetRandomDirection();
		}

		if (CurrentSetting.cameraTarget == busDrivingCam.cameraTarget) return;
		changeSetting(busDrivingCam);
		targetPointKeeper.enabled = false;
	}

	public void LockToRocketship()
	{
		HideAll();
		FindRocketObject();
		
		if (rocketWorldFocusPoint != null)
		{
			// The rocket is reactivated after HideAll deactivated it, and this also happens when
			// the check below returns early.
			rocketWorldFocusPoint.gameObject.SetActive(true);
			rocketCam.cameraTarget = rocketWorldFocusPoint.transform;
			rocketWorldFocusPoint.SetEngineLoop();
		}

		if (CurrentSetting.cameraTarget == rocketCam.cameraTarget) return;
		changeSetting(rocketCam);
		targetPointKeeper.enabled = false;
	}

	public void LockToDefeat()
	{
		HideAll();
		FindDefeatObject();
		
		if (defeatObject != null)
		{
			// The defeat object is re-shown after HideAll hid it, even if the camera already
			// follows it.
			defeatObject.gameObject.SetActive(true);
			defeatCam.cameraTarget = defeatObject.transform;
		}

		if (CurrentSetting.cameraTarget == defeatCam.cameraTarget) return;
		changeSetting(defeatCam);
		targetPointKeeper.enabled = false;
	}

	private void HideAll()
	{
		RestoreCachedSetting();
		FindDefeatObject();
		FindVictoryObject();
		FindRocketObject();
		
		if (defeatObject != null)
		{
			defeatObject.gameObject.SetActive(false);
		}

		if (loadingBubbleBus != null)
		{
			loadingBubbleBus.hideAll();
		}

		if (rocketWorldFocusPoint != null)
		{
			rocketWorldFocusPoint.gameObject.SetActive(false);
		}
	}

	private void RestoreCachedSetting()
	{
		// Kills the tweens on the camera target first, so a running TweenCameraPosition stops
		// moving it and its OnComplete does not fire. The flag below restores the pan settings in
		// that case.
		camera2D.CameraTargets[0].TargetTransform.DOKill();
		// Only TemporaryZoomTo sets the flag, so ZoomToAndLock leaves pan and zoom off until a
		// switch or RestorePanning.
		if (!needsToRestorePanSettings) return;
		zoom.AllowPan = cachedAllowPan;
		zoom.AllowZoom = cachedAllowZoom;
		needsToRestorePanSettings = false;
	}

	public void ZoomToAndLock(Transform target, Action zoomFinishedCallback = null)
	{
		// With no camera target there is nothing to move, so the callback runs at once.
		if (camera2D.CameraTargets == null || camera2D.CameraTargets.Count == 0)
		{
			zoomFinishedCallback?.Invoke();
			return;
		}
		
		zoom.AllowPan = false;
		zoom.AllowZoom = false;
		var targetPosition = target.position;
		TweenCameraPosition(targetPosition, () => zoomFinishedCallback?.Invoke());
	}

	public void TemporaryZoomTo(Vector3 position)
	{
		// A temporary zoom still in flight is killed and its saved flags are restored first, so
		// the cache below holds the real settings and not the forced-off ones.
		RestoreCachedSetting();
		if (camera2D.CameraTargets == null || camera2D.CameraTargets.Count == 0) return;
		
		needsToRestorePanSettings = true;
		cachedAllowPan = zoom.AllowPan;
		cachedAllowZoom = zoom.AllowZoom;
		zoom.AllowPan = false;
		zoom.AllowZoom = false;
		// RestoreCachedSetting, used as the completion callback, puts pan and zoom back after the
		// 0.25 s move.
		TweenCameraPosition(position, RestoreCachedSetting);
	}

	private void TweenCameraPosition(Vector3 position, Action callback)
	{
		var cameraPosition = camera2D.CameraTargets[0].TargetTransform;
		// SetUpdate(true) runs the tweens on unscaled time, so they still move while time is
		// paused or slowed. Both last 0.25 s and only the Y tween carries the callback.
		cameraPosition.DOMoveX(position.x, 0.25f).SetUpdate(true);
		cameraPosition.DOMoveY(position.y, 0.25f).SetUpdate(true).OnComplete(() => callback?.Invoke());
	}

	private void changeSetting(CamSetting camSetting)
	{
		CurrentSetting = camSetting;
		ForceTempSmoothingOff();
		// A duration of 0 applies the new zoom at once.
		camera2D.UpdateScreenSize(camSetting.camZoom, 0f, EaseType.EaseInOut);
		zoom.MaxZoomInAmount = camSetting.maxZoomin;
		zoom.MaxZoomOutAmount = camSetting.maxZoomout;
		
		//hack to force immediate updating without smoothing
		{
			zoom.enabled = false;
			zoom.enabled = true;
		}

		if (camSetting.cameraTarget != null)
		{
			// Only x and y are copied from the target, and the camera target keeps its own z.
			var cameraPosition = camera2D.CameraTargets[0].TargetTransform.transform;
			var newPosition = cameraPosition.position;
			var cameraTargetPosition = camSetting.cameraTarget.position;
			newPosition.x = cameraTargetPosition.x;
			newPosition.y = cameraTargetPosition.y;
			cameraPosition.position = newPosition;
		}
		zoom.AllowPan = camSetting.allowPanAfter;
		// Zoom is allowed exactly when pan is.
		zoom.AllowZoom = zoom.AllowPan;
	}

	private void ForceTempSmoothingOff()
	{
		camera2D.HorizontalFollowSmoothness = 0f;
		camera2D.VerticalFollowSmoothness = 0f;

		// After 0.1 s the smoothing values saved in Start come back, so only the snap in
		// changeSetting is unsmoothed.
		DOVirtual.DelayedCall(0.1f, () =>
		{
			camera2D.HorizontalFollowSmoothness = originalXSmoothing;
			camera2D.VerticalFollowSmoothness = originalYSmoothing;
		});
	}

	public void ForcePanningOff()
	{
		zoom.AllowPan = false;
		zoom.AllowZoom = false;
	}
	
	public void RestorePanning()
	{
		// Recomputes pan and zoom from the current setting, which undoes ForcePanningOff or
		// ZoomToAndLock.
		zoom.AllowPan = CurrentSetting.allowPanAfter;
		zoom.AllowZoom = zoom.AllowPan;
	}
}
