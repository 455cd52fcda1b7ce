/*
 * A Board whose methods strip every collider in its hierarchy or deactivate its own GameObject.
 */
using UnityEngine;

public class CrackBoard : Board {

    public void DestroyCollider() {
        Collider[] cols = GetComponentsInChildren<Collider>();
        
        foreach (Collider c in cols) {
            Destroy(c);
        }
    }


    public void HideSelf(){
        gameObject.SetActive(false);
    }
}
