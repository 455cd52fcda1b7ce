/*
 * When Board reports a colliding Player, clears its extra velocity and sets its velocity to this
 * board's ExtraVelocity.
 */
using UnityEngine;

public class SpringBoard : Board
{
    protected override Player OnCollisionEnter(Collision c)
    {
        Player p = base.OnCollisionEnter(c);
        if (p != null)
        {
            p.ExtraVelocity = Vector3.zero;
            p.SetVelocity(ExtraVelocity);
        }
        return p;
    }

}
