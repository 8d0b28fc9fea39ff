using UnityEngine;

/// <summary>
/// Empty Start and Update; the component adds no behaviour.
/// </summary>
public class StartBanner : MonoBehaviour {
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
