/*
 * Keeps an object on the bent tunnel path. Each frame it keeps its world z and rebuilds x and y
 * from its initial local offset, plus LevelManager's offset at that z, minus the camera offset.
 */
using UnityEngine;
namespace VelnoLia.TunnelRush
{
    public class PositionInTunnel : MonoBehaviour
    {
        #region MemberVariables
        Vector3 startOffset;
        #endregion

        #region Unity Methods

        void Awake()
        {
            startOffset = transform.localPosition;
            // Only the x/y start offset is kept, because z always comes from the live world
            // position.
            startOffset.z = 0f;
        }

        void Update()
        {
            var pos = transform.position;
            var zPos = pos.z;
            pos = startOffset + GameManager.LevelManager.CalcOffset(zPos) - GameManager.LevelManager.CameraOffset;
            pos.z = zPos;
            transform.position = pos;
        }
        #endregion

        #region Public Methods
        #endregion


        #region Private Methods
        #endregion


    }
}
