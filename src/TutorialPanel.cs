/*
 * Shows tutorial steps one at a time. StartTutorial shows the first step, each click shows the
 * next, and the click after the last step hides the panel.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour
{
    public GameObject[] steps;
    private int stepCount;

    public void StartTutorial()
    {
        stepCount = 0;
        GoStep(0);
    }

    private void HideAll()
    {
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(false);
        }
    }

    public void OnClickTutorial()
    {
        GoStep(stepCount);
    }


    private void GoStep(int index)
    {
        HideAll();
        // With 3 steps, the first two clicks show steps 1 and 2 and the third click ends the
        // tutorial. With no steps, StartTutorial ends at once.
        if (stepCount == steps.Length)
        {
            EndTutorial();
            return;
        }
        steps[index].SetActive(true);
        stepCount++;
    }

    private void EndTutorial()
    {
        this.gameObject.SetActive(false);
    }
}
