/*
 * Turns device tilt into a move target for the main player, with a dead zone, and prints the
 * angles on screen.
 */
using UnityEngine;

public class Gyro : MonoBehaviour {

    public float RatioX = 1f, RatioZ = 1f, DeadZone = 5f;
    private float angX, angZ;

    void Start() {
        Input.gyro.enabled = true;
    }

    void Update() {
        Vector3 v = Input.gyro.gravity;


        Vector3 tempVectorX = v;
        tempVectorX.z = 0;
        // Angle of gravity from straight down in the x-y plane, signed by x: a gravity of (0.5,
        // -0.866, 0) gives +30 degrees here and 0 for the z angle.
        float angleX = Vector3.Angle(Vector3.down, tempVectorX);

        if (tempVectorX.x < 0)
            angleX = -angleX;

        Vector3 tempVectorZ = v;
        tempVectorZ.x = 0;
        float angleZ = Vector3.Angle(Vector3.down, tempVectorZ);

        if (tempVectorZ.z < 0)
            angleZ = -angleZ;

        angX = angleX;
        angZ = angleZ;

        Player p = Game.Singleton.MainPlayer;

        if (p != null) {
            Vector3 dest = new Vector3(angleX * RatioX, 0, angleZ * RatioZ);
            // Both angles must be under DeadZone before the player is told to stop.
            if (Mathf.Abs(angleX) < DeadZone &&
                Mathf.Abs(angleZ) < DeadZone
                ) {
                p.MoveDest(Vector3.zero);
            } else {

                p.MoveDest(dest);

            }
        }

    }

    void OnGUI() {
        GUILayout.Label(angX + "," + angZ);
    }
}
