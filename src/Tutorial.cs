/*
 * Shows a series of step objects one at a time while game time is slowed almost to a stop. The
 * object hides itself at Start. StartTutorial shows it from the first step, and NextStep advances
 * through the steps. Moving past the last step calls FinishTutorial, which hides every step,
 * restores normal time and hides the object.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _steps;
    private int _stepIndex;
    //============================================

    // Use this for initialization
    void Start () {
        gameObject.SetActive(false);
	}

    //--------------------------------------------

    public void StartTutorial()
    {
        // Time is slowed to a tiny nonzero scale rather than set to 0; FinishTutorial restores it
        // to 1.
        Time.timeScale = 0.0000001f;
        gameObject.SetActive(true);
        _stepIndex = 0;
        ShowStep(_stepIndex);
    }

    //--------------------------------------------

    public void NextStep()
    {
        _stepIndex++;
        // With an empty step array, the first NextStep finishes the tutorial.
        if (_stepIndex >= _steps.Length)
        {
            FinishTutorial();
        }
        else
        {
            ShowStep(_stepIndex);
        }
    }

    //--------------------------------------------

    private void ShowStep(int step)
    {
        for (int i = 0; i < _steps.Length; i++)
        {
            var value = false;
            // Only the matching index is shown; an out-of-range step hides every step.
            if (i == step)
            {
                value = true;
            }
            _steps[i].SetActive(value);
        }
    }
    //--------------------------------------------

    public void FinishTutorial()
    {
        for (int i = 0; i < _steps.Length; i++)
        {
            _steps[i].SetActive(false);
        }

        Time.timeScale = 1;
        gameObject.SetActive(false);
    }
}
