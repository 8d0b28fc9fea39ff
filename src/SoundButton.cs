using UnityEngine;
/// <summary>
/// Empty Start and Update; the component adds no behaviour.
/// </summary>
public class SoundButton : MonoBehaviour
{
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
