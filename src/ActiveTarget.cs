/*
 * Sets Target active or inactive, per Active, when ActiveTargetDo runs.
 */
using UnityEngine;

public class ActiveTarget : MonoBehaviour {

    public GameObject Target;
   
    public bool Active;

    void ActiveTargetDo() {
        Target.SetActive(Active);
    }
}
