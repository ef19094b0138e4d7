using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Turns the camera to look along the bending tunnel LOOK_AHEAD ahead. Up points to the
    /// tunnel's centre inside it and away from the centre outside.
    /// </summary>
    public class CameraLookAhead : MonoBehaviour
    {
        const float LOOK_AHEAD = 30f;
        public bool InsideTunnel = true;

        void LateUpdate()
        {
            LevelManager level = GameManager.LevelManager;
            Vector3 position = transform.position;
            Vector3 target = position + LOOK_AHEAD * Vector3.forward + level.CalcOffset(position.z + LOOK_AHEAD) - level.CameraOffset;
            Vector3 toCentre = new Vector3(-position.x, -position.y, 0f);
            transform.LookAt(target, InsideTunnel ? toCentre : -toCentre);
        }
    }
}
