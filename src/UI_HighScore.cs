/*
 * Shows the stored best level and score when the panel wakes, gives its first child button
 * selection so a gamepad can use it, and destroys the panel on Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HighScore : MonoBehaviour
{
    public Text LbHighScore;
    public Text LbHighLevel;
    
    void Awake()
    {
        LbHighLevel.text = Game.Singleton.HighLevel.ToString();
        LbHighScore.text = Game.Singleton.HighScore.ToString();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
    }

    void Update()
    {

    }

    public void Close()
    {
        Destroy( gameObject );
    }
}
