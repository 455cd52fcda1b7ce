/*
 * On Awake, sets the Image on this object to ImageEn.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent (typeof(Image))]
public class Localizer : MonoBehaviour {
	public Sprite ImageEn;

	// Use this for initialization
	void Awake () 
	{
        changeLocalSprite(ImageEn);
	}

	void changeLocalSprite(Sprite sp)
	{
		Image img = GetComponent<Image>();
        if (img)
        {
            img.sprite = sp;
		}
	}
}
