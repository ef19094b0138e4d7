/*
 * Holds scene references to level sections and obstacle textures, and publishes the instance that
 * woke last through a static field.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class ObstacleManager : MonoBehaviour {
    public static ObstacleManager instance;

    public LevelSection[] levels;
    public Texture2D[] ObstacleTextures;

    int IndexChoose;

    protected void Awake()
    {
        instance = this;
    }

    public void SetObstacleTexture(Texture2D texture)
    {
    }

}
