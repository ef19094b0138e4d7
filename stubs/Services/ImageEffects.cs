// Stand-in for the standard image-effects package: the motion blur behaviour is only switched on and off; nothing draws.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
    }
}
