/*
 * Runs an endless horizontal carousel of images that snaps the panel to one image after a drag or
 * a button press. Each frame, Update measures every image's offset from the center marker and
 * moves images that drift past distanceRoll to the far end of the row. When no drag is active, it
 * also eases panelTransform toward the chosen image. StartDrag and EndDrag must bracket each drag.
 * StartDrag records the image that was centered and requests a new choice. EndDrag records the
 * swipe direction that this choice uses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SuggestionScroll : MonoBehaviour
{
    public RectTransform panelTransform;
    public RawImage[] imgArray;
    public RectTransform center;
    public RectTransform btnLeft;
    public RectTransform btnRight;
    public Camera cameraCheckPointer;

    public float[] distances;
    public float[] distRepositions;
    bool isDragging = false;

    public float distanceRoll;
    private int imgDistance;
    public int minDistanceTextIndex;
    private int artId;

    private int len;

    private float posEndDrag;

    public int lastMinIndex;
    private bool isSwipeLeft;

    private bool isCheck;
    // Use this for initialization
    void Start()
    {
        len = imgArray.Length;
        distances = new float[len];
        distRepositions = new float[len];

        // Spacing comes from the first two images, so at least two are needed and the row is
        // treated as evenly spaced.
        imgDistance = (int)Mathf.Abs(imgArray[1].GetComponent<RectTransform>().anchoredPosition.x - imgArray[0].GetComponent<RectTransform>().anchoredPosition.x);
    }

    // Update is called once per frame
    void Update()
    {

        for (int i = 0; i < imgArray.Length; i++)
        {
            distRepositions[i] = center.GetComponent<RectTransform>().position.x - imgArray[i].GetComponent<RectTransform>().position.x;

            distances[i] = Mathf.Abs(distRepositions[i]);

            // A positive offset means the image lies left of center. Once it is beyond
            // distanceRoll it jumps right by the full row width, which keeps the row endless. For
            // example, 6 images 200 apart move by 1200.
            if (distRepositions[i] > distanceRoll)
            {
                float curX = imgArray[i].GetComponent<RectTransform>().anchoredPosition.x;
                float curY = imgArray[i].GetComponent<RectTransform>().anchoredPosition.y;
                Vector2 newAnchoredPos = new Vector2(curX + imgArray.Length * imgDistance, curY);
                imgArray[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
            }

            if (distRepositions[i] < -distanceRoll)
            {
                float curX = imgArray[i].GetComponent<RectTransform>().anchoredPosition.x;
                float curY = imgArray[i].GetComponent<RectTransform>().anchoredPosition.y;
                Vector2 newAnchoredPos = new Vector2(curX - imgArray.Length * imgDistance, curY);
                imgArray[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
            }
        }
        if (!isDragging)
        {
            if (isCheck)
            {
                // Runs once per drag, because isCheck is cleared below. The first image at the
                // minimum offset is taken, then its neighbour in the swipe direction wins if that
                // neighbour is within 7 units of the center.
                float minDistance = Mathf.Min(distances);
                for (int a = 0; a < imgArray.Length; a++)
                {
                    if (distances[a] == minDistance)
                    {
                        if (isSwipeLeft)
                        {
                            if (distances[GetIndexNext(a, len)] < 7f)
                            {
                                minDistanceTextIndex = GetIndexNext(a, len);
                                break;
                            }
                            else
                            {
                                minDistanceTextIndex = a;
                                break;
                            }
                        }
                        else
                        {
                            if (distances[GetIndexPrev(a, len)] < 7f)
                            {
                                minDistanceTextIndex = GetIndexPrev(a, len);
                                break;
                            }
                            else
                            {
                                minDistanceTextIndex = a;
                                break;
                            }
                        }


                    }
                }
                artId = minDistanceTextIndex;
                isCheck = false;
            }


            LerpToImg(-imgArray[minDistanceTextIndex].GetComponent<RectTransform>().anchoredPosition.x);
        }
    }

    void LerpToImg(float position)
    {
        // Mathf.Lerp clamps its factor to 1. At 60 fps the panel covers about a third of the
        // remaining gap each frame, and below 20 fps it jumps straight to the target.
        float newX = Mathf.Lerp(panelTransform.anchoredPosition.x, position, Time.deltaTime * 20f);
        Vector2 newPosition = new Vector2(newX, panelTransform.anchoredPosition.y);
        panelTransform.anchoredPosition = newPosition;
    }

    public void StartDrag()
    {
        lastMinIndex = minDistanceTextIndex;
        isDragging = true;
        isCheck = true;
    }

    public void EndDrag()
    {
        // Uses the offset of the image that was centered before the drag. Positive means that
        // image moved left of center, so the swipe counts as leftward and the next index is
        // preferred.
        posEndDrag = distRepositions[lastMinIndex];
        if (posEndDrag > 0)
        {
            isSwipeLeft = true;
        }

        else
        {
            isSwipeLeft = false;
        }
        isDragging = false;
    }

    public void SetThemeImg(int artId)
    {
        Debug.Log(artId);
        float newX = -imgArray[artId].GetComponent<RectTransform>().anchoredPosition.x;
        panelTransform.anchoredPosition = new Vector2(newX, panelTransform.anchoredPosition.y);
        // Setting minDistanceTextIndex makes Update keep the panel on this image instead of easing
        // back to the previous one.
        minDistanceTextIndex = artId;
    }

    public void OnClickThemeBtn(BaseEventData eventData)
    {
        PointerEventData pointerEventData = (PointerEventData)eventData;

        artId = minDistanceTextIndex;
        // Only a release within 2 units of the press on both axes counts as a click, so a drag
        // that ends over a button does not step the carousel.
        if (CheckButtonThemeClick(pointerEventData.position, pointerEventData.pressPosition))
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(btnLeft, pointerEventData.position, cameraCheckPointer))
            {
                // Clearing isCheck stops a pending drag choice from overwriting this step on the
                // next frame.
                isCheck = false;
                artId--;

                if (artId < 0)
                {
                    // Indices wrap between 0 and 5, so the left button on image 0 goes to image 5.
                    artId = 5;
                }

                SetThemeImg(artId);
                Debug.Log("ClickBtnLeft");
            }

            if (RectTransformUtility.RectangleContainsScreenPoint(btnRight, pointerEventData.position, cameraCheckPointer))
            {
                isCheck = false;

                artId++;

                if (artId > 5)
                {
                    artId = 0;
                }

                SetThemeImg(artId);
                Debug.Log("ClickBtnRight");
            }
        }
    }

    private bool CheckButtonThemeClick(Vector2 pointerPos, Vector2 pressPos)
    {
        float deltaX = Mathf.Abs(pointerPos.x - pressPos.x);
        float deltaY = Mathf.Abs(pointerPos.y - pressPos.y);
        if (deltaX < 2f && deltaY < 2f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private int GetIndexNext(int index, int len)
    {
        if (index == len - 1)
        {
            return 0;
        }
        return index + 1;
    }

    private int GetIndexPrev(int index, int len)
    {
        if (index == 0)
        {
            return len - 1;
        }
        return index - 1;
    }
}
