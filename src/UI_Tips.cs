using UnityEngine;
using UnityEngine.UI;

public class UI_Tips : MonoBehaviour
{
    public TextAsset TipsAsset;
    public TextAsset TipsAssetEn;
	// Use this for initialization
	void Start ()
    {
        // Only the English asset is read; a trailing newline leaves an empty last entry that can
        // be picked.
        string[] lines = TipsAssetEn.text.Split('\n');

        GetComponent<Text>().text = lines[ Random.Range(0, lines.Length) ];

	}

	// Update is called once per frame
	void Update () {
	
	}
}
