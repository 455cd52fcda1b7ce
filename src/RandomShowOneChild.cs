/*
 * Turns on one child picked at random, weighted by Chance.
 */
using UnityEngine;
using System.Linq;

public class RandomShowOneChild : MonoBehaviour
{
    public float[] Chance;
	// Use this for initialization
	void Start ()
    {
        Transform owner = GetComponent<Transform>();
        float total = Chance.Sum();
        float rand = (float)(new System.Random().NextDouble() * total);
        int i = -1;
        // i is raised before Chance[i] is subtracted; e.g. Chance {1,3}, rand 2.5: i 0 leaves 1.5,
        // i 1 leaves -1.5, so child 1 is shown.
        for (;rand >0 && i < Chance.Length;i++,rand-= Chance[i])
        {
        }
        owner.GetChild(i).gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
