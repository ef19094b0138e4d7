/*
 * Runs an endless horizontal carousel of theme names that snaps to the text nearest the center and
 * reports the chosen theme to GameManager. Update moves texts that drift past distanceRoll to the
 * far end of the row and recomputes the nearest text every frame. While no drag is active, it also
 * eases the panel toward that text. The end of a drag, a left or right button click and
 * RefreshData all select a theme; the first two also call LoadDataStatusTheme.
 */
using VelnoLia.TunnelRush;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwipeScrollView : MonoBehaviour
{
    public RectTransform panelTransform;
    public Text[] textArray;
    public RectTransform center;
    public RectTransform btnLeft;
    public RectTransform btnRight;
    public Camera cameraCheckPointer;

    public float[] distances;
    public float[] distRepositions;
    bool isDragging = false;

    public float distanceRoll;
    private int textDistance;
    private int minDistanceTextIndex;
    private int themeId;

    void Start()
    {
        int len = textArray.Length;
        distances = new float[len];
        distRepositions = new float[len];

        // Spacing is read from the first two texts, so at least two are needed and they are
        // treated as evenly spaced.
        textDistance = (int)Mathf.Abs(textArray[1].GetComponent<RectTransform>().anchoredPosition.x - textArray[0].GetComponent<RectTransform>().anchoredPosition.x);
    }

    void Update()
    {
        for (int i = 0; i < textArray.Length; i++)
        {
            distRepositions[i] = center.GetComponent<RectTransform>().position.x - textArray[i].GetComponent<RectTransform>().position.x;

            distances[i] = Mathf.Abs(distRepositions[i]);
            // A positive offset means the text sits left of center. Past distanceRoll it moves
            // right by the full row width, textArray.Length * textDistance.
            if (distRepositions[i] > distanceRoll)
            {
                float curX = textArray[i].GetComponent<RectTransform>().anchoredPosition.x;
                float curY = textArray[i].GetComponent<RectTransform>().anchoredPosition.y;
                Vector2 newAnchoredPos = new Vector2(curX + textArray.Length * textDistance, curY);
                textArray[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
            }

            if (distRepositions[i] < -distanceRoll)
            {
                float curX = textArray[i].GetComponent<RectTransform>().anchoredPosition.x;
                float curY = textArray[i].GetComponent<RectTransform>().anchoredPosition.y;
                Vector2 newAnchoredPos = new Vector2(curX - textArray.Length * textDistance, curY);
                textArray[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
            }
        }

        float minDistance = Mathf.Min(distances);

        // The loop has no break, so on a tie the last index with the minimum offset wins.
        for (int a = 0; a < textArray.Length; a++)
        {
            if (minDistance == distances[a])
            {
                minDistanceTextIndex = a;
            }
        }

        if (!isDragging)
        {
            LerpToText(-textArray[minDistanceTextIndex].GetComponent<RectTransform>().anchoredPosition.x);
        }

    }

    void LerpToText(float position)
    {
        // Mathf.Lerp clamps the factor deltaTime * 20 to 1, so slow frames snap straight to the
        // target.
        float newX = Mathf.Lerp(panelTransform.anchoredPosition.x, position, Time.deltaTime * 20f);
        Vector2 newPosition = new Vector2(newX, panelTransform.anchoredPosition.y);
        panelTransform.anchoredPosition = newPosition;
    }

    public void StartDrag()
    {
        isDragging = true;
    }

    public void EndDrag()
    {
        isDragging = false;
        // The index is the text nearest the center at release, before the panel has finished
        // easing.
        GameManager.Instance.LoadDataStatusTheme(minDistanceTextIndex, true);
    }

    public void SetThemeText(int themeId)
    {
        float newX = -textArray[themeId].GetComponent<RectTransform>().anchoredPosition.x;
        panelTransform.anchoredPosition = new Vector2(newX, panelTransform.anchoredPosition.y);
    }

    public void OnClickThemeBtn(BaseEventData eventData)
    {


        PointerEventData pointerEventData = (PointerEventData)eventData;
        // A release within 10 units of the press on both axes counts as a click. A wider movement
        // is treated as a drag and ignored here.
        if (CheckButtonThemeClick(pointerEventData.position, pointerEventData.pressPosition))
        {
            Debug.Log("Click");
            themeId = minDistanceTextIndex;
            if (RectTransformUtility.RectangleContainsScreenPoint(btnLeft, pointerEventData.position, cameraCheckPointer))
            {


                themeId--;
                if (themeId < 0)
                {
                    // Theme ids wrap between 0 and 10: left from 0 goes to 10, and right from 10
                    // goes to 0.
                    themeId = 10;
                }
                Debug.Log("themeid:" + themeId);
                GameManager.Instance.LoadDataStatusTheme(themeId, true);
                // Jumps the panel to the text at once. Update then keeps it there, because that
                // text is now nearest the center.
                SetThemeText(themeId);
            }
            if (RectTransformUtility.RectangleContainsScreenPoint(btnRight, pointerEventData.position, cameraCheckPointer))
            {


                themeId++;
                if (themeId > 10)
                {
                    themeId = 0;
                }
                Debug.Log("themeid:" + themeId);
                GameManager.Instance.LoadDataStatusTheme(themeId, true);
                SetThemeText(themeId);
            }
        }

    }

    /// <summary>
    /// Set theme at begin reload game
    /// </summary>
    /// <param name="isUnlocks"></param>
    public void RefreshData(bool[] isUnlocks)
    {
        themeId = GameManager.Instance.IndexThemeTypeChooseGM;
        SetThemeText(themeId);
        Debug.Log("RefreshData");
        // isUnlocks[i] colours textArray[i + 1]. The first text is never recoloured, and textArray
        // needs one more entry than isUnlocks.
        for (int i = 0; i < isUnlocks.Length; i++)
        {
            if (isUnlocks[i])
            {
                textArray[i + 1].color = Color.white;
            }
            else
            {
                textArray[i + 1].color = Color.gray;
            }
        }
    }

    private bool CheckButtonThemeClick(Vector2 pointerPos, Vector2 pressPos)
    {
        float deltaX = Mathf.Abs(pointerPos.x - pressPos.x);
        float deltaY = Mathf.Abs(pointerPos.y - pressPos.y);
        if (deltaX < 10f && deltaY < 10f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
