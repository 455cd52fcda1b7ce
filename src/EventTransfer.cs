/*
 * Relays this object's collision and trigger callbacks to Receiver by SendMessage, with one flag
 * in ExistEvents per callback, so Receiver's own handlers run for contacts on this object.
 */
using UnityEngine;
using System;
using Sydelio.Game.Common.Utils;

public class EventTransfer : MonoBehaviour {

    [EnumFlags]
    public EventTypes ExistEvents;

    public GameObject Receiver;

    [Flags]
    public enum EventTypes {
        /// <summary>
        /// Each value is its own bit, so an ExistEvents of 5 relays only CollisionEnter and
        /// TriggerEnter.
        /// </summary>
        CollisionEnter = 1 << 0,
        CollisionExit = 1 << 1,
        TriggerEnter = 1 << 2,
        TriggerExit = 1 << 3,
    }
   
    public void TriggerEvent(string func) {
        if (Receiver != null) {
            // Unlike the relays below, which send with default options, this call passes
            // DontRequireReceiver.
            Receiver.SendMessage(func, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnCollisionEnter(Collision c) {
        if ((ExistEvents & EventTypes.CollisionEnter) > 0
            && Receiver != null) {
            Receiver.SendMessage("OnCollisionEnter", c);
        }
    }

    void OnCollisionExit(Collision c) {
        if ((ExistEvents & EventTypes.CollisionExit) > 0
            && Receiver != null) {
            Receiver.SendMessage("OnCollisionExit", c);
        }
    }

    void OnTriggerEnter(Collider c) {
        if ((ExistEvents & EventTypes.TriggerEnter) > 0
            && Receiver != null) {
            Receiver.SendMessage("OnTriggerEnter", c);
        }
    }

    void OnTriggerExit(Collider c) {
        if ((ExistEvents & EventTypes.TriggerExit) > 0
            && Receiver != null) {
            Receiver.SendMessage("OnTriggerExit", c);
        }
    }
}
