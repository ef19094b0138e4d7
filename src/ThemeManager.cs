/*
 * Holds eleven tunnel texture sets (a default set and ten numbered ones), a list of obstacle
 * textures and two lists of level sections, and writes the chosen set onto every level. The theme
 * and obstacle choices come from ChooseTheme and ChooseObs or from the UI toggles, and SaveData
 * copies them to the game manager. AddTexture must run before the level methods: it rebuilds the
 * index list they cycle through, then calls SetLevelTheme, which fills both level lists and the
 * broken-piece particle. SwipeThemeRefresh pushes the game manager's unlock flags to both swipe
 * views.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VelnoLia.TunnelRush;

public class ThemeManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other scripts reach whichever instance woke last.
	/// </summary>
	public static ThemeManager instance;
	/// <summary>
	/// Used when the theme choice is 0. Themes1 to Themes10 match choices 1 to 10.
	/// </summary>
	public Texture2D[] DefaultThemes;

	public Texture2D[] Themes1;
	public Texture2D[] Themes2;
	public Texture2D[] Themes3;
	public Texture2D[] Themes4;
	public Texture2D[] Themes5;
	public Texture2D[] Themes6;
    public Texture2D[] Themes7;
    public Texture2D[] Themes8;
    public Texture2D[] Themes9;
    public Texture2D[] Themes10;


	/// <summary>
	/// Indexed by the obstacle choice and shared by both level lists and the broken-piece particle.
	/// </summary>
	public Texture2D[] ObstacleTexture;

	public LevelSection[] levelsNormal;
	public LevelSection[] levelsEx;


	public ParticleSystemRenderer brokenParticle;
    public Toggle[] toggleThemes;
    public Toggle[] toggleObstacles;
    /// <summary>
    /// Positions into the chosen set. AddTexture rebuilds the list as 0 to length-1, and the level
    /// methods cycle through it.
    /// </summary>
    List<int> indexChose;

    /// <summary>
    /// Theme set choice: 0 picks DefaultThemes and 1 to 10 pick Themes1 to Themes10.
    /// </summary>
    int indexThemeTypeChooseGM;
    int indexObsChooseGM;
    /// <summary>
    /// Last unlock array fetched from the game manager, which is handed to the swipe views.
    /// </summary>
    bool[] isUnlocks;

    public SwipeScrollView themeSwipe;
    public SwipeScrollView themeNormalSwipe;

    protected void Awake()
    {
        Debug.Log("Awake");
        instance = this;

    }

    /// <summary>
    /// Only records the choice; nothing reaches the levels until AddTexture runs.
    /// </summary>
    public void ChooseTheme(int themeId)
    {
        indexThemeTypeChooseGM = themeId;
    }

    public void ChooseObs(int obsId)
    {
        indexObsChooseGM = obsId;
    }

    /// <summary>
    /// The last toggle found on wins in each row. If no toggle in a row is on, the earlier choice
    /// for that row stays.
    /// </summary>
    public void GetIndexFromToggle()
    {
        for (int i = 0; i < toggleThemes.Length; i++)
        {
            if (toggleThemes[i].isOn)
            {
                indexThemeTypeChooseGM = i;
            }
        }

        for (int i = 0; i < toggleObstacles.Length; i++)
        {
            if (toggleObstacles[i].isOn)
            {
                indexObsChooseGM = i;
            }
        }
    }

    /// <summary>
    /// Builds the index list for the selected set and then applies the theme. For example, Themes3
    /// with 4 textures gives [0,1,2,3]. For a choice outside 0 to 10, no branch matches and the
    /// list stays empty.
    /// </summary>
    public void AddTexture()
    {
        indexChose = new List<int>();

        if (indexThemeTypeChooseGM == 0)
        {
            for (int i = 0; i < DefaultThemes.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 1)
        {
            for (int i = 0; i < Themes1.Length; i++)
            {
                indexChose.Add(i);
            }

        }
        else if (indexThemeTypeChooseGM == 2)
        {
            for (int i = 0; i < Themes2.Length; i++)
            {
                indexChose.Add(i);
            }

        }
        else if (indexThemeTypeChooseGM == 3)
        {
            for (int i = 0; i < Themes3.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 4)
        {
            for (int i = 0; i < Themes4.Length; i++)
            {
                indexChose.Add(i);
            }

        }
        else if (indexThemeTypeChooseGM == 5)
        {
            for (int i = 0; i < Themes5.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 6)
        {
            for (int i = 0; i < Themes6.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 7)
        {
            for (int i = 0; i < Themes7.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 8)
        {
            for (int i = 0; i < Themes8.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 9)
        {
            for (int i = 0; i < Themes9.Length; i++)
            {
                indexChose.Add(i);
            }
        }
        else if (indexThemeTypeChooseGM == 10)
        {
            for (int i = 0; i < Themes10.Length; i++)
            {
                indexChose.Add(i);
            }
        }

        // Called only after the list is built, because both level methods read indexChose.
        SetLevelTheme();

    }
    
	/// <summary>
	/// Copies this manager's choices to the game manager. The choose and toggle methods change only
	/// local fields.
	/// </summary>
	public void SaveData(){
		GameManager.Instance.IndexThemeTypeChooseGM = indexThemeTypeChooseGM;
		GameManager.Instance.IndexObstacleChooseGM = indexObsChooseGM;
	}

	/// <summary>
	/// Normal levels are filled first, then extra levels. The particle then uses the same obstacle
	/// texture as the levels.
	/// </summary>
	public void SetLevelTheme(){
        SetLevelThemeNormal();
        SetLevelThemeEx();

        brokenParticle.material.mainTexture = ObstacleTexture[indexObsChooseGM];
	}

	public void SaveDataTheme(){
    }

	public void SwipeThemeRefresh(){
        // The same array is handed to both swipe views.
        isUnlocks = GameManager.Instance.isUnlockThemes;

        themeNormalSwipe.RefreshData(isUnlocks);
        themeSwipe.RefreshData(isUnlocks);

    }
    /// <summary>
    /// Gives each normal level a texture from the chosen set in cycle order, except that level 1
    /// copies level 0. With 3 textures and 5 levels: level 0 gets 0, level 1 copies 0 and the
    /// counter stays put, level 2 gets 1, level 3 gets 2, the counter wraps to 0, and level 4 gets
    /// 0.
    /// </summary>
    public void SetLevelThemeNormal()
    {
        // Position in indexChose. It advances after every level except level 1.
        int countIndex = 0;
        for (int i = 0; i < levelsNormal.Length; i++)
        {
            //------------ Theme Normal---------
            if (indexThemeTypeChooseGM == 0)
            {
                levelsNormal[i].overrrideTunnelTexture = DefaultThemes[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 1)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes1[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 2)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes2[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 3)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes3[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 4)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes4[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 5)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes5[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 6)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes6[indexChose[countIndex]];
            }

            else if (indexThemeTypeChooseGM == 7)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes7[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 8)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes8[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 9)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes9[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 10)
            {
                levelsNormal[i].overrrideTunnelTexture = Themes10[indexChose[countIndex]];
            }

            // Level 1 first receives the texture at the current position and is then overwritten
            // with level 0's. Because the counter does not advance, level 2 gets that position
            // instead of it being lost.
            if (i == 1)
            {
                levelsNormal[i].overrrideTunnelTexture = levelsNormal[0].overrrideTunnelTexture;
            }
            else
            {
                countIndex++;
                // Wraps to the start once it passes the last entry, so a set with fewer textures
                // than levels repeats.
                if (countIndex > indexChose.Count - 1)
                {
                    countIndex = 0;
                }
            }

            // Every level gets the same obstacle texture, whatever the theme.
            levelsNormal[i].obstacleTexture = ObstacleTexture[indexObsChooseGM];
        }
    }

    /// <summary>
    /// Runs the same cycle as SetLevelThemeNormal, including level 1 copying level 0, but over
    /// levelsEx with its own counter starting at 0. Both lists therefore begin at the set's first
    /// texture.
    /// </summary>
    public void SetLevelThemeEx()
    {
        //-------------Theme Ex -------------------
        int countIndex = 0;
        for (int i = 0; i < levelsEx.Length; i++)
        {
            if (indexThemeTypeChooseGM == 0)
            {
                levelsEx[i].overrrideTunnelTexture = DefaultThemes[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 1)
            {
                levelsEx[i].overrrideTunnelTexture = Themes1[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 2)
            {
                levelsEx[i].overrrideTunnelTexture = Themes2[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 3)
            {
                levelsEx[i].overrrideTunnelTexture = Themes3[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 4)
            {
                levelsEx[i].overrrideTunnelTexture = Themes4[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 5)
            {
                levelsEx[i].overrrideTunnelTexture = Themes5[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 6)
            {
                levelsEx[i].overrrideTunnelTexture = Themes6[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 7)
            {
                levelsEx[i].overrrideTunnelTexture = Themes7[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 8)
            {
                levelsEx[i].overrrideTunnelTexture = Themes8[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 9)
            {
                levelsEx[i].overrrideTunnelTexture = Themes9[indexChose[countIndex]];
            }
            else if (indexThemeTypeChooseGM == 10)
            {
                levelsEx[i].overrrideTunnelTexture = Themes10[indexChose[countIndex]];
            }

            // As in the normal list, level 1 mirrors level 0 and the counter does not move.
            if (i == 1)
            {
                levelsEx[i].overrrideTunnelTexture = levelsEx[0].overrrideTunnelTexture;
            }
            else
            {
                countIndex++;
                if (countIndex > indexChose.Count - 1)
                {
                    countIndex = 0;
                }
            }

            levelsEx[i].obstacleTexture = ObstacleTexture[indexObsChooseGM];
        }
    }

}
