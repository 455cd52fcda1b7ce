/*
 * On Awake, sets this button's Image to ImageEn and its highlighted, pressed and disabled sprites
 * to the matching fields.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class LocalizerBtn : MonoBehaviour {
	public Sprite ImageEn;
	public Sprite ImageHighLightEn;
	public Sprite ImagePressEn;
	public Sprite ImageDisableEn;

	// Use this for initialization
	void Awake () 
	{
        changeLocalSprite(ImageEn, ImageHighLightEn, ImagePressEn, ImageDisableEn);
    }

	void changeLocalSprite(Sprite sp, Sprite sph, Sprite spp, Sprite spd)
	{
		Image img = GetComponent<Image>();
        if (img)
        {
            img.sprite = sp;
		}
		
		Button btn = GetComponent<Button>();
        if (btn)
        {
            // Replaces the whole SpriteState, so any state not set here has no sprite.
            btn.spriteState = new SpriteState { highlightedSprite = sph, pressedSprite = spp, disabledSprite = spd };
		}
	}
}
