/*
 * Moves a Rigidbody character each physics step from keyboard axes, a MoveDest direction or a
 * loaded replay, and logs what it does so the run can be replayed. The main player advances
 * Game.Singleton.Tick each step. That tick keys the HP log and decides when an x,z position sample
 * is added to or taken from the flat input queue. Start either loads the level with seed 0, or
 * pauses time and runs loadRecord, which fills both logs and loads the recorded seed. Triggers and
 * collisions change HP and call GameOver. ClickGameOver saves the record before handing control to
 * Game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 操作:
/// 角色操作属性:速度,跳跃力
/// 状态:死亡,HP
/// actions:前进, 起跳 2段跳,
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// Bitmask with bits 10 and 15 set; IsLayerInPlayerLayer shifts a layer index into a bit and
    /// tests it here, so only layers 10 and 15 count as player layers.
    /// </summary>
    public const int PLAYER_LAYER = 1 << 10 | 1 << 15;
    /// <summary>
    /// 每x帧修正位置
    /// </summary>
    public const int FIX_POS_TICK = 50;
    public float Speed;
    public int HPMax;
    /// <summary>
    /// debug info
    /// </summary>
    public int HP;
    public RectTransform RtHP;
    public UnityEngine.UI.Text LevelLabel;
    public string LevelPrefab = "Level";
    public string ScoreCanvas = "DoubleCamera/ScoreCanvas";
    public float[] HpBarSize;
    public float DeadBounce = 7;
    public float LineLength = 20;
    public ParticleSystem SmokeParticle;
    public AudioClip[] Sounds;
    /// <summary>
    /// 额外的速度，如签到 传送带等效果
    /// </summary>
    [HideInInspector]
    public Vector3 ExtraVelocity;
    /// <summary>
    /// 使用记录进行自动操作
    /// </summary>
    public bool IsUsingRecord;
    public string RecordFile;
    /// <summary>
    /// 来回传送需要的方向补偿
    /// </summary>
    public Vector3 TransDeltaPos;
    public Transform Trans { get { return m_Trans; } }
    /// <summary>
    /// 每x时间一次滴滴声
    /// </summary>
    public float m_CurrStepGap;

    Animator m_Mecanim;
    Rigidbody m_Rig;
    Vector3 m_Toward;
    Transform m_Trans;
    float? m_HorInput;
    float? m_VerInput;
    /// <summary>
    /// 自动移到到目的地
    /// </summary>
    Vector3 m_Dest;
    LineRenderer m_Line;
    Dictionary<string, AudioClip> m_SndDict;

    bool m_IsDead;
    /// <summary>
    /// Flat stream of floats: each tick adds h then v, and every FIX_POS_TICK-th tick also adds x
    /// then z; replay dequeues in the same order, so reads and writes must stay in step.
    /// </summary>
    Queue<float> m_OpRecord;
    /// <summary>
    /// 血量改变
    /// </summary>
    Dictionary<int, byte> m_HpRecord;
    /// <summary>
    /// True while loadRecord runs; FixedUpdate returns early so no tick advances before the record
    /// and seed are in place.
    /// </summary>
    bool m_IsLoadingRecord;
    AudioSource m_Audio;
    AudioSource m_StepAudio;
    /// <summary>
    /// Set by touching a layer 9 collider and cleared by any collision exit; gates footstep sounds
    /// and landing effects.
    /// </summary>
    bool m_IsOnFloor;
    /// <summary>
    /// Length of the run clip, used as the minimum seconds between footstep plays.
    /// </summary>
    float m_StepLoopLen;
    float dampTime;
    Vector3 dampV;
    public static bool IsLayerInPlayerLayer(int layer)
    {
        return ((1 << layer) & PLAYER_LAYER) > 0;
    }
    void Awake()
    {
        // Clip names must be unique, since ToDictionary throws on a duplicate key; clips named
        // run, hit_j, fireball_hit and down are looked up by name later.
        m_SndDict = Sounds.ToDictionary(t => t.name, t => t);
        // In P1 mode the object on layer 15 removes itself, and in Ghost mode the one on layer 10;
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs.
        if ((Game.Singleton.GameType == Game.PlayType.P1 && gameObject.layer == 15) ||
            Game.Singleton.GameType == Game.PlayType.Ghost && gameObject.layer == 10)
        {
            Destroy(gameObject);
        }
        SmokeParticle.emissionRate = 0;
        m_Audio = GetComponent<AudioSource>();
        // A second source lets the footsteps be stopped without cutting off hit and landing sounds
        // played on m_Audio.
        m_StepAudio = gameObject.AddComponent<AudioSource>();
        m_StepLoopLen = m_SndDict["run"].length;
    }
	// Use this for initialization
	void Start ()
    {
        m_Mecanim = GetComponent<Animator>();
        m_Line = GetComponent<LineRenderer>();
        // Without an Animator the rest of setup is skipped, so the rigidbody, transform and record
        // queues stay unset.
        if (m_Mecanim == null)
        {
            Debug.LogError("Animator not exist");
            return;
        }
        m_Rig = GetComponent<Rigidbody>();
        m_Trans = GetComponent<Transform>();
        m_OpRecord = new Queue<float>();
        m_HpRecord = new Dictionary<int, byte>();

        if (IsUsingRecord && !string.IsNullOrEmpty(RecordFile))
        {
            // Time stays frozen until loadRecord finishes; loadRecord or returnMain sets timeScale
            // back to 1.
            Time.timeScale = 0;
            m_IsLoadingRecord = true;
            StartCoroutine(loadRecord());
        }
        else
        {
            Game.Singleton.LoadLevel(this, 0);
        }
	}
    IEnumerator returnMain()
    {
        // WaitForSeconds runs on scaled time, so the freeze from Start must be lifted first or the
        // wait would never end.
        Time.timeScale = 1;
        yield return new WaitForSeconds(2);
        Game.Singleton.LoadLevel(this, 0);
    }
    /// <summary>
    /// 移动到目的地
    /// </summary>
    /// <param name="v"></param>
    public void MoveDest(Vector3 v)
    {
        m_Dest = v;
        // A zero vector clears the target; FixedUpdate then falls back to axis input because its
        // squared length is under the 0.1 threshold.
        if (v == Vector3.zero)//Clear last
        {
            dampTime = 0;
        }
    }
    public void SetVelocity(Vector3 v)
    {
        m_Rig.velocity = v;
    }
    void FixedUpdate()
    {
        if (m_IsLoadingRecord)
        {
            return;
        }
        // Only the main player advances the shared tick, so every player reads the same tick as
        // its clock for HP and position samples.
        if (Game.Singleton.IsMainPlayer(this))
        {
            Game.Singleton.Tick++;
        }
        if (!m_IsDead)
        {
            float h = 0, v = 0;
            if (IsUsingRecord)
            {
                byte hp;
                // When the HP log has an entry for this tick, damaging by the difference sets HP
                // to the logged value; e.g. HP 10 with a logged 6 calls damage(4).
                if (m_HpRecord.TryGetValue(Game.Singleton.Tick, out hp))
                {
                    damage(HP - hp);
                }
                // Once the stream is used up, the replayed character gets zero input and stands
                // still.
                if (m_OpRecord.Count == 0)
                {
                    h = 0;
                    v = 0;
                }
                else
                {
                    h = m_OpRecord.Dequeue();
                    v = m_OpRecord.Dequeue();
                    // Position samples follow the h,v pair on ticks that are multiples of
                    // FIX_POS_TICK, where the live branch wrote them; snapping x and z limits
                    // replay drift while y stays under physics.
                    if (Game.Singleton.Tick % FIX_POS_TICK == 0 && 
                        m_OpRecord.Count > 0)
                    {
                        m_Trans.position = new Vector3(m_OpRecord.Dequeue(), m_Trans.position.y,
                            m_OpRecord.Dequeue());
                    }
                    
                }
            }
            else if (Game.Singleton.IsMainPlayer(this) && 
                    !Game.Singleton.IsGameOver)
            {
                // A set destination (squared length above 0.1) overrides the axes and is used
                // directly as the h,v input.
                if (m_Dest.sqrMagnitude > 0.1f)
                {
                    h = m_Dest.x;
                    v = m_Dest.z;
                }
                else
                {
                    h = Input.GetAxis("Horizontal");
                    v = Input.GetAxis("Vertical");
                }
                // Every live input is logged, zero included, so each tick in this branch adds one
                // h,v pair to the stream.
                m_OpRecord.Enqueue(h);
                m_OpRecord.Enqueue(v);
                if (Game.Singleton.Tick % FIX_POS_TICK == 0)
                {
                    m_OpRecord.Enqueue(transform.position.x);
                    m_OpRecord.Enqueue(transform.position.z);
                }
            }
            // Recorded inputs drive a replay through the same facing and velocity code as live input.
            if (IsUsingRecord || Game.Singleton.IsMainPlayer(this) && !Game.Singleton.IsGameOver)
            {
                // Animator speed uses the larger axis; e.g. h 0.3, v -0.8 with Speed 5 gives 4.
                m_Mecanim.SetFloat("Vx", Mathf.Max(Mathf.Abs(h), Mathf.Abs(v)) * Speed);

                m_Toward = Vector3.zero;
                bool xDirSet = false;
                bool yDirSet = false;
                // Inputs within ±0.05 are ignored for facing, and each axis adds at most one unit
                // direction.
                if (h < -0.05f)
                {
                    m_Toward = m_Toward + Vector3.left;
                    xDirSet = true;
                }
                else if (h > .05f)
                {
                    m_Toward = m_Toward + Vector3.right;
                    xDirSet = true;
                }
                if (v < -0.05f)
                {
                    m_Toward = m_Toward + Vector3.back;
                    yDirSet = true;
                }
                else if (v > 0.05f)
                {
                    m_Toward = m_Toward + Vector3.forward;
                    yDirSet = true;
                }
                else if (!xDirSet && !yDirSet)
                {
                    // Reached only when v is in the dead band; if h is also in it, facing defaults
                    // to Vector3.back.
                    m_Toward = Vector3.back;
                }
                // ExtraVelocity is added before the cap, so a push cannot lift horizontal speed
                // above Speed: h 1, v 1, Speed 5 gives about 7.07, scaled back to about (3.54, 0,
                // 3.54).
                Vector3 velocity = new Vector3(h * Speed, 0, v * Speed) + ExtraVelocity;
                if (velocity.sqrMagnitude > Speed * Speed)
                {
                    velocity = velocity.normalized * Speed;
                }
                // Vertical speed is kept from the rigidbody so gravity and the death bounce are
                // not overwritten.
                velocity.y = m_Rig.velocity.y;
                m_Rig.velocity = velocity;
            }//IsMainPlayer Ends
        }
            // Runs even when dead or without input; each step moves 80% of the way from the
            // current forward toward m_Toward.
            m_Trans.forward = Vector3.Lerp(m_Trans.forward, m_Toward, 0.8f);
            m_Mecanim.SetFloat("Vy", m_Rig.velocity.y);
        //eazy gap
            m_CurrStepGap += Time.fixedDeltaTime;
            // Footsteps play only on the floor with horizontal squared speed above 0.1, at most
            // once per run clip length.
            if (m_IsOnFloor)
            {
                Vector3 v = m_Rig.velocity;
                v.y = 0;
                if (v.sqrMagnitude > 0.1f)
                {
                    if (m_CurrStepGap > m_StepLoopLen)
                    {
                        m_CurrStepGap = 0;
                        m_StepAudio.PlayOneShot(m_SndDict["run"]);
                    }
                }
                else
                {
                    // Setting the gap to the clip length lets the next fixed step push it over, so
                    // footsteps restart at once when moving again.
                    m_CurrStepGap = m_StepLoopLen;
                    m_StepAudio.Stop();
                }
            }
            else
            {
                m_CurrStepGap = m_StepLoopLen;
                m_StepAudio.Stop();
            }
    }

    void Update()
    {
        if (m_Line != null)
        {
            Ray ray = new Ray(m_Trans.position + Vector3.up, Vector3.down);
            RaycastHit hit;
            // Casts against layers 8, 9, 11 and 12 from one unit above the player, so subtracting
            // 1 gives depth below it; e.g. a hit at 4 puts the line end 3 units down. With no hit
            // the line keeps its full LineLength.
            if (Physics.Raycast(ray, out hit, LineLength + 1, 1 << 8 | 1 << 9 | 1 << 11 | 1 << 12))
            {
                m_Line.SetPosition(1, Vector3.down * (hit.distance - 1));
            }
            else
            {
                m_Line.SetPosition(1, Vector3.down * LineLength);
            }
        }
    }
    IEnumerator loadRecord()
    {
        byte[] buff;
        if (!RecordFile.StartsWith("http://"))
        {
            string save = PlayerPrefs.GetString(RecordFile);
            if (string.IsNullOrEmpty(save))
            {
                // A missing record ends loading and starts a fresh level after two seconds.
                Debug.LogWarning("No record file:" + RecordFile);
                m_IsLoadingRecord = false;
                StartCoroutine(returnMain());
                yield break;
            }
            using (var ms = new MemoryStream(System.Convert.FromBase64String(save)))
            {
                MemoryStream stream = Zipper.Unzip(ms);
                stream.Position = 0;
                buff = stream.ToArray();
                stream.Close();
                ms.Close();
            }
        }
        else
        {
            WWW www = new WWW(RecordFile);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("Record download failed:" + www.error);
                m_IsLoadingRecord = false;
                StartCoroutine(returnMain());
                yield break;
            }
            buff = www.bytes;
            using (var ms = new MemoryStream(buff))
            {
                MemoryStream stream = Zipper.Unzip(ms);
                stream.Position = 0;
                buff = stream.ToArray();
                stream.Close();
                ms.Close();
            }
        }


        // Layout as written by ClickGameOver: int seed, int entry count, then that many entries of
        // an int tick and one HP byte (5 bytes each), then the float input stream to the end.
        int index = 0;
        int seed = BitConverter.ToInt32(buff, index);
        index += 4;
        int dicLen = BitConverter.ToInt32(buff, index);
        index += 4;
        while (dicLen-- > 0)
        {
            // A later entry for the same tick overwrites an earlier one.
            m_HpRecord[BitConverter.ToInt32(buff, index)] = buff[index + 4];
            index += 5;
        }
        // Each pass enqueues the float at i, and on passes where tick is a multiple of
        // FIX_POS_TICK also the next one, so every four-byte value after the HP table reaches the
        // queue in file order.
        int tick = 0, i = index, l = buff.Length;
        while (i < l)                
        {                
            m_OpRecord.Enqueue(BitConverter.ToSingle(buff, i));
            if (tick % FIX_POS_TICK == 0)
            {
                i += 4;
                if (i < l)
                {
                    m_OpRecord.Enqueue(BitConverter.ToSingle(buff, i));
                }
            }
            tick++;
            i += 4;
        }
        // Replay mode is switched on for both sources, then time resumes and the level loads with
        // the recorded seed.
        IsUsingRecord = true;
        Time.timeScale = 1;
        m_IsLoadingRecord = false;
        Game.Singleton.LoadLevel(this, seed);
        
    }
    public void GameOver()
    {
        // Only the main player ends the game, and only once until ClickGameOver clears IsGameOver.
        if (!Game.Singleton.IsMainPlayer(this))
        {
            return;
        }
        if (Game.Singleton.IsGameOver)
        {
            return;
        }
        Game.Singleton.IsGameOver = true;

        BoardLooper level = Game.Singleton.LevelObj;
        // With no level object the stored high level defaults to 100.
        Game.Singleton.HighLevel = Mathf.Max(Game.Singleton.HighLevel, level?level.Level:100);
        Game.Singleton.HighScore = Mathf.Max(Game.Singleton.HighScore, Game.Singleton.Score);
        if (level)
        {
            // Every speed source of the level is zeroed before the level object is hidden.
            foreach (var item in Game.Singleton.LevelObj.LevelChangeSpeeds)
            {
                item.Velocity = Vector3.zero;
            }
            Game.Singleton.LevelObj.gameObject.SetActive(false);
        }
        if (Game.Singleton.GhostP2 != null)
        {
            Game.Singleton.GhostP2.gameObject.SetActive(false);
        }
        // The panel loads from Resources under the ScoreCanvas path; resetting local position,
        // scale and rotation centres it, and last sibling draws it above its siblings.
        GameObject so = (GameObject)Instantiate(Resources.Load("UI/ScorePanel"));
        Transform t = so.transform;
        t.SetParent(GameObject.Find(ScoreCanvas).transform);
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        t.localRotation = Quaternion.identity;
        t.GetComponent<RectTransform>().SetAsLastSibling();

        // Turning the totem off also clears the screen shake flag.
        GameObject totems = GameObject.Find("Totems");
        if (totems != null)
        {
            Totem totem = totems.GetComponent<Totem>();
            totem.TurnOff();
        }
    }
    public void ClickGameOver()
    {
        // Only a live run is saved; a replay leaves its stored record as it is.
        if (!IsUsingRecord)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // The seed goes first, where loadRecord reads it back before the HP table.
            bw.Write(Game.Singleton.ForceLevelSeed);
            bw.Write(m_HpRecord.Count);
            foreach (var item in m_HpRecord)
            {
                bw.Write(item.Key);
                bw.Write(item.Value);
            }
            // Dequeuing empties m_OpRecord as it is written.
            int count = m_OpRecord.Count;
            while (count-- > 0)
            {
                bw.Write(m_OpRecord.Dequeue());
            }
            // Rewinding lets Zipper.Zip read from the start; the zipped bytes are stored as Base64
            // under RecordFile.
            ms.Position = 0;
            MemoryStream ms2 = Zipper.Zip(ms);
            PlayerPrefs.SetString(RecordFile, System.Convert.ToBase64String(ms2.ToArray()));
            bw.Close();ms2.Close();
        }
        // IsGameOver is cleared before Game.GameOver runs, so a later GameOver call can pass its
        // guard again.
        Game.Singleton.IsGameOver = false;
        Game.Singleton.GameOver(this);
    }
    void showHp(int hp)
    {
        if (RtHP != null)
        {
            // Bar width is the parent's width scaled by hp/HPMax; e.g. 200 wide, hp 3, HPMax 10
            // gives 60.
            RtHP.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, RtHP.parent.GetComponent<RectTransform>().rect.width * hp / HPMax);
        }
    }
    void damage(int dam = 1)
    {
        // Negative dam heals without the hurt animation.
        if (dam > 0)
        {
            GetComponent<Animator>().SetTrigger("TrHurt");
        }
        
        HP = HP - dam;
        // HP is clamped to 0..HPMax, then logged under the current tick so a replay can restore
        // it.
        HP = Mathf.Max(0, Mathf.Min(HPMax, HP));
        m_HpRecord[Game.Singleton.Tick] = (byte)HP;
        showHp(HP);
        // Runs whenever HP reaches 0, in replay as well.
        if (HP <= 0)
        {
            dead();
        }
    }
    void dead()
    {
        showHp(0);
        m_IsDead = true;
        m_Mecanim.SetBool("IsDead", true);
        // After this the object is no longer on layer 10, so checks that require that layer stop
        // passing.
        gameObject.layer = 12;
        // Replaces all velocity with an upward bounce; while dead FixedUpdate no longer sets
        // velocity, so only physics acts afterwards.
        m_Rig.velocity = Vector3.up * DeadBounce;
    }
    void OnTriggerEnter(Collider c)
    {
        switch (c.gameObject.layer)
        {
            case 8://Arrow
                damage(4);
                m_Audio.PlayOneShot(m_SndDict["hit_j"]);
                break;
            // A fireball takes all HP at once; only the sound depends on whether it carries a
            // Fireball component.
            case 11://FireBall
                damage(HPMax);
                if (c.gameObject.GetComponent<Fireball>() != null)
                {
                    m_Audio.PlayOneShot(m_SndDict["fireball_hit"]);
                }
                else
                {
                    m_Audio.PlayOneShot(m_SndDict["hit_j"]);
                }
                break;
            // Transfer moves this transform to the paired portal plus TransDeltaPos.
            case 14://Portal
                Portal p = c.GetComponent<Portal>();
                if (p != null)
                {
                    p.Transfer(m_Trans, TransDeltaPos);
                }
                break;
            // Layers 17 and 4 both end the game.
            case 17:
            case 4://DeadZone
                GameOver();
                break;
            // Only the layer 10 player triggers coins.
            case 16://GoldenCoinNotify
                if (gameObject.layer == 10)
                {
                    GoldCoin gc = c.GetComponent<GoldCoin>();
                    if (gc != null)
                    {
                        gc.PlayerEntered();
                    }
                }
                break;
        }
    }

    void OnCollisionEnter(Collision c)
    {
        // Any layer 9 contact marks the player as on the floor.
        if (c.collider.gameObject.layer == 9)
        {
            m_IsOnFloor = true;
        }
        // While on the floor, each collision of the layer 10 player plays the landing effects; a
        // 1.2-unit downward ray from one unit up checks that the floor underneath is this
        // collider, and if so heals 1 HP.
        if (gameObject.layer == 10 && m_IsOnFloor)
        {
            m_Audio.PlayOneShot(m_SndDict["down"]);
            SmokeParticle.emissionRate = 12;
            Ray testRay = new Ray(m_Trans.position + Vector3.up,Vector3.down);
            RaycastHit hitInfo;
            if (Physics.Raycast(testRay, out hitInfo, 1.2f, 1<<9))
            {
                if (hitInfo.collider == c.collider)
                {
                    damage(-1);
                }
            }
        }
    }
    /// <summary>
    /// Any collision ending clears the floor flag and smoke, even one with a non-floor collider.
    /// </summary>
    void OnCollisionExit(Collision c)
    {
        m_IsOnFloor = false;
        SmokeParticle.emissionRate = 0;
    }
}
