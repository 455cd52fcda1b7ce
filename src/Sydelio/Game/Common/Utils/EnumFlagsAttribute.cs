/*
 * Marker attribute with no members, placed on EventTransfer.ExistEvents.
 */
using UnityEngine;
namespace Sydelio.Game.Common.Utils {
    public class EnumFlagsAttribute : PropertyAttribute { }
}
