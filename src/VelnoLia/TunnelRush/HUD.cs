/*
 * Runs the in-game heads-up display. It finds four panels, their text labels and two arrow images
 * by child name under its own transform. It slides the panels in or out and fades a CanvasGroup
 * with SimpleTweener. CheckInit does the lookups once and is called by Start and by Show, Hide and
 * OnNewRecord, so those can run before Start without null references. Once set up, Update rewrites
 * the distance and speed text every frame. Gold and shield text change only when ShowGold and
 * ShowShield are called, and both assume CheckInit has already run.
 */
using VelnoLia.SimpleTween;
using UnityEngine.UI;
using UnityEngine;

namespace VelnoLia.TunnelRush{
public class HUD : MonoBehaviour
{
    #region MemberVariables
    CanvasGroup canvasGroup;
    Text distanceText;
    Text goldText;
    Text speedText;
    Text shieldText;

    RectTransform distancePanel;
    RectTransform shieldPanel;
    RectTransform goldPanel;
    RectTransform speedPanel;

    /// <summary>
    /// Used as the delay before the touch arrows grow to twice their size and fade to clear over
    /// 0.6 seconds.
    /// </summary>
    [Tooltip("Time in seconds to show the Arrow images for at the start")]
    public float showArrowsTime = 3f;

    RectTransform leftArrow;
    RectTransform rightArrow;


    ProgressBar progressBar;

    /// <summary>
    /// Guards CheckInit so the child lookups and the initial alpha reset happen only once.
    /// </summary>
    bool isInit;
    #endregion

    #region Unity Methods

    void Start()
    {
        CheckInit();
    }

    void CheckInit()
    {
        if (!isInit)
        {
            isInit = true;

            canvasGroup = GetComponent<CanvasGroup>();

            // These names must match the children in the HUD hierarchy; a missing child makes Find
            // return null and the GetComponent call throw.
            distancePanel = transform.Find("DistancePanel").GetComponent<RectTransform>();
            goldPanel = transform.Find ("MoneyPanel").GetComponent<RectTransform> ();
            speedPanel = transform.Find("SpeedPanel").GetComponent<RectTransform>();
            shieldPanel = transform.Find("ShieldPanel").GetComponent<RectTransform>();

            distanceText = distancePanel.Find("Distance").GetComponent<Text>();
            goldText = goldPanel.Find("Money").GetComponent<Text>();
            speedText = speedPanel.Find("Speed").GetComponent<Text>();
            shieldText = shieldPanel.Find("Shield").GetComponent<Text>();

            leftArrow = transform.Find("LeftArrow").GetComponent<RectTransform>();
            rightArrow = transform.Find("RightArrow").GetComponent<RectTransform>();

            // Seeds the gold and shield labels from the current game state, since those labels
            // have no per-frame refresh.
            ShowGold(GameManager.Instance.GetGold());
            ShowShield(GameManager.Player.health);

            // Starts fully transparent; Show fades the group up to 1.
            canvasGroup.alpha = 0f;
        }
    }
    void Update()
    {
        if (!isInit) return;
        // One decimal place, so a distance of 123.456 shows as "123.5m".
        distanceText.text = string.Format("{0:0.0}m", GameManager.LevelManager.TotalDistance);
        speedText.text = string.Format("{0:0.0}m/s", GameManager.Player.Speed);
    }
        #endregion

    #region Public Methods
    public void Show()
    {
            CheckInit();

            var easeInTime = 0.5f;
            // The first lambda gives a fixed starting value, so each panel jumps 200 units off its
            // side and slides to its resting place over 0.5 seconds; left panels start at negative
            // x, right panels at positive x.
            SimpleTweener.AddTween(() => new Vector2(-200f, 0f), x => distancePanel.anchoredPosition = x, Vector2.zero, easeInTime);
            // The -85.6 y offset keeps the second panel on each side below the first.
            SimpleTweener.AddTween(() => new Vector2(-200, -85.6f), x => speedPanel.anchoredPosition = x, new Vector2(0, -85.6f), easeInTime);
            SimpleTweener.AddTween(() => new Vector2(200f, 0f), x => goldPanel.anchoredPosition = x, Vector2.zero, easeInTime);
            SimpleTweener.AddTween(() => new Vector2(200f, -85.6f), x => shieldPanel.anchoredPosition = x, new Vector2(0, -85.6f), easeInTime);
            SimpleTweener.AddTween(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, easeInTime);
            // Arrows are only animated in touch mode; otherwise they are deactivated, and nothing
            // in this class turns them back on.
            if (GameManager.Player.inputMode == PlayerControl.MobileInputMode.Touch)
            {
                
                // move and flash arrows
                SimpleTweener.AddTween(() => new Vector2(0f, 235f), x => leftArrow.anchoredPosition = x, new Vector2(224f, 235f), 0.5f).Delay(0.3f);
                // After 0.3 seconds both arrows slide out from the centre to x = ±224, mirrored
                // left and right.
                SimpleTweener.AddTween(() => new Vector2(0f, 235f), x => rightArrow.anchoredPosition = x, new Vector2(-224f, 235f), 0.5f).Delay(0.3f);


                Image leftArrowImage = leftArrow.GetComponent<Image>();
                Image rightArrowImage = rightArrow.GetComponent<Image>();
                // Resetting to opaque white matters on a repeat Show, because the earlier fade
                // left both images at Color.clear.
                leftArrowImage.color = Color.white;
                rightArrowImage.color = Color.white;
                // After showArrowsTime (3 s by default), each arrow scales from 1 to 2 while its
                // colour fades to clear, both over 0.6 seconds.
                SimpleTweener.AddTween(() => Vector3.one, x => leftArrow.localScale = x, 2f * Vector3.one, 0.6f).Delay(showArrowsTime);
                SimpleTweener.AddTween(() => Vector3.one, x => rightArrow.localScale = x, 2f * Vector3.one, 0.6f).Delay(showArrowsTime);
                SimpleTweener.AddTween(() => leftArrowImage.color, x => leftArrowImage.color = x, Color.clear, 0.6f).Delay(showArrowsTime);
                SimpleTweener.AddTween(() => rightArrowImage.color, x => rightArrowImage.color = x, Color.clear, 0.6f).Delay(showArrowsTime);
            }
            else
            {
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(false);
            }
    }

    /// <summary>
    /// Mirrors Show with EaseIn: panels move from their resting places back 200 units off screen
    /// and the group fades to 0.
    /// </summary>
    public void Hide()
    {
            CheckInit();
            var time = 0.5f;
            SimpleTweener.AddTween(() => Vector2.zero, x => distancePanel.anchoredPosition = x, new Vector2(-200f, 0f), time).Ease(Easing.EaseIn);
            SimpleTweener.AddTween(() => new Vector2(0, -85.6f), x => speedPanel.anchoredPosition = x, new Vector2(-200, -85.6f), time).Ease(Easing.EaseIn);
            SimpleTweener.AddTween(() => Vector2.zero, x => goldPanel.anchoredPosition = x, new Vector2(200f, 0f), time).Ease(Easing.EaseIn);
            SimpleTweener.AddTween(() => new Vector2(0, -85.6f), x => shieldPanel.anchoredPosition = x, new Vector2(200, -85.6f), time).Ease(Easing.EaseIn);
            SimpleTweener.AddTween(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, time).Ease(Easing.EaseIn);
    }

    /// <summary>
    /// Kicks the distance label's scale toward 1.5 from whatever scale it has now, using the
    /// EaseKick curve.
    /// </summary>
    public void OnNewRecord()
    {
            CheckInit();
            RectTransform distRect = distanceText.GetComponent<RectTransform>();

            SimpleTweener.AddTween(() => distRect.localScale, x => distRect.localScale = x, 1.5f * Vector3.one, 0.5f).Ease(Easing.EaseKick);
    }

        public void ShowGold(int count)
        {
            // Concatenating with an empty string turns the int into its decimal text.
            goldText.text = "" + count;
        }

	public void ShowShield(int value)
	{
            shieldText.text = "" + value;
	}
        #endregion
    }
}
