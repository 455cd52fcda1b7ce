/*
 * Moves a slider by how far the main player has travelled toward negative z since its first
 * sighting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_PosBar : MonoBehaviour
{
    float ZeroZ;
    Slider m_Slider;
    public float Ratio = 0.1f;

    /// <summary>
    /// Waits each fixed update until a main player exists; m_Slider stays null until then, so
    /// Update skips.
    /// </summary>
    IEnumerator Start()
    {
        while( Game.Singleton.MainPlayer == null )
        {
            yield return new WaitForFixedUpdate();
        }

        ZeroZ = Game.Singleton.MainPlayer.Trans.position.z;
        m_Slider = GetComponent<Slider>();
    }

    void Update()
    {
        if( m_Slider == null )
        {
            return;
        }

        // Example: start z 0, now z -50, Ratio 0.1 gives 5.
        m_Slider.value = ( ZeroZ - Game.Singleton.MainPlayer.Trans.position.z ) * Ratio;
    }
}
