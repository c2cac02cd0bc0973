using UnityEngine;

// The truck's drive input, set by the HUD's pedals.
[System.Serializable]
public class DriveScript : MonoBehaviour {
	// 1 forward, -1 reverse, 0 off.
	public float gasInput;
	public bool brakeInput;
}
