/*
 * Fits an orthographic camera's vertical size to the screen's aspect ratio at start, then again
 * whenever a check every tenth frame sees the screen size change.
 */
using UnityEngine;

public class CameraComponent : MonoBehaviour
{	
    public float SCREENWIDTH = 10;
    public float SCREENHEIGHT = 11;
	
	int width;
	int height;
	
	Camera cameraComponent;

	
	void Start () 
	{
		cameraComponent = GetComponent<Camera>();
		FitCamera();
	}
	
	void Update()
	{
		if ((Time.frameCount % 10) == 0)	//No need to update every frame
		{
			if (width != Screen.width || height != Screen.height) 
			{
				FitCamera();
			}
		}
    }
	
	void FitCamera()
	{
        width = Screen.width;
        height = Screen.height;
        // The result is the larger of a floor and a value that grows with height/width. For
        // example, 1080x1920 gives 4.16*1920/1080 ≈ 7.40, while 1920x1080 gives about 2.34, so the
        // 2.36 floor wins.
        cameraComponent.orthographicSize = Mathf.Max(2.36f, 4.16f * height / width); //pour tablette
    }
}
