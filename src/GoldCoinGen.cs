using UnityEngine;

public class GoldCoinGen : MonoBehaviour {
	public GameObject CoinPrefab;

	// Use this for initialization
	void Start () 
	{
		Transform s = GetComponent<Transform>();
		// Each child is only a marker: one coin is spawned at its position, parented beside this
		// generator rather than under it.
		foreach (Transform t in s) {

			GameObject coin = (GameObject)Instantiate (CoinPrefab);
			Transform coinTr = coin.GetComponent<Transform>();

			coinTr.SetParent(s.parent);

			coinTr.position = t.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
