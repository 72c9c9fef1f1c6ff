/*
 * Sizes this orthographic camera so 640 world units span the screen width, places it lower by an
 * amount picked from the aspect band, and scales the EventSystem drag threshold by the same ratio.
 * It runs on Awake, in edit mode too, and DoAdjust can be called again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class AdjustCamera : MonoBehaviour
{
    private float _originalWidth = 640;

    private void Awake()
    {
        DoAdjust();
    }

    public void DoAdjust()
    {
        var camera = GetComponent<Camera>();

        Debug.Log("screen width: " + Camera.main.pixelWidth + ", screen height: " + Camera.main.pixelHeight + ", aspect: " + Camera.main.aspect);

        // A 1080x1920 screen gives 1920*(640/1080) ≈ 1137.8 world units tall, so orthographicSize
        // ≈ 568.9.
        var realCameraSize = Camera.main.pixelHeight*(_originalWidth/Camera.main.pixelWidth);

        camera.orthographicSize = realCameraSize / 2f;
        // A 9:16 screen has aspect 0.5625 and lands in the middle band with no extra shift.
        if (Camera.main.aspect <= 0.55f)
        {
            camera.transform.position = new Vector3(0, realCameraSize/ -2f + 50f, -5f);
        }
        else if (Camera.main.aspect <= 0.7f)
        {
            camera.transform.position = new Vector3(0, realCameraSize/ -2f, -5f);
        }
        else
        {
            camera.transform.position = new Vector3(0, realCameraSize/ -2f - 125f, -5f);
        }

        // Sync eventsystem gap with pixel
        var eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        // Scales 20 pixels by screen width over 640: a 1080-wide screen gives 33.75, truncated to
        // 33.
        eventSystem.pixelDragThreshold = (int) (20 * Screen.width / _originalWidth);
    }
}
