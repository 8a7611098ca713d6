/*
 * Singleton that hands out the Camera on its own object. GetCamera fetches the component lazily,
 * so it works even when called before this object's Awake has run.
 */
using UnityEngine;
using BE;

public class CameraUnityUI_Only : MonoBehaviour 
{
	// ____________________________________________________________________________
	// Singleton

	private static CameraUnityUI_Only msThis = null;
    Camera mCamera; // pay attention to keep it referenced

	// ____________________________________________________________________________
	// Functions

	public static CameraUnityUI_Only GetInstance()
	{
		return msThis ?? (msThis = FindObjectOfType<CameraUnityUI_Only>());
	}

    public static Camera GetCamera()
    {
        CameraUnityUI_Only self = GetInstance();
        self.ExtractCamera();
        return self.mCamera;
    }

    void ExtractCamera()
    {
        // Fetches the component only while the cached reference is null, then reuses it.
        if (mCamera == null)
            mCamera = GetComponent<Camera>();
    }

    // ____________________________________________________________________________
    // Events

    void OnDestroy()
    {
        Utility.OnDestroySingleton(this, ref msThis);
    }

    void Awake()
    {
        Utility.OnAwakeSingleton(this, ref msThis);
        ExtractCamera();
    }
}
