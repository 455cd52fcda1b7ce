/*
 * Runs a two-kind attack cycle once the level reaches MinLevel. FixedUpdate waits a random gap,
 * picks AtkType 1 or 2 and sets the animator's IsAtk; DeadZoneActive or SpitFireBall then start
 * the attack and set m_IsAttacking. While that flag is set no new gap is scheduled. exitAtk clears
 * it after the matching AttackTypeTimes entry and lowers the roof after type 2. TurnOn and TurnOff
 * show or hide the child renderers and set the static ScreenShake flag.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Totem状态会很复杂,在这里会用到angularspeed, velocity, 出生的fire弓火球,
/// 喷火, 碰撞器瞬时变化
/// </summary>
public class Totem : MonoBehaviour
{
    public int MinLevel= 30;
    /// <summary>
    /// 两种动作，喷火或者召唤，暂时这样，
    /// 两个动作都可以调节落石移动产生砸落的现实
    /// </summary>
    public float MinTimeGap;
    public float MaxTimeGap;
    public float[] AttackTypeTimes;
    public GameObject DeadZone;
    public GameObject FireballPrefab;
    public Transform FireballExit;
    public Ceiling Roof;
    public DoubleCamera ShakerCamera;
    public int FireballNum = 5;
    public float FireballGap = 0.8f;

    float m_Timer;
    float m_NextGap;
    Animator m_Ani;


    int AtkType;
    Renderer[] m_SubRenders;

    bool m_IsAttacking;
    System.Random m_Ran;
    float m_FixedDeltaTimeR;
	void Start ()
    {
        m_Ran = new System.Random();
        m_Ani = GetComponent<Animator>();
        m_SubRenders = GetComponentsInChildren<Renderer>();
        // Fixed steps per second, e.g. 50 with a 0.02 s step; fireAll scales the level scroller's
        // Velocity by it.
        m_FixedDeltaTimeR = 1 / Time.fixedDeltaTime;
	}
    void PlayOneShot(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
	void FixedUpdate ()
    {
        if (Game.Singleton.LevelObj.Level < MinLevel)
        {
            return;
        }
        if (!m_IsAttacking)
        {
            // A negative gap means a new wait must be chosen; Random.Next excludes the upper
            // bound, so MinTimeGap 3 and MaxTimeGap 6 give 3, 4 or 5 seconds, and Next(1, 3) gives
            // type 1 or 2.
            if (m_NextGap < 0)
            {
                m_NextGap = m_Ran.Next((int)MinTimeGap, (int)MaxTimeGap);
                AtkType = m_Ran.Next(1, 3);
                m_Ani.SetInteger("AtkType", AtkType);
            }
            else
            {
                m_Timer += Time.fixedDeltaTime;
                if (m_Timer > m_NextGap)
                {
                    m_Timer = 0;
                    // Marking the gap negative makes the next idle pass choose a fresh gap and
                    // type.
                    m_NextGap = -1;
                    m_Ani.SetBool("IsAtk", true);
                }
            }
        }
	}
    public void Nothing()
    {
    }
    public void DeadZoneActive(int active)
    {
        DeadZone.SetActive(active != 0);
        // Any nonzero value shows the dead zone, but only 1 starts an attack.
        if (active == 1 && !m_IsAttacking)
        {
            // The type 1 attack length comes from AttackTypeTimes[0].
            StartCoroutine(exitAtk(AttackTypeTimes[0]));
            Roof.Crash();
            m_IsAttacking = true;
        }
    }
    
    IEnumerator exitAtk(float sec)
    {
        yield return new WaitForSeconds(sec);
        m_Ani.SetBool("IsAtk", false);
        // After a type 2 attack the roof is also lowered.
        if (AtkType == 2)
        {
            Roof.Down();
        }
        m_IsAttacking = false;
    }
    public void TurnOn()
    {
        ScreenShake.isshakeCamera = true;
        foreach (var item in m_SubRenders)
        {
            item.gameObject.SetActive(true);
        }
    }
    public void TurnOff()
    {
        ScreenShake.isshakeCamera = false;
        foreach (var item in m_SubRenders)
        {
            item.gameObject.SetActive(false);
        }
    }
    public void SpitFireBall()
    {
        if (!m_IsAttacking)
        {
            m_IsAttacking = true;
            StartCoroutine(fireAll());
        }
    }
    IEnumerator fireAll()
    {
        int num = FireballNum;
        Vector3 velocity = Game.Singleton.LevelObj.GetComponent<ObjScroller>().Velocity * m_FixedDeltaTimeR;
        while (num-- > 0)
        {
            // Each ball targets a random deeper board, or the main player when none is found.
            var bs = Game.Singleton.LevelObj.FindDeeperBoard();
            int bsLen = bs.Count();
            if (bsLen == 0)
            {
                bs = new [] { Game.Singleton.MainPlayer.GetComponent<Transform>() };
                bsLen = 1;
            }
            GameObject ball = (GameObject)Instantiate(FireballPrefab);
            ball.GetComponent<Transform>().position = FireballExit.position;
            Fireball fb = ball.GetComponent<Fireball>();
            Vector3 bPos = bs.ElementAt(m_Ran.Next(0, bsLen)).position;
            float dis = Vector3.Distance(FireballExit.position, bPos);
            // The aim is led by the level's motion during flight: e.g. distance 20 at Speed 10
            // takes 2 s, so Dest is the board position plus velocity × 2.
            float time = dis / fb.Speed;
            fb.Dest = bPos + velocity * time;
            yield return new WaitForSeconds(FireballGap);
        }
        // The type 2 cooldown starts only after the last ball and its gap.
        StartCoroutine(exitAtk(AttackTypeTimes[1]));
    }
    public void HitPlayer()
    {
        m_Ani.SetTrigger("TrHit");
    }
    void OnTriggerEnter(Collider c)
    {
        // Any collider on the main player's layer triggers the hit animation.
        if (c.gameObject.layer == Game.Singleton.MainPlayer.gameObject.layer)
        {
            HitPlayer();
        }
    }
}
