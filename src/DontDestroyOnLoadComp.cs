using UnityEngine;

public class DontDestroyOnLoadComp : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Passing the component still keeps its whole object alive across scene loads.
		Object.DontDestroyOnLoad(this);
	}
}
