/*
 * Rotates this transform from swipe drags, from the gyroscope, or from the mouse through
 * TouchRotation. Start leaves the gyro off, so swipes turn the view. AttachGyro enables the sensor
 * and then, in order, resets the base orientation, takes a horizontal calibration from the current
 * attitude, records the camera's horizontal heading and combines these into referanceRotation.
 * After that, Update eases the camera toward the mapped attitude every frame. DetachGyro returns
 * control to drags, and a double tap toggles full screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 旋转摄像机
/// </summary>
public class CameraRotateCtrl : MonoBehaviour
{


	void Start()
	{
		_gyroenabled = false;
	}

	void OnEnable()
	{
		EasyTouch.On_Swipe += OnDrag;
		EasyTouch.On_DoubleTap += OnDoubleTap;
	}

	void OnDisable()
	{
		EasyTouch.On_Swipe -= OnDrag;
		EasyTouch.On_DoubleTap -= OnDoubleTap;
	}
	void Update()
	{
		if (_gyroenabled)
		{
			GyroRotation();
		}
	}

	/// <summary>
	/// 关闭陀螺仪
	/// </summary>
	public void DetachGyro()
	{
		_gyroenabled = false;
		Debug.Log("========切换到触摸模式==========");
	}


	/// <summary>
	/// 打开陀螺仪
	/// </summary>
	public void AttachGyro()
	{
		_gyroenabled = true;

		// The sensor is enabled before the calibration reads Input.gyro.attitude, and the
		// reference is computed last from the base orientation and the calibration.
		Input.gyro.enabled = true;
		ResetBaseOrientation();
		UpdateCalibration(true);
		UpdateCameraBaseRotation(true);
		RecalculateReferenceRotation();

		Debug.Log("========切换到陀螺仪==========");
	}

	/// <summary>
	/// The same factor scales drag deltas and sets the per-frame slerp fraction for the gyro.
	/// </summary>
	const float _lowpassfilterfactor = 0.2f;

	private bool _gyroenabled;
	public bool GyroEnable
	{
		get
		{
			return _gyroenabled;
		}
		set
		{
			_gyroenabled = value;
		}
	}

	/// <summary>
	///  如果不使用陀螺仪传感器，可以采取拖动的方法
	/// </summary>
	/// <param name="gesture"></param>
	void OnDrag(Gesture gesture)
	{
		Debug.LogFormat("onDrag:{0},{1}", gesture.deltaPosition, _gyroenabled);
		if (!_gyroenabled)
		{
			// A vertical drag pitches and a horizontal drag yaws in the opposite direction, scaled
			// by 0.2: a 10-pixel drag turns the view 2 degrees.
			Vector3 euler = transform.rotation.eulerAngles + new Vector3(gesture.deltaPosition.y, -gesture.deltaPosition.x, 0) * _lowpassfilterfactor;
			
			Vector3 temp = Vector3.zero;
			// eulerAngles gives x in 0 to 360. Looking up 10 degrees reads 350, so 360 is
			// subtracted to get -10 before the pitch is clamped to plus or minus 90; looking down
			// gives 0 to 90 and needs no shift. Roll is set to zero.
			if (transform.forward.y>0)
			{
				temp = new Vector3(Mathf.Clamp(euler.x - 360, -90, 90), euler.y, 0);
			}
			else
			{
				temp = new Vector3(Mathf.Clamp(euler.x, -90, 90), euler.y, 0);
			}

			transform.eulerAngles = temp;
		}
	}

	void OnDoubleTap(Gesture gesture)
	{
        Screen.fullScreen = !Screen.fullScreen;//全屏/或者非全屏

        Logger.LogFormat(" OnDoubleTap --- {0} -- ",Screen.fullScreen);
	}
    /// <summary>
    /// Turns the camera by the angle between the rays through two screen points on the near plane,
    /// around their cross product, with the angle negated.
    /// </summary>
    private void RotateCamera(Camera camera,Vector3 startPos,Vector3 endPos)
    {
        startPos = new Vector3(startPos.x, startPos.y, camera.nearClipPlane);
        endPos = new Vector3(endPos.x, endPos.y, camera.nearClipPlane);

        Vector3 startRay = camera.ScreenToWorldPoint(startPos);
        Vector3 endRay = camera.ScreenToWorldPoint(endPos);

        Vector3 nslerpStartRay = startRay - camera.transform.position;
        nslerpStartRay.Normalize();

        Vector3 nSlerpEndRay = endRay - camera.transform.position;
        nSlerpEndRay.Normalize();
        Vector3 norm = Vector3.Cross(nslerpStartRay, nSlerpEndRay);
        float rotAngle = Vector3.Angle(nslerpStartRay, nSlerpEndRay);

        camera.gameObject.transform.Rotate(norm, -rotAngle, Space.Self);

    }

	public void TouchRotation()
	{
		bool leftButtonKeyDown = Input.GetMouseButton(0);
		if (leftButtonKeyDown)
		{
			// While the left button is held, the mouse axes times rotationSpeed are added to the
			// Euler angles each frame.
			float x = Input.GetAxis("Mouse X") * rotationSpeed;
			float y = Input.GetAxis("Mouse Y") * rotationSpeed;
			transform.eulerAngles += new Vector3(-y, x, 0);
		}
	}

	//调节镜头旋转速率的属性
	public float rotationSpeed = 100;
	readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
	readonly Quaternion landscapeRight = Quaternion.Euler(0, 0, 90);
	readonly Quaternion landscapeLeft = Quaternion.Euler(0, 0, -90);
	readonly Quaternion upsideDown = Quaternion.Euler(0, 0, 180);

	private void GyroRotation()
	{
		if (!Input.gyro.enabled)
		{
			Debug.LogWarning("========陀螺仪不可用==========");
		}
		
		// Each frame the rotation moves 20% of the way toward cameraBase times the converted
		// attitude. The speed of that easing therefore depends on frame rate.
		transform.rotation = Quaternion.Slerp(transform.rotation, cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix()), _lowpassfilterfactor);
	}

	Quaternion cameraBase = Quaternion.identity;
	Quaternion calibration = Quaternion.identity;
	Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
	Quaternion baseOrientationRotationFix = Quaternion.identity;
	Quaternion referanceRotation = Quaternion.identity;
	private void ResetBaseOrientation()
	{
		// GetRotFix returns identity, so baseOrientation ends up as Euler(90,0,0).
		baseOrientationRotationFix = GetRotFix();
		baseOrientation = baseOrientationRotationFix * baseIdentity;
	}
	private void UpdateCalibration(bool onlyHorizontal)
	{
		if (onlyHorizontal)
		{
			// The device's back direction is projected onto the XY plane. If that projection is
			// zero, the calibration falls back to identity.
			var fixedUp = Input.gyro.attitude * (-Vector3.forward);
			fixedUp.z = 0;
			if (fixedUp == Vector3.zero)
			{
				calibration = Quaternion.identity;
			}
			else
			{
				calibration = Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fixedUp);
			}
		}
		else
		{
			calibration = Input.gyro.attitude;
		}
	}
	private void UpdateCameraBaseRotation(bool onlyHorizontal)
	{
		if (onlyHorizontal)
		{
			// The camera's heading is flattened onto the horizontal plane. When the camera points
			// straight up or down, the result is zero and the base becomes identity.
			var fw = transform.forward;
			fw.y = 0;
			if (fw == Vector3.zero)
			{
				cameraBase = Quaternion.identity;
			}
			else
			{
				cameraBase = Quaternion.FromToRotation(Vector3.forward, fw);
			}
		}
		else
		{
			cameraBase = transform.rotation;
		}
	}
	private void ResetCamRotation()
	{
		transform.rotation = Quaternion.identity;
	}
	private Quaternion GetRotFix()
	{
		return Quaternion.identity;
	}
	static Quaternion ConvertRotation(Quaternion q)
	{
		// Negates z and w of the sensor quaternion before it is applied to the camera.
		return new Quaternion(q.x, q.y, -q.z, -q.w);
	}
	private void RecalculateReferenceRotation()
	{
		// The reference undoes both the calibration and the base orientation, and it is applied to
		// every attitude reading in GyroRotation.
		referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
	}
	private void UpdateBaseCamRotation()
	{
		cameraBase = transform.rotation;
	}

}
