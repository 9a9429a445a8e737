/*
 * A lazily created single instance whose camera lookup returns Camera.main, the enabled camera
 * tagged MainCamera.
 */
using UnityEngine;

/// <summary>
/// VR SDK 适配：当前使用的相机
/// </summary>
public class SDKAdapter
{
    static SDKAdapter mInstance;

    public static SDKAdapter GetIntance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SDKAdapter();
            }
            return mInstance;
        }
    }

    public Camera GetCurrntCamera()
    {
        return Camera.main;
    }
}
