/*
 * Sets one obstacle texture on every level section that LevelManager returns, with one public
 * method per look. Each method first finds the LevelManager by the scene object name
 * "LevelManager" if none is cached. It then overwrites obstacleTexture on all sections, so the
 * last call wins.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class ObstacleLoad : MonoBehaviour
    {

        public Texture2D[] obstacleTextureArray;
        LevelManager levelManager;

        // Use this for initialization
        void Init()
        {
            // The lookup runs only while the reference is null, so later calls reuse the component
            // already found.
            if (levelManager == null)
                levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        }

        public void MetalObstacleLoad()
        {
            Init();
            foreach (LevelSection ls in levelManager.GetSections())
            {
                // Indices used across the methods are fire 0, golden 1, ice 2, metal 3, rock 4 and
                // default 5, so obstacleTextureArray needs six entries.
                ls.obstacleTexture = obstacleTextureArray[3];
            }
        }

        public void GoldenObstacleLoad()
        {
            Init();
            foreach (LevelSection ls in levelManager.GetSections())
            {
                ls.obstacleTexture = obstacleTextureArray[1];
            }
        }

        public void FireObstacleLoad()
        {
            Init();
            foreach (LevelSection ls in levelManager.GetSections())
            {
                ls.obstacleTexture = obstacleTextureArray[0];
            }
        }

        public void IceObstacleLoad()
        {
            Init();
            foreach (LevelSection ls in levelManager.GetSections())
            {
                ls.obstacleTexture = obstacleTextureArray[2];
            }
        }

        public void RockObstacleLoad()
        {
            Init();
            foreach (LevelSection ls in levelManager.GetSections())
            {
                ls.obstacleTexture = obstacleTextureArray[4];
            }
        }

        public void DefaultObstacleLoad()
        {
            Init();
            foreach (LevelSection ls in levelManager.GetSections())
            {
                ls.obstacleTexture = obstacleTextureArray[5];
            }
        }
    }
}
