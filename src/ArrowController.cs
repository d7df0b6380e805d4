using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public Controller.ArrowType arrowType;

    public enum Timing { Wrong, Correct } // correct timing when pressing key, false timing when pressing wrong key
    public Timing timing; 

    public float speed = 0.5f;

    private void Update()
    {
        CheckingForInput();
    }

    /// <summary>
    /// 0 maps to Wrong and 1 to Correct.
    /// </summary>
    public void SetCorrectTiming(int value)
    {
        timing = (Timing)value;
    }

    private void CheckingForInput()
    { // checking if input matches arrowType and if timing is correct
        Controller.ArrowType key = Controller.ArrowType.None;

        if (Input.GetKeyDown(KeyCode.DownArrow)) { key = Controller.ArrowType.arrowDown_Prefab; }
        else if (Input.GetKeyDown(KeyCode.UpArrow)) { key = Controller.ArrowType.arrowUp_Prefab; }
        else if (Input.GetKeyDown(KeyCode.RightArrow)) { key = Controller.ArrowType.arrowRight_Prefab; }
        else if (Input.GetKeyDown(KeyCode.LeftArrow)) { key = Controller.ArrowType.arrowLeft_Prefab; }

        if (key == Controller.ArrowType.None) { return; }

        // One arrow judges a press: the one in its correct timing, else the first.
        ArrowController[] arrows = FindObjectsOfType<ArrowController>();
        if ((System.Array.Find(arrows, arrow => arrow.timing == Timing.Correct) ?? arrows[0]) != this) { return; }

        // Any arrow key outside the correct timing counts as a miss, even the matching one.
        if (key != arrowType || timing == Timing.Wrong) { MissedCorrectKeyAtCorrectTime(); }
        else { HitCorrectKeyAtCorrectTime(); }
    }

    public void HitCorrectKeyAtCorrectTime()
    {
        Debug.Log("Hit arrow");
        Destroy(gameObject);
    }

    public void MissedCorrectKeyAtCorrectTime()
    {
        Debug.Log("Missed arrow");
        // This counter is shared by both controllers and is never reset here.
        Controller.failCount++;
        Destroy(gameObject);
    }
}
