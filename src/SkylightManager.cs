/*
 * Applies a skybox material chosen by index. The index can be given directly or found by scanning
 * UI toggles for the ones that are on. The last applied index is recorded, and the instance that
 * woke last is published statically.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkylightManager : MonoBehaviour {
    public static SkylightManager instance;


    public Toggle[] togglesSkylight;

    int IndexChoose;
    public Material[] SkyLights;
    protected void Awake()
    {
        instance = this;
    }

    public void SetSkylightWithIndex(int index)
    {
        SetSkyLight(SkyLights[index]);
        IndexChoose = index;

    }

    public void SetSkyLight(Material skylight)
    {
        RenderSettings.skybox = skylight;
    }

    public void GetIndexFromToggle()
    {
        // Each toggle that is on applies its skybox in turn, so the last one that is on wins. If
        // none is on, the skybox stays unchanged.
        for (int i = 0; i < togglesSkylight.Length; i++)
        {
            if (togglesSkylight[i].isOn)
            {
                SetSkylightWithIndex(i);
            }
        }

    }

}
