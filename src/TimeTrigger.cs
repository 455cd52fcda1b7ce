using UnityEngine;

public class TimeTrigger: MonoBehaviour
{
    public float TriggerTime;
    public GameObject Target;
    public string Func;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        TriggerTime -= Time.unscaledDeltaTime;
        // Once time runs out, the message is sent again every frame.
        if (TriggerTime < 0)
        {
            if (Target)
            {
                Target.SendMessage(Func);
            }
        }
	}
}
