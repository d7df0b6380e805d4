using UnityEngine;

public class Controller2 : MonoBehaviour
{
    public Animator anim2;
    public float speed = 0.9f;
    public int phase;

    public Transform menu2;
    public Transform realWinScreen2;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Phase 0 actions: Waiting until the player presses enter in the main menu
        if (phase == 0)
        {
            // The same Enter press also starts Controller, so both men set off in the same frame.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                phase++;
            }
        }

        // Phase 1 actions: The man starts walking and progressively gets lower on the X-axis
        if (phase == 1)
        {
            anim2.SetTrigger("StartWalking");
            // This moves towards -x, mirroring the other man.
            gameObject.transform.position -= new Vector3(speed, 0, 0) * Time.deltaTime;
            Debug.Log("leftManWalking");
            if (gameObject.transform.position.x <= -2.3f)
            {
                anim2.SetTrigger("StopWalking");
                phase++;
            }
        }

        // Phase 2 actions: The man stops walking
        if (phase == 2)
        {
            anim2.SetTrigger("StopWalking");
            phase++;
        }

        if (phase == 3)
        {
            anim2.SetTrigger("PickupToothbrush");
            // Phase 3 holds until the shared miss count passes three. PickupToothbrush is set
            // again on every frame until then.
            if (Controller.failCount > 3)
            {
                anim2.SetTrigger("PutDownToothbrush");
                phase++;
            }
        }

        // Phase 4 actions: The man does a shocked idle animation and escapes when the right arrow key is pressed
        if (phase == 4)
        {
            anim2.SetTrigger("Idle2");
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                anim2.SetTrigger("Escaaape");
                phase++;
            }
        }

        // Phase 5 actions: After the escape animation, the real win screen is shown. When the player presses "Enter" the game restarts.
        if (phase == 5)
        {
            realWinScreen2.gameObject.SetActive(true);
            if (Input.GetKeyDown(KeyCode.Return))
            {
                menu2.gameObject.SetActive(true);
                realWinScreen2.gameObject.SetActive(false);
                Controller.failCount = 0;
                phase = 0;
            }
        }
    }
}
