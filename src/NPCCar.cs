/*
 * Drives an NPC car along x every frame, leftward when IsReverseDrive is set and rightward
 * otherwise, while easing its y toward the lane position chosen by randomNumber. Forward-driving
 * cars also cast a short ray ahead, which can trigger a random lane change at road blocks or set
 * the lane from a lane-tagged collider. Hits from player or enemy cars stop the car, start smoke
 * on the first hit and death on the second. Any other collision destroys it at once, and it also
 * removes itself once it is far behind the player and off the left edge of the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCCar : MonoBehaviour
{
    [SerializeField] private GameObject frontWheel;
    [SerializeField] private GameObject backWheel;
    private Transform frontWheelTransform;
    private Transform backWheelTransform;
    public float currentcarSpeed;
    private PlayerCar playerCar;
    [SerializeField] private float timer;
    [SerializeField] public bool isTriggered;
    public int randomNumber;
    private GameObject laneObject;

    /// <summary>
    /// Scaled by frame time in the lerp: at 0.5 and 60 fps, each frame closes about 0.8% of the
    /// remaining y gap to the lane.
    /// </summary>
    [SerializeField] private float carUpSpeed = 0.5f;

    [SerializeField] private bool IsReverseDrive;

    Camera mainCamera;

    private float destroyDistanceBehindPlayer = 20f;

    [SerializeField] private GameObject smoke;

    /// <summary>
    /// The first player or enemy hit starts smoke and the second starts death; later hits do
    /// nothing more.
    /// </summary>
    int hitCounter;

    public float raycastDistance = 5f;

    SpriteRenderer spriteRenderer;

    private void Awake()
    {
        frontWheelTransform = frontWheel.transform;
        backWheelTransform = backWheel.transform;
    }
    private void Start()
    {
        laneObject = GameObject.FindWithTag("Lane");
        mainCamera = Camera.main;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // Find the player car if we haven't already
        if (playerCar == null)
        {
            // Searched again every frame for as long as no player car is found.
            playerCar = FindObjectOfType<PlayerCar>();
        }

        if (IsReverseDrive)
        {
            transform.Translate(currentcarSpeed * Time.deltaTime * Vector3.left);
            // Spin is a fixed amount per frame, 50 times the speed, with no frame-time scaling.
            frontWheelTransform.Rotate(Vector3.forward * (currentcarSpeed * 50));
            backWheelTransform.Rotate(Vector3.forward * (currentcarSpeed * 50));
            // randomNumber indexes Lane.laneposition; the values this class assigns run from 0 to
            // 3.
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, laneObject.GetComponent<Lane>().laneposition[randomNumber].position.y, carUpSpeed * Time.deltaTime));
        }
        if (!IsReverseDrive)
        {
            transform.Translate(currentcarSpeed * Time.deltaTime * Vector3.right);
            frontWheelTransform.Rotate(Vector3.back * currentcarSpeed);
            backWheelTransform.Rotate(Vector3.back * currentcarSpeed);
            // The ray starts 1.3 units right of and 0.2 units above the pivot and reaches 3 units
            // ahead, so only forward-driving cars look ahead.
            RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.position + new Vector2(1.3f, 0.2f), Vector2.right, 3f);

            // Move the car up or down
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, laneObject.GetComponent<Lane>().laneposition[randomNumber].position.y, carUpSpeed * Time.deltaTime));


            if (hit.collider != null)
            {
                Collider2D colliderHit = hit.collider;
                if (colliderHit.CompareTag("RoadBlock"))
                {
                    // The lane-change timer only advances on frames where the ray keeps hitting a
                    // road block.
                    ChangeLane();
                }
                else if (colliderHit.CompareTag("SOBSLane 0"))
                {
                    // A lane-tagged collider ahead sets the target lane straight to that lane's
                    // index.
                    randomNumber = 0;
                }
                else if (colliderHit.CompareTag("SOBSLane 1"))
                {
                    randomNumber = 1;
                }
                else if (colliderHit.CompareTag("SOBSLane 2"))
                {
                    randomNumber = 2;
                }
                else if (colliderHit.CompareTag("SOBSLane 3"))
                {
                    randomNumber = 3;
                }
                else
                {
                    // Any other hit ends Update here, so the behind-player check is skipped for
                    // this frame.
                    return;
                }
            }

        }

        CheckIfBehindPlayer();
    }

    private void CheckIfBehindPlayer()
    {
        if (playerCar == null) { return; }

        // Both conditions must hold. Example: with the player at x 50, a car at x 25 is past 30
        // and is destroyed only if it is also off the left edge of the view.
        if (transform.position.x < playerCar.transform.position.x - destroyDistanceBehindPlayer)
        {
            Vector3 viewportPosition = mainCamera.WorldToViewportPoint(transform.position);
            if (viewportPosition.x < 0)
            {
                Destroy(gameObject);
            }
        }
    }

    private void ChangeLane()
    {
        // Example: starting from 0, the timer must exceed 0.5 seconds of accumulated road-block
        // frames before a new lane from 0 to 3 is drawn and the timer restarts.
        if (timer > 0.5f)
        {
            randomNumber = Random.Range(0, 4);
            timer = 0;
        }
        else
        {
            timer = timer + Time.deltaTime;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        string tag = collision.gameObject.tag;
        switch (tag)
        {   
            case "Player":
                {
                    isTriggered = true;
                    // The car stops for good here, since nothing in this class restores
                    // currentcarSpeed.
                    currentcarSpeed = 0;
                    hitCounter += 1;
                    CameraShake cameraShake;
                    cameraShake = Camera.main.GetComponent<CameraShake>();
                    if (cameraShake != null)
                    {
                        cameraShake.Shake(0.25f, 0.2f);
                    }
                    if (hitCounter == 1)
                    {
                        PlaySmokeAnimation();
                    }
                    else if (hitCounter == 2)
                    {
                        Die();
                    }
                }
                break;
            case "Enemy":
                {
                    currentcarSpeed = 0;
                    hitCounter += 1;

                    if (hitCounter == 1)
                    {
                        PlaySmokeAnimation();
                    }
                    else if (hitCounter == 2)
                    {
                        Die();
                    }
                }
                break;
            // Any collision with something other than the player or an enemy destroys this car
            // immediately, with no smoke or delay.
            default: Destroy(gameObject); break;
        }
    }

    private void PlaySmokeAnimation()
    {
        smoke.SetActive(true);
        smoke.GetComponent<Animator>().SetTrigger("Loop");
    }

    public void TakeDamage(float damage)
    {
        Die();
    }

    private void Die()
    {
        StartCoroutine(NPCCarDeath());
    }

    IEnumerator NPCCarDeath()
    {
        // The sprite disappears after 0.1 seconds and the object is destroyed 0.5 seconds after
        // that, 0.6 seconds in all.
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.enabled = false;
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

}
