using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes its transform for a given time, then puts it back where it was.
/// </summary>
public class Shake : MonoBehaviour
{
    public float magnitude = 10f;

    private float shakeTime;
    private Vector3 origin;

    public void PlayShakeCamera(float seconds)
    {
        // A shake during a shake only extends it; the first origin is kept.
        bool running = shakeTime > 0f;
        shakeTime = Mathf.Max(shakeTime, seconds);
        if (!running)
        {
            origin = transform.localPosition;
            StartCoroutine(DoShake());
        }
    }

    private IEnumerator DoShake()
    {
        while (shakeTime > 0f)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0f);
            yield return null;
            shakeTime -= Time.deltaTime;
        }
        transform.localPosition = origin;
    }

    private void OnDisable()
    {
        // Coroutines stop with the object, so the position is restored here.
        if (shakeTime > 0f)
        {
            shakeTime = 0f;
            transform.localPosition = origin;
        }
    }
}
