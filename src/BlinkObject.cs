/*
 * Toggles an Image between fully opaque and fully transparent white, once per BlinkPeriod, for as
 * long as the component is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkObject : MonoBehaviour
{
    public Image Image;
    public float BlinkPeriod = 0.5f;

    public void OnEnable()
    {
        StartCoroutine(BlinkAnimation());
    }

    public IEnumerator BlinkAnimation()
    {
        while (true)
        {
            Image.color = new Color(1f, 1f, 1f, 1f);
            // Realtime waits keep blinking while timeScale is zero.
            yield return new WaitForSecondsRealtime(BlinkPeriod);
            Image.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSecondsRealtime(BlinkPeriod);
        }
    }

    public void OnDisable()
    {
        // Stops the loop so re-enabling starts one fresh coroutine instead of two.
        StopAllCoroutines();
    }
}
