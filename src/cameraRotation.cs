using UnityEngine;

// The camera's orbit around the truck: its distance and the bounds of that distance.
[System.Serializable]
public class cameraRotation : MonoBehaviour {
	public float distance;
	public float min;
	public float max;
}
