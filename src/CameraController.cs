using UnityEngine;
using System.Collections;

using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.UI;

[RequireComponent(typeof(ProCamera2DForwardFocus))]
[RequireComponent(typeof(ProCamera2DNumericBoundaries))]
[RequireComponent(typeof(ProCamera2DLimitDistance))]
[RequireComponent(typeof(Transform))]
public class CameraController : MonoBehaviour {

	private const float kDurationOfFall = 0.5f;
	public float DurationOfFall{ get{ return CameraController.kDurationOfFall; } }

	private static Transform _playerTransform;
	public Transform player;

	public Transform ground;

    public static bool deleteTriggerOverride = false;

	private ProCamera2DNumericBoundaries _bounds;
	private ProCamera2DForwardFocus _camFocus;
	private ProCamera2DLimitDistance _camLimitDistance;

	private float _camTopFocus;
	private float _camBottomFocus;

	private const int kPixelsToUnityUnits = 64;

	private Coroutine _camOffsetOverTimeRoutine = null;

	[Header("WebGL Specific Stuff")]
	public Image webSideBarImage;

	public Vector2 designResolution = new Vector2 (640f, 960f);
	public float deisgnOrthographicSize = 7.5f;

    public void ForceToggle(bool turnOn)
    {
        ProCamera2D.Instance.enabled = turnOn;
    }

    public void SetOffset(float offset)
    {
        ProCamera2D.Instance.OverallOffset = new Vector2(0, offset);
    }


	void Awake () 
	{
		_cam = Camera.main;

        _playerTransform = FindObjectOfType<PlayerController>().gameObject.transform;
		_bounds = GetComponent<ProCamera2DNumericBoundaries> ();
		_camFocus = ProCamera2D.Instance.GetComponent<ProCamera2DForwardFocus> ();
		_camLimitDistance = ProCamera2D.Instance.GetComponent<ProCamera2DLimitDistance> ();
		_camBottomFocus = _camFocus.BottomFocus;
		_camTopFocus = _camFocus.TopFocus;

		//calc the orthographic size to keep X consitent relative to the designResolution
		float designAspect = designResolution.x/designResolution.y;
		float boundaryVarient = 0f;

		if (designAspect != Camera.main.aspect) {
			float differenceFactor = designAspect*deisgnOrthographicSize*2f;
			float orthoSize = differenceFactor / (_cam.aspect*2f);
			boundaryVarient = orthoSize - deisgnOrthographicSize;
			_cam.orthographicSize = orthoSize;
		}


		_bottomBoundry = ground.position.y + boundaryVarient;

		_bounds.BottomBoundary = _bottomBoundry;
		Utility.SetPosY(transform, transform.position.y+boundaryVarient);
	}
		
	private float _bottomBoundry = -0.2864661f;

	private Vector2 _defaultTargetOffset = new Vector2 (0f, 0f);
	public Vector2 DefaultTargetOffset{ get{return _defaultTargetOffset;} }

	public float InitateCameraPanForGameStart(bool instant)
	{
		float delay;

		if (instant) {
			_bounds.BottomBoundary += kPanLength;
			delay = 0f;
		} else {
			StartCoroutine (PanCam ());
			delay = 1f;
		}

		return delay;
	}
		
	public void ResetForNewGame()
	{
		_bounds.BottomBoundary = _bottomBoundry;
		SetFollowPlayer (true);
	}

	public void ResetCamera(float yPos)
	{
		_camFocus.BottomFocus = _camBottomFocus;
		_camFocus.TopFocus = _camTopFocus;

		_bounds.BottomBoundary = yPos;
	}

	public void KillSetCamOffsetOverTimeRoutine()
	{
		if (_camOffsetOverTimeRoutine != null) 
		{
			StopCoroutine (_camOffsetOverTimeRoutine);
		}
	}

	public void SetCameraOffsetOverTime(Vector2 offset, float duration)
	{
		KillSetCamOffsetOverTimeRoutine ();
		_camOffsetOverTimeRoutine = StartCoroutine(SetCameraOffsetOverTimeRoutine (offset, duration));
	}

	public void SetLimitDistanceEnabled(bool enabled)
	{
		_camLimitDistance.enabled = enabled;
	}

	private IEnumerator SetCameraOffsetOverTimeRoutine(Vector2 offset, float duration)
	{
		CameraTarget target = ProCamera2D.Instance.GetCameraTarget (player);

		if (target != null) 
		{
			Vector2 currentOffset = target.TargetOffset;
			Vector2 totalOffset = offset - currentOffset;

			float counter = 0f;

			while (true) 
			{
                if (!GameStatics.Game_Paused)
                {
                    Vector2 value = new Vector2((totalOffset.x / duration * counter) + currentOffset.x,
                                                      (totalOffset.y / duration * counter) + currentOffset.y);

                    target.TargetOffset = value;

                    if (counter >= duration)
                    {
                        break;
                    }

                    counter += Time.deltaTime;
                }

				yield return Yield.EndOfFrame;
			}

			target.TargetOffset = offset;
		}
	}

	private const float kPanLength = 2.25f;
	private const float kDurationOfPan = 1f;

	private IEnumerator PanCam()
	{
		ProCamera2D.Instance.enabled = false;
		float counter = 0f;
		float t = kDurationOfPan;

		Vector3 pos = _cam.transform.position;
		Vector3 target = new Vector3 (pos.x, pos.y + kPanLength, pos.z);

		while (counter < kDurationOfPan) 
		{
			Vector3 lerp = Vector3.Lerp (pos, target, t*counter);
			_cam.transform.position = lerp;
			counter += Time.deltaTime;
			yield return null;
		}

		_bounds.BottomBoundary += kPanLength;
		ProCamera2D.Instance.enabled = true;
	}
		
	public void SetFollowPlayer(bool follow)
	{
		if (follow) 
		{
			ProCamera2D.Instance.AddCameraTarget(player, 0f, 1f, 0f, new Vector2(0f, 0f));
			_camFocus.enabled = true;
		} 
		else 
		{
			StopAllCoroutines ();
			StartCoroutine (StopCamFollow ());
            
		}

	}

	private IEnumerator StopCamFollow()
	{
		yield return Yield.WaitSeconds (kDurationOfFall);

		_camFocus.enabled = false;
		ProCamera2D.Instance.RemoveCameraTarget (player, 0f);

		float boundry = transform.position.y - 2 * Camera.main.orthographicSize;

		if (boundry > _bottomBoundry) {
			_bounds.BottomBoundary = boundry;
		}
	}
		

	private static Camera _cam = null;
	public float LeftBoundry { get{return Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0 - Camera.main.transform.position.z)).x; } }
	public float RightBoundry { get{return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0 - Camera.main.transform.position.z)).x; } }

	void Update () 
	{
		#if (UNITY_WEBGL == true && UNITY_EDITOR == false)
		float rightPad = Screen.width/12f/2f;
		float leftPad = rightPad * 4.3f;
		float heightPad = (Screen.height/12f/2f)*-1.2f;

		webSideBarImage.rectTransform.offsetMax = new Vector2(rightPad, heightPad);
		webSideBarImage.rectTransform.offsetMin = new Vector2(leftPad,heightPad);
		#endif
	}

	public static float GetDeleteTriggerLocation()
	{
        if (!deleteTriggerOverride)
        {
            return (_playerTransform.position.y - 10f);

        }
        else
        {
            return float.MinValue;
        }

	}

    public static float GetBGDeleteTriggerLocation()
    {
        if (!deleteTriggerOverride)
        {
            return _playerTransform.position.y - 30f;
        }
        else
        {
            return float.MinValue;
        }
    }
}
