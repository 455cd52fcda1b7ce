/*
 * Board surface the player lands on. While players touch it, it hands them its ExtraVelocity, and
 * takes it back when they leave or the board is destroyed. Once it rises more than half a unit
 * above the main player, it switches to alpha materials. Awake builds the player list and renderer
 * set, Start picks up the Animator and Transform, and the collision handlers keep the list in
 * step, returning the Player for subclasses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Board : MonoBehaviour {

    public bool IsTransparent { get { return m_Transparented; } }

    public int OccupyY = 1;

    public Vector3 ExtraVelocity;

    public float BoardWidth, BoardHeight;

    private Animator m_Ani;

    public bool IsPlayerEnterPlay;

    public AnimationCurve LevelChance;

    [HideInInspector]
    public float CurrentLevelChance;

    protected List<Player> m_CurrPlayer;

    protected Transform m_Trans;

    protected bool m_Transparented;

    public Material[] AlphaMaterial;

    protected IEnumerable<Renderer> m_Renderers;

    protected virtual void Awake() {
        m_CurrPlayer = new List<Player>();
        m_Renderers = GetComponentsInChildren<Renderer>();
    }

    // Use this for initialization
    protected virtual void Start () {
        m_Ani = GetComponent<Animator>();
        m_Trans = GetComponent<Transform>();
        if (!IsPlayerEnterPlay && m_Ani!=null) {
            m_Ani.Play("Default");
        }
    }

    // Update is called once per frame
    void Update () {
        if (Game.Singleton.MainPlayer == null)
            return;
        // Turning transparent is one-way: the flag is set before the material check, so after a
        // warning about too few AlphaMaterial entries the swap is never retried.
        if (!m_Transparented) {

            if (m_Trans.position.y > Game.Singleton.MainPlayer.Trans.position.y + 0.5f) {

                m_Transparented = true;

                Animator ani = GetComponent<Animator>();

                if (ani != null) {
                    ani.SetTrigger("TrAlpha");
                }

                int idx = 0;

                if (AlphaMaterial.Length < m_Renderers.Count()) {
                    Debug.LogWarning("Alpha material(" + AlphaMaterial.Length + ") is less than renderer(" + m_Renderers.Count() + ")");
                    return;
                }

                // Materials pair by index with the renderers found in Awake, so AlphaMaterial[0]
                // goes to the first renderer in hierarchy order.
                foreach (Renderer r in m_Renderers) {
                    r.material = AlphaMaterial[idx++];
                }
            }
        }
    }

    protected virtual void OnDestroy() {
        foreach (Player p in m_CurrPlayer) {
            p.ExtraVelocity = Vector3.zero;
        }
    }

    protected virtual Player OnCollisionEnter(Collision c) {
        int layer = c.collider.gameObject.layer;
        if (Player.IsLayerInPlayerLayer(layer)) {
            Player p = c.collider.GetComponent<Player>();
            if (p != null) {
                // A player that enters twice without exiting is listed twice; OnCollisionExit
                // removes one entry per exit.
                m_CurrPlayer.Add(p);
                p.ExtraVelocity = ExtraVelocity;
            }

            // With IsPlayerEnterPlay set, the Default animation waits for a player-layer
            // collision, even one whose collider has no Player component.
            if (IsPlayerEnterPlay && m_Ani != null) {
                m_Ani.Play("Default");
            }
            return p;
        }
        return null;
    }
    protected virtual void OnCollisionExit(Collision c) {

        if (c.collider == null) {
            // A destroyed collider names no player; players destroyed with it leave the list.
            m_CurrPlayer.RemoveAll(p => p == null);
            return;
        }


        int layer = c.collider.gameObject.layer;
        if (Player.IsLayerInPlayerLayer(layer)) {
            Player p = c.collider.GetComponent<Player>();
            if (p != null) {
                p.ExtraVelocity = Vector3.zero;
                m_CurrPlayer.Remove(p);
            }
        }
    }

    public void PlaySound(AudioClip c) {
        if (audio) {
            audio.PlayOneShot(c);
        }
    }
}
