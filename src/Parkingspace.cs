using UnityEngine;

// The level's parking space: the level that finishing it unlocks.
[System.Serializable]
public class Parkingspace : MonoBehaviour {
	public string nextLevelName;
}
