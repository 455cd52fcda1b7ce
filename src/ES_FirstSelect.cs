using UnityEngine;
using UnityEngine.EventSystems;

public class ES_FirstSelect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Gives this object UI focus at scene start, so keys and gamepad work without a mouse.
        EventSystem.current.SetSelectedGameObject(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
