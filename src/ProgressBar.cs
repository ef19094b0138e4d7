/*
 * Fills a bar with the distance travelled against maxdistance and places a marker at the record
 * distance on the same scale. Updates stop while the player has crashed or the game is dead, so
 * the bar keeps its last value.
 */
using VelnoLia.TunnelRush;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Image progressBar;
    public Text recordTxt;
    public GameObject recordLine;
    private float recordLineX;
    private float sizeProgress;


    private float maxdistance = 100000f;
    // Use this for initialization
    void Start()
    {
        sizeProgress = progressBar.GetComponent<RectTransform>().rect.width;
        Debug.Log("Set progressbar");
        // The marker starts at the bar's left edge, -width/2 from a centred anchor.
        recordLine.GetComponent<RectTransform>().anchoredPosition = new Vector2(-sizeProgress / 2, 0);
    }

    public void SetMaxDis(float maxdis)
    {
        maxdistance = maxdis;
    }
    // Update is called once per frame
    void Update()
    {
        if (GameManager.Player.crashed || GameManager.Instance.state == GameManager.GameState.Dead)
            return;

        progressBar.fillAmount = Mathf.Min(GameManager.LevelManager.TotalDistance / maxdistance, 1f);

        recordTxt.text = "" + (int)GameManager.Instance.GetRecord();
        // Maps the record onto the bar width. With record 50000, maxdistance 100000 and width 400,
        // x = 0.5 * 400 - 200 = 0, which is the middle.
        recordLineX = (GameManager.Instance.GetRecord() / maxdistance) * sizeProgress - sizeProgress / 2;
        recordLine.GetComponent<RectTransform>().anchoredPosition = new Vector2(recordLineX, 0);

    }
    public void Reset()
    {
        progressBar.fillAmount = 0;
    }
}
