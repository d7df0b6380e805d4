using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour
{
    public Animator anim;
    private bool playingSequence;
    public float speed = 0.9f;
    public int phase;

    public Transform text_0;
    public Transform text_1;
    public Transform text_2;
    public Transform text_3;
    public Transform text_4;
    public Transform menu;
    public Transform fake_winScreen;

    public List<ArrowType> arrowSequence01 = new List<ArrowType>();
    public List<ArrowType> arrowTest = new List<ArrowType>();

    [System.Serializable]
    public enum ArrowType
    {
        None,
        arrowDown_Prefab,
        arrowUp_Prefab,
        arrowRight_Prefab,
        arrowLeft_Prefab
    }

    /// <summary>
    /// Static so that arrows and Controller2 share one count.
    /// </summary>
    public static int failCount = 0;

    void Start()
    {
    }

    private void Update()
    {
        // Phase 0 actions: The game is started by pressing "Enter" and the menu disappears
        if (phase == 0)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                menu.gameObject.SetActive(false);
                phase++;
            }
        }

        // Phase 1 actions: The man starts walking and progressively gets higher on the X-axis
        if (phase == 1)
        {
            // This trigger is set again on every frame of the walk.
            anim.SetTrigger("StartWalking");
            // Subtracting a negative x moves the man towards +x at speed units per second, so 0.9
            // units after one second.
            gameObject.transform.position -= new Vector3(-speed, 0, 0) * Time.deltaTime;
            if (gameObject.transform.position.x >= 2.3)
            {
                anim.SetTrigger("StopWalking");
                phase++;
            }
        }

        // Phase 2 actions: The man stops walking
        if (phase == 2)
        {
            anim.SetTrigger("StopWalking");
            phase++;
        }

        // Phase 3 actions: The man picks up the toothbrush and the action with the arrow sequences takes place
        if (phase == 3 && !playingSequence)
        { // If the first sequence of arrows isn't being played and if the phase is 3
            // The coroutine clears playingSequence after the last arrow's wait. With five arrows
            // and an interval of 1, phase 4 ends after about five seconds, even if arrows are
            // still on screen.
            StartCoroutine(PlaySequence(arrowSequence01, 1)); // Then start the first sequence with an interval of 1 second between each arrow
            anim.SetTrigger("PickupToothbrush");

            text_0.gameObject.SetActive(false);
            text_2.gameObject.SetActive(true);

            playingSequence = true;
            // The phase advances at once, but the flag keeps phase 4 waiting until the sequence
            // ends.
            phase++; // Increase below script
        }

        // Phase 4 actions: The man stops brushing his teeth
        if (phase == 4 && !playingSequence)
        {
            phase++;
            text_2.gameObject.SetActive(false);
        }

        // Phase 5 actions: If the player fails too often to hit the right key, then the man puts the toothbrush down
        // Else, the fake win screen comes up.
        if (phase == 5)
        {
            // It takes four or more misses. Exactly three still shows the fake win screen.
            if (failCount > 3)
            {
                anim.SetTrigger("PutDownToothbrush");
                phase++;
            }
            if (failCount <= 3)
            {
                fake_winScreen.gameObject.SetActive(true);
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    menu.gameObject.SetActive(true);
                    fake_winScreen.gameObject.SetActive(false);
                    failCount = 0;
                    phase = 0;
                }
            }
        }

        // Phase 6 actions: If the man puts down the toothbrush, display new text in the main menu
        if (phase == 6)
        {
            text_1.gameObject.SetActive(false);
            text_4.gameObject.SetActive(true);
            phase++;
        }

        // Phase 7 actions: The game can start again once the real win screen brings back the menu
        if (phase == 7 && menu.gameObject.activeSelf)
        {
            phase = 0;
        }

        // Debug to spawn a random arrow
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The int overload of Random.Range excludes its maximum, so the index stays inside the
            // list.
            SpawnArrow(arrowTest[Random.Range(0, arrowTest.Count)]);
        }
    }

    IEnumerator PlaySequence(List<ArrowType> arrowSequence, float interval)
    { // Waits until the sequence is done to continue with the next sequence
        for (int i = 0; i < arrowSequence.Count; i++)
        { // Counting each time as arrowSequence has multiple arrows in the sequence
            // The prefab is looked up in Resources by the enum name, so the names must match. Each
            // arrow spawns at its prefab's own position.
            GameObject arrow = (GameObject)Resources.Load(arrowSequence[i].ToString());
            Instantiate(arrow, arrow.transform.position, arrow.transform.rotation);
            yield return new WaitForSeconds(interval);
        }

        playingSequence = false;
    }

    private void SpawnArrow(ArrowType arrowType)
    { // Spawn in given arrow prefab
        GameObject loaded = (GameObject)Resources.Load(arrowType.ToString());
        Instantiate(loaded, loaded.transform.position, loaded.transform.rotation);
    }
}
