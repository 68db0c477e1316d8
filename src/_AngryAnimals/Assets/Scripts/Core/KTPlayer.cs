/*
 * Drives the player character of a lane-based flyer. It turns touch, mouse or keyboard input into
 * lane changes, timed vertical velocity bursts and banana throws, and it moves the body forward on
 * each physics step. It reacts to tagged obstacles by dying or, while the hulk form is active, by
 * smashing tombs. The input handlers only set flags, which FixedUpdate turns into velocity, and
 * named coroutines clear those flags after a fixed delay. Die stores the camera pose, the player
 * pose and the cause of death in shared fields, and Restart reads them back to restore the camera
 * and pick a respawn point. Much of the game state lives on the GameController and ObstacleCreator
 * singletons, and this component reads and writes them directly.
 */
using UnityEngine;
using System.Collections;

public class KTPlayer : MonoBehaviour
{
    #region Inspector variables

    /// <summary>
    /// The normal character visual. Die stops its animation and its MonkeyRotate, and it is hidden
    /// while the hulk form is shown.
    /// </summary>
    public GameObject model;
    /// <summary>
    /// Alternate form shown by ActivateHulk. While it is active, touching a tomb destroys the tomb
    /// instead of killing the player.
    /// </summary>
    public GameObject hulk;
    public GameObject baloon;
    public GameObject envChangeEffect;
    public GameObject lightEffect;

    /// <summary>
    /// Mask used by the screen-tap raycast in CheckRaycast to find banana targets.
    /// </summary>
    public LayerMask bananaCheckLayer;
    public LayerMask heartCheckLayer;

    public AudioSource popSource;
    public AudioSource tapSource;
    public AudioSource bananaThrowSound;
    public AudioSource dieSound;
    public AudioSource darkSceneSound;
    public AudioSource bottleSound;
    public AudioSource cheaterSound;

    public Banana bananaPrefab;

    #endregion

    #region Public variables

    /// <summary>
    /// A flying player accepts input and moves forward. A dead player only gets the optional
    /// forward push in FixedUpdate, and Die ignores further hits.
    /// </summary>
    public enum PlayerState
    {
        kPlayerFlying,
        kPlayerDied
    }

    /// <summary>
    /// Forward speed in units per second, which also scales the lane-sliding Lerp in Update.
    /// UpdateSpeed overwrites it with initialSpeed.
    /// </summary>
    [HideInInspector]
    public float speed;

    [HideInInspector]
    public GameObject coinEffect;
    [HideInInspector]
    public GameObject magnetEffect;

    /// <summary>
    /// DeactivateHulk clears this when not called locally, and ToggleCheckForCollision sets it
    /// again after 0.5 s. During that gap, tombs and dragon pirates do not kill the player.
    /// </summary>
    [HideInInspector]
    public bool canCheckForCollision;
    /// <summary>
    /// At most one of these three cause flags is set before Die. Restart reads them to choose a
    /// respawn point, and when all are false it takes the water or cave path.
    /// </summary>
    [HideInInspector]
    public bool isDeathFromTomb;
    [HideInInspector]
    public bool isFromRing;
    [HideInInspector]
    public bool isFromOutside;
    /// <summary>
    /// While true, Die returns early and FixedUpdate skips forward movement and the height clamp.
    /// </summary>
    [HideInInspector]
    public bool isChangingEnv;

    #endregion

    #region Private variables

    PlayerState state;

    AudioSource audioSource;

    /// <summary>
    /// Counts jumps started while flying.
    /// </summary>
    int tapCount;

    /// <summary>
    /// Lane index: -1 is the left lane at xValues.x, 0 is the center at x = 0, and 1 is the right
    /// lane at xValues.y. Lane changes step by one and stop at the edges.
    /// </summary>
    int currentLine;
    int misses;
    /// <summary>
    /// Lane of the ring that last killed the player, which Restart restores. It is -1 until a ring
    /// sets it.
    /// </summary>
    int hitRingLine;

    /// <summary>
    /// FixedUpdate reads the vertical-motion flags in the order jump, swipe down, swipe up, and
    /// each one is cleared by its own timed coroutine.
    /// </summary>
    bool isJumping;
    bool isSwipingDown;
    bool isSwipingUp;
    bool shouldApplyForce;
    bool canTilt;
    bool canThrowBanana;

    /// <summary>
    /// Upward velocity during a jump. It starts at 4, grows by 0.25 per tap up to 5.75, and
    /// ToggleJump resets it to 4.
    /// </summary>
    float jumpValue;
    float prevClipOfPlane;
    float startingYPos;
    float initialSpeed;
    /// <summary>
    /// Sphere collider radius captured in Start. The hulk form doubles it and DeactivateHulk
    /// restores it.
    /// </summary>
    float radius;

    Vector2 xValues;
    /// <summary>
    /// Screen point where the current touch began. Vector2.zero means no swipe is pending, so one
    /// touch fires at most one swipe.
    /// </summary>
    Vector2 touchStartPos;

    /// <summary>
    /// Captured in Die while the camera is still a child of the player, so Restart can parent it
    /// back and reapply the same local pose.
    /// </summary>
    Vector3 fallCameraPos;
    Vector3 fallPlayerPos;
    Vector3 fallingCameraRot;
    Vector3 fallPlayerRot;
    Vector3 hitObjPos;

    /// <summary>
    /// Z gap from the player to the current liquid, set by SetLiquidPosDiff. Restart moves the
    /// liquid so this gap holds after the player is repositioned.
    /// </summary>
    float waterToPlayerZDiff;
    /// <summary>
    /// Height ceiling enforced in FixedUpdate. Start sets it to 13.
    /// </summary>
    float maxYPos;

    GameObject hitTomb;

    #endregion

    #region MonoBehaviour functions

    void Start()
    {
        // The body starts fully frozen, so FixedUpdate does not translate it forward until other
        // code releases the constraints.
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;

        state = PlayerState.kPlayerFlying;

        isJumping = false;
        shouldApplyForce = false;

        tapCount = 0;

        // The side lanes sit 3 units either side of the center.
        xValues = new Vector2(-3f, 3f);
        currentLine = 0;
        jumpValue = 4f;
        // Captured before any movement. Restart uses it as the respawn height in several cases.
        startingYPos = transform.position.y;
        speed = 6f;
        misses = 0;
        // initialSpeed is the running base that UpdateSpeed raises, and speed is copied from it.
        initialSpeed = speed;

        isDeathFromTomb = false;
        isFromRing = false;
        isFromOutside = false;
        isSwipingDown = false;
        isSwipingUp = false;
        canTilt = true;
        isChangingEnv = false;
        canThrowBanana = true;
        canCheckForCollision = true;

        // The object must carry a SphereCollider, because the hulk code resizes it relative to
        // this value.
        radius = gameObject.GetComponent<SphereCollider>().radius;

        touchStartPos = Vector2.zero;
        hitRingLine = -1;

        SetMaxYPos(13f);
    }

    void Update()
    {
        // Input and lane sliding stop while the pause panel or the low-banana prompt is open.
        // ThrowBanana also sets timeScale to 0 when it shows that prompt.
        if (GameController.SharedController().pausePanel.activeSelf
               || GameController.SharedController().lowBananaGroup.gameObject.activeSelf)
            return;
        Controls();

        // Eases x toward the lane target rather than snapping to it. At speed 6 and 60 fps, t is
        // 1/60 * 6 * 1.83, about 0.18, so the player covers roughly 18% of the remaining gap each
        // frame. Lerp clamps t at 1 for very long frames.
        if (currentLine == 0)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, transform.position.y, transform.position.z), Time.deltaTime * speed * 1.83f);
        }
        else if (currentLine == 1)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(xValues.y, transform.position.y, transform.position.z), Time.deltaTime * speed * 1.83f);
        }
        else if (currentLine == -1)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(xValues.x, transform.position.y, transform.position.z), Time.deltaTime * speed * 1.83f);
        }
    }

    void FixedUpdate()
    {
        if (GameController.SharedController().pausePanel.activeSelf
            || GameController.SharedController().lowBananaGroup.gameObject.activeSelf)
            return;

        // While a flag is set, vertical velocity is overwritten on every physics step rather than
        // added to, and jump wins over swipe down, which wins over swipe up. With no flag set,
        // velocity is left to the physics engine.
        if (GameController.SharedController().isGameStarted)
        {
            if (state == PlayerState.kPlayerFlying)
            {
                if (isJumping)
                {
                    rigidbody.velocity = new Vector3(0, jumpValue, 0);
                }
                else if (isSwipingDown)
                {
                    rigidbody.velocity = new Vector3(0, -12f, 0);
                }
                else if (isSwipingUp)
                {
                    rigidbody.velocity = new Vector3(0, 12f, 0);
                }
            }
            else if (state == PlayerState.kPlayerDied)
            {
                // After death this pushes the body along world +z. ToggleApplyForce clears the
                // flag one second after that coroutine starts.
                if (shouldApplyForce)
                {
                    rigidbody.AddForce(Vector3.forward * 100f);
                }
            }
        }

        if (state == PlayerState.kPlayerFlying && GameController.SharedController().isGameStarted && !isChangingEnv)
        {
            // Forward motion starts only once other code releases the FreezeAll constraint set in
            // Start and Restart.
            if (rigidbody.constraints != RigidbodyConstraints.FreezeAll)
            {
                transform.Translate(transform.forward * Time.deltaTime * speed);
            }

            // Clamps height at maxYPos. With the default of 13, a swipe up that would carry the
            // player to y = 14 leaves it at 13.
            if (transform.position.y > maxYPos)
            {
                transform.position = new Vector3(transform.position.x, maxYPos, transform.position.z);
            }
        }
    }

    /// <summary>
    /// Trigger and solid contacts go through the same tag dispatch, because the hulk form switches
    /// the collider to a trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        CheckForCollision(other.gameObject);
    }

    void OnCollisionEnter(Collision other)
    {
        CheckForCollision(other.gameObject);
    }

    #endregion

    #region Player controls

    void Controls()
    {
        // No input is read while the main menu is open.
        if (GameController.SharedController().mainMenuPanel.activeSelf)
            return;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            bool isSwipeLeft = false;
            bool isSwipeRight = false;

            for (int i = 0; i < Input.touchCount; i++)
            {
                // Multi-touch, the bonus group or the low-banana prompt cancels all touch handling
                // for this frame.
                if (Controller.bonusGroup.activeSelf || GameController.SharedController().lowBananaGroup.gameObject.activeSelf
                    || Input.touchCount > 1)
                    break;

                // A new touch both aims through CheckRaycast and, unless the game is over, jumps.
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    touchStartPos = Input.GetTouch(i).position;

                    if (GameController.SharedController().isGameOver)
                    {
                        CheckRaycast(Input.GetTouch(i).position);
                    }
                    else
                    {
                        CheckRaycast(Input.GetTouch(i).position);

                        Jump();
                    }
                }
                else if (Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    // A swipe needs a drag past 10% of the screen on an axis. On a screen 1920
                    // pixels tall, a vertical drag over 192 pixels counts. Vertical is tested
                    // before horizontal, so a diagonal drag past both thresholds is read as up or
                    // down. Each swipe zeroes the start point so the same touch cannot fire again.
                    Vector2 diff = Input.GetTouch(i).position - touchStartPos;

                    if (diff.y > Screen.height * 0.1f && touchStartPos != Vector2.zero)
                    {
                        SwipeUp();

                        touchStartPos = Vector2.zero;
                    }
                    else if (diff.y < Screen.height * -0.1f && touchStartPos != Vector2.zero)
                    {
                        SwipeDown();

                        touchStartPos = Vector2.zero;
                    }
                    else if (diff.x > Screen.width * 0.1f && touchStartPos != Vector2.zero)
                    {
                        isSwipeRight = true;
                        GameController.SharedController().HideSwipeMessage();

                        touchStartPos = Vector2.zero;
                    }
                    else if (diff.x < Screen.width * -0.1f && touchStartPos != Vector2.zero)
                    {
                        isSwipeLeft = true;
                        GameController.SharedController().HideSwipeMessage();

                        touchStartPos = Vector2.zero;
                    }

                    // This is measured after any reset above, so once touchStartPos is zeroed it
                    // is the distance from the screen origin. A drag of 50 pixels or more ends a
                    // jump early and leaves jumpValue at 4.5.
                    float distCheck = Vector2.Distance(Input.GetTouch(i).position, touchStartPos);

                    if (distCheck >= 50f && isJumping)
                    {
                        isJumping = false;
                        jumpValue = 4.5f;
                    }
                }
            }

            // Touch lane changes need the player flying, the X position unfrozen and canTilt set.
            // Restart and RestartSaveMe clear canTilt. Left steps 1→0→-1 and right steps -1→0→1,
            // so a swipe toward an edge lane the player is already on does nothing.
            if (state == PlayerState.kPlayerFlying && (rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != RigidbodyConstraints.FreezePositionX && canTilt)
            {
                if (isSwipeLeft && state == PlayerState.kPlayerFlying)
                {
                    if ((rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != RigidbodyConstraints.FreezePositionX)
                    {
                        if (currentLine == 1)
                        {
                            currentLine = 0;
                        }
                        else if (currentLine == 0)
                        {
                            currentLine = -1;
                        }
                    }
                }
                else if (isSwipeRight && state == PlayerState.kPlayerFlying)
                {
                    if ((rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != RigidbodyConstraints.FreezePositionX)
                    {
                        if (currentLine == -1)
                        {
                            currentLine = 0;
                        }
                        else if (currentLine == 0)
                        {
                            currentLine = 1;
                        }
                    }
                }
            }
        }
        else
        {
            bool isJump = false;
            bool isLeft = false;
            bool isRight = false;
            bool isUp = false;
            bool isDown = false;

            // Desktop mode maps WASD and Space. Otherwise a click or Space jumps, and the arrow
            // keys steer.
            if (Controller.isForDesktop)
            {
                isJump = Input.GetKeyDown(KeyCode.Space);
                isLeft = Input.GetKeyDown(KeyCode.A);
                isRight = Input.GetKeyDown(KeyCode.D);
                isUp = Input.GetKeyDown(KeyCode.W);
                isDown = Input.GetKeyDown(KeyCode.S);
            }
            else
            {
                isJump = Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space);
                isLeft = Input.GetKeyDown(KeyCode.LeftArrow);
                isRight = Input.GetKeyDown(KeyCode.RightArrow);
                isUp = Input.GetKeyDown(KeyCode.UpArrow);
                isDown = Input.GetKeyDown(KeyCode.DownArrow);
            }
            if (isLeft || isRight)
            {
                GameController.SharedController().HideSwipeMessage();
            }

            // This else-if chain handles only one action per frame, with jump checked first.
            // Unlike the touch path, keyboard lane changes do not check canTilt.
            if (isJump && !Controller.bonusGroup.activeSelf && !GameController.SharedController().lowBananaGroup.gameObject.activeSelf)
            {
                if (GameController.SharedController().isGameOver)
                {
                    if (!Controller.isForDesktop)
                        CheckRaycast(Input.mousePosition);
                }
                else
                {
                    if (!Controller.isForDesktop)
                        CheckRaycast(Input.mousePosition);
                    Jump();
                }
            }
            else if (isLeft && state == PlayerState.kPlayerFlying)
            {
                if ((rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != RigidbodyConstraints.FreezePositionX)
                {
                    if (currentLine == 1)
                    {
                        currentLine = 0;
                    }
                    else if (currentLine == 0)
                    {
                        currentLine = -1;
                    }
                }
            }
            else if (isRight && state == PlayerState.kPlayerFlying)
            {
                if ((rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != RigidbodyConstraints.FreezePositionX)
                {
                    if (currentLine == -1)
                    {
                        currentLine = 0;
                    }
                    else if (currentLine == 0)
                    {
                        currentLine = 1;
                    }
                }
            }
            else if (isUp && state == PlayerState.kPlayerFlying)
            {
                SwipeUp();
            }
            else if (isDown && state == PlayerState.kPlayerFlying)
            {
                SwipeDown();
            }
            // Outside desktop mode, B throws an untargeted banana. In desktop mode a left click
            // aims through CheckRaycast while the game is running.
            if (Input.GetKeyDown(KeyCode.B) && !Controller.isForDesktop && state != PlayerState.kPlayerDied)
            {
                ThrowBanana();
            }
            else if (Controller.isForDesktop && Input.GetMouseButtonDown(0) && !GameController.SharedController().isGameOver)
            {
                CheckRaycast(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// Clears the post-death forward push one second after it starts.
    /// </summary>
    IEnumerator ToggleApplyForce()
    {
        yield return new WaitForSeconds(1f);
        shouldApplyForce = false;
    }

    /// <summary>
    /// Casts a ray from the main camera through the screen point, with no range limit, against
    /// bananaCheckLayer.
    /// </summary>
    void CheckRaycast(Vector3 pos)
    {
        Ray touchRay = Camera.main.ScreenPointToRay(pos);

        RaycastHit hit;
        if (Physics.Raycast(touchRay.origin, touchRay.direction, out hit, Mathf.Infinity, bananaCheckLayer.value))
        {
            // Throw banana at different enemies
            if (hit.transform.tag.Equals("Fireball")
                || hit.transform.tag.Equals("Dragon")
                || hit.transform.tag.Equals("Skeleton"))
            {
                if (!GameController.SharedController().isGameOver)
                {
                    if (hit.transform.tag.Equals("Dragon"))
                    {
                        Dragon dragon = hit.transform.gameObject.GetComponent<Dragon>();

                        if (dragon.dragonRenderer.isVisible)
                        {
                            ThrowBanana(hit.transform.gameObject);
                        }
                    }
                    else if (hit.transform.gameObject.renderer.isVisible)
                    {
                        ThrowBanana(hit.transform.gameObject);
                    }

                    return;
                }
            }

            // Repeats the same cast. A DragonPirate with at least one child gets an untargeted
            // throw.
            if (Physics.Raycast(touchRay.origin, touchRay.direction, out hit, Mathf.Infinity, bananaCheckLayer.value))
            {
                if (hit.transform.tag.Equals("DragonPirate") && !GameController.SharedController().isGameOver)
                {
                    if (hit.transform.childCount > 0)
                    {
                        ThrowBanana();
                    }
                }
            }
        }
    }

    #endregion

    #region Collision detection

    /// <summary>
    /// Dispatches on the tag of whatever was touched. Each killing branch first checks that the
    /// game is not over and the player is not already dead. It then sets one cause flag and the
    /// respawn data for Restart before calling Die.
    /// </summary>
    void CheckForCollision(GameObject collider)
    {
        if (collider.tag.Equals("WaterObstacle") || collider.tag.Equals("CaveMouth"))
        {
            if (!GameController.SharedController().isGameOver && state != PlayerState.kPlayerDied)
            {
                isDeathFromTomb = false;
                isFromRing = false;
                isFromOutside = false;
                print("die from water or cave");
                Die();
            }
        }
        else if (collider.tag.Equals("TombObstacle"))
        {
            if (!GameController.SharedController().isGameOver && state != PlayerState.kPlayerDied && canCheckForCollision)
            {
                if (hulk.activeSelf)
                {
                    // In hulk form the tomb is destroyed, and it receives the player position.
                    collider.transform.parent.gameObject.GetComponent<Tomb>().DestroyTomb(transform.position);
                }
                else
                {
                    // Tomb colliders are children of the Tomb object, so the component is read
                    // from the parent. hitObjPos falls back to Vector3.zero, which Restart treats
                    // as "respawn behind the point of death".
                    hitTomb = collider.transform.parent.gameObject;
                    isDeathFromTomb = true;
                    isFromRing = false;
                    isFromOutside = false;
                    if (collider.transform.parent.gameObject.GetComponent<Tomb>())
                    {
                        hitObjPos = collider.transform.parent.gameObject.GetComponent<Tomb>().GetCoinPosition();
                    }
                    else
                    {
                        hitObjPos = Vector3.zero;
                    }
                    print("die from tomb myz= " + transform.position.z + " hitPos= " + hitObjPos.z);
                    Die();
                }
            }
        }
        else if (collider.tag.Equals("RingObstacle") || collider.tag.Equals("Skeleton"))
        {
            if (!GameController.SharedController().isGameOver && state != PlayerState.kPlayerDied)
            {
                isFromRing = true;
                isDeathFromTomb = false;
                isFromOutside = false;
                // The Ring component may sit on the collider itself or on its parent. If neither
                // has one, hitRingLine keeps its earlier value.
                if (collider.GetComponent<Ring>())
                {
                    hitObjPos = collider.GetComponent<Ring>().GetCoinPosition();
                    hitRingLine = collider.GetComponent<Ring>().currentLine;
                    CheckForRemovalOfSkullItems(collider.GetComponent<Ring>());
                }
                else if (collider.transform.parent.gameObject.GetComponent<Ring>())
                {
                    CheckForRemovalOfSkullItems(collider.transform.parent.gameObject.GetComponent<Ring>());
                    hitObjPos = collider.transform.parent.gameObject.GetComponent<Ring>().GetCoinPosition();
                    hitRingLine = collider.transform.parent.gameObject.GetComponent<Ring>().currentLine;
                }
                else
                {
                    hitObjPos = Vector3.zero;
                }
                print("die from Ring");
                Die();
            }
        }
        else if (collider.tag.Equals("DragonPirate"))
        {
            if (state != PlayerState.kPlayerDied && !GameController.SharedController().isGameOver)
            {
                if (canCheckForCollision)
                {
                    // Kills only while the pirate still has a dragon. The light effect is moved
                    // 0.9 units along -x and 0.15 along +z and placed under the player's parent.
                    // This keeps it alive when the pirate object is destroyed 0.2 s later, and the
                    // effect itself goes after 1 s.
                    if (collider.GetComponent<DragonPirate>().dragon != null)
                    {
                        isFromRing = false;
                        isDeathFromTomb = false;
                        isFromOutside = true;
                        Die();
                        print("die from dragon pirate");

                        if (collider.transform.FindChild("DragonLightEffect"))
                        {
                            GameObject effect = collider.transform.FindChild("DragonLightEffect").gameObject;
                            effect.SetActive(true);
                            effect.transform.position = new Vector3(effect.transform.position.x - 0.9f, effect.transform.position.y, effect.transform.position.z + 0.15f);
                            effect.transform.parent = transform.parent;

                            Destroy(collider, 0.2f);
                            Destroy(effect, 1f);
                        }
                    }
                }
            }
        }
        else if (collider.tag.Equals("CoinEnd"))
        {
            // Disabling the marker's collider means each CoinEnd advances the round only once.
            collider.collider.enabled = false;
            UpdateRoundCount(false);
        }
    }

    /// <summary>
    /// Raises the base speed by incValue up to a cap of 17. Below the cap it also cuts the obstacle
    /// interval by 0.1 s (floor 0.2), passes the speed to the environment creator, and lowers the
    /// ship particle emission by 0.2 (floor 2). Obstacle placement is cancelled and rescheduled
    /// with the new interval. For example, at speed 6 with incValue 1 and an interval of 1.5, speed
    /// becomes 7 and the interval 1.4. The first PlaceObstacles call then comes after 0.8 s and
    /// repeats every 1.4 s.
    /// </summary>
    public void UpdateSpeed(float incValue)
    {
        ObstacleCreator.SharedCreator().CancelInvoke();

        initialSpeed += incValue;

        // Only a value above 17 is clamped and skips the adjustments, so a step that lands exactly
        // on 17 still applies them.
        if (initialSpeed > 17f)
        {
            initialSpeed = 17f;
        }
        else
        {
            ObstacleCreator.SharedCreator().obstaclePlaceTime -= 0.1f;

            if (ObstacleCreator.SharedCreator().obstaclePlaceTime < 0.2f)
            {
                ObstacleCreator.SharedCreator().obstaclePlaceTime = 0.2f;
            }

            EnvrionmentCreator.SharedCreator().UpdateEnvironmentPlacementSpeed(initialSpeed);

            GameController.SharedController().shipParticle.emissionRate -= 0.2f;

            if (GameController.SharedController().shipParticle.emissionRate < 2f)
            {
                GameController.SharedController().shipParticle.emissionRate = 2f;
            }
        }

        speed = initialSpeed;
        ObstacleCreator.SharedCreator().InvokeRepeating("PlaceObstacles", ObstacleCreator.SharedCreator().obstaclePlaceTime - 0.6f, ObstacleCreator.SharedCreator().obstaclePlaceTime);
    }
    #endregion

    void CheckForRemovalOfSkullItems(Ring ring)
    {
    }

    /// <summary>
    /// Disables the given collider after 0.3 s.
    /// </summary>
    IEnumerator HideCollider(Collider collider)
    {
        yield return new WaitForSeconds(0.3f);
        collider.enabled = false;
    }

    /// <summary>
    /// Advances the round on GameController and resets heartsToContinue to 0.
    /// </summary>
    public void UpdateRoundCount(bool isForced = false)
    {
        GameController.SharedController().currentRound++;
        GameController.SharedController().gameOver.heartsToContinue = 0;
    }

    public void SetMaxYPos(float val)
    {
        maxYPos = val;
    }

    /// <summary>
    /// Must be called while the player and the liquid are in their normal places, so that Restart
    /// can rebuild the gap after a death.
    /// </summary>
    public void SetLiquidPosDiff()
    {
        waterToPlayerZDiff = GameController.SharedController().currentLiquid.transform.position.z - transform.position.z;
    }

    /// <summary>
    /// Returns at once when the player is already dead or the environment is changing, so only the
    /// first fatal hit counts. The die sound waits for the pop clip to finish. EndGame runs before
    /// the state becomes died.
    /// </summary>
    public void Die()
    {
        if (state == PlayerState.kPlayerDied || isChangingEnv)
            return;
        popSource.Play();

        StartCoroutine("PlayDieSound");
        model.GetComponent<MonkeyRotate>().SetRotate(false);
        baloon.SetActive(false);
        // Saved before the camera is reparented, because these are local values relative to the
        // player that Restart reapplies after parenting it back.
        fallingCameraRot = Camera.main.transform.localEulerAngles;
        fallPlayerRot = transform.eulerAngles;

        prevClipOfPlane = Camera.main.nearClipPlane;
        fallCameraPos = Camera.main.transform.localPosition;
        fallPlayerPos = transform.position;
        // The camera is moved under the player's parent and given a CameraScript that targets the
        // player, so it stops moving with the falling body. Restart destroys this component.
        Camera.main.nearClipPlane = 1.01f;

        Camera.main.transform.parent = transform.parent;
        Camera.main.gameObject.AddComponent<CameraScript>();
        Camera.main.gameObject.GetComponent<CameraScript>().targetTransform = transform;

        GameController.SharedController().EndGame();

        state = PlayerState.kPlayerDied;
        model.animation.Stop();
    }

    IEnumerator PlayDieSound()
    {
        // Waits the full length of the pop clip so the two sounds do not overlap.
        yield return new WaitForSeconds(popSource.clip.length);
        dieSound.Play();
    }

    /// <summary>
    /// Only a flying player jumps. Rapid taps raise the strength from 4 to 4.25, 4.5, 4.75 and so
    /// on, up to 5.75. Restarting ToggleJump on each tap means the lift lasts 0.4 s after the last
    /// tap. EndStartingMessage runs even when the player is dead.
    /// </summary>
    public void Jump()
    {
        if (state == PlayerState.kPlayerFlying)
        {
            tapCount++;

            jumpValue += 0.25f;

            if (jumpValue > 5.75f)
            {
                jumpValue = 5.75f;
            }

            tapSource.Play();
            isJumping = true;

            StopCoroutine("ToggleJump");
            StopCoroutine("ToggleSwipeDown");
            isSwipingDown = false;
            isSwipingUp = false;

            StartCoroutine("ToggleJump", 0.4f);
        }

        GameController.SharedController().EndStartingMessage();
    }

    /// <summary>
    /// Stops the jump and any pending swipe timer so an older coroutine cannot cut the new 0.3 s
    /// window short. At -12 velocity this is about 3.6 units of drop.
    /// </summary>
    void SwipeDown()
    {
        if (state == PlayerState.kPlayerFlying)
        {
            StopCoroutine("ToggleJump");
            isJumping = false;
            isSwipingDown = true;
            isSwipingUp = false;

            StopCoroutine("ToggleSwipeUp");
            StopCoroutine("ToggleSwipeDown");
            StartCoroutine("ToggleSwipeDown");
        }
    }

    /// <summary>
    /// Same pattern as SwipeDown, but with a 0.2 s window at +12, which is about 2.4 units of rise
    /// before the maxYPos clamp.
    /// </summary>
    void SwipeUp()
    {
        if (state == PlayerState.kPlayerFlying)
        {
            StopCoroutine("ToggleJump");

            isJumping = false;
            isSwipingDown = false;
            isSwipingUp = true;

            StopCoroutine("ToggleSwipeUp");
            StopCoroutine("ToggleSwipeDown");
            StartCoroutine("ToggleSwipeUp");
        }
    }

    /// <summary>
    /// Ends the jump after the given delay and resets the jump strength for the next tap series.
    /// </summary>
    IEnumerator ToggleJump(float time)
    {
        yield return new WaitForSeconds(time);

        isJumping = false;
        jumpValue = 4f;
    }

    IEnumerator ToggleSwipeDown()
    {
        yield return new WaitForSeconds(0.3f);

        isSwipingDown = false;
    }

    IEnumerator ToggleSwipeUp()
    {
        yield return new WaitForSeconds(0.2f);

        isSwipingUp = false;
    }

    /// <summary>
    /// Guarded by a 0.25 s local cooldown, the global GameController flag and a paused timeScale.
    /// The cooldown starts even when no banana is available. With bananas left, a prefab is spawned
    /// at the player and handed the optional target. With none, time and the body are frozen and
    /// the low-banana prompt is shown, which Update and FixedUpdate check before doing anything.
    /// </summary>
    void ThrowBanana(GameObject target = null)
    {
        if (!canThrowBanana || !GameController.SharedController().canThrowBanana || Time.timeScale == 0)
            return;
        canThrowBanana = false;

        StopCoroutine("ToggleThrowBanana");
        StartCoroutine("ToggleThrowBanana");

        int bananas = Controller.GetBananas();
        if (bananas > 0)
        {
            Banana banana = Instantiate(bananaPrefab) as Banana;
            banana.transform.position = transform.position;

            if (target != null)
            {
                banana.targetObj = target;
            }

            bananaThrowSound.Play();
        }
        else
        {
            Time.timeScale = 0;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            GameController.SharedController().ShowLowBananaGroup(true);
        }
    }

    IEnumerator ToggleThrowBanana()
    {
        yield return new WaitForSeconds(0.25f);
        canThrowBanana = true;
    }

    #region Restarting Game
    /// <summary>
    /// Drops the hulk locally, without the light effect or the collision grace window, then clears
    /// misses and resets the game-over UI. The CameraScript is removed before the camera is
    /// parented back to the player and given its saved pose. The respawn point is then chosen from
    /// the cause flags.
    /// </summary>
    public void Restart()
    {
        DeactivateHulk(true);
        ResetMisses();

        GameController.SharedController().blackTexture.SetActive(false);
        GameController.SharedController().gameOver.ShowObjects(false, 0, 0, string.Empty);
        GameController.SharedController().gameOver.ShowSaveMeObjects(false);

        GameController.SharedController().isGameOver = false;
        GameController.SharedController().canUpdateScore = true;

        Destroy(Camera.main.GetComponent<CameraScript>());
        transform.eulerAngles = fallPlayerRot;
        Camera.main.transform.parent = transform;
        Camera.main.transform.localEulerAngles = fallingCameraRot;
        Camera.main.transform.localPosition = fallCameraPos;
        Camera.main.nearClipPlane = prevClipOfPlane;

        model.animation.Play();
        touchStartPos = Vector2.zero;

        ObstacleCreator.SharedCreator().RemovePrevObstacles();

        bool removeObstacles = false;
        if (coinEffect)
        {
            Destroy(coinEffect);
        }
        if (magnetEffect)
        {
            Destroy(magnetEffect);
        }

        // After a tomb death the player goes to a side lane only if the tomb was in the center
        // lane. Random.Range(0, 10) returns 0 to 9, so the left lane is chosen 6 times in 10. For
        // a tomb in another lane the player returns to x = 0 and lane 0, one unit before the
        // tomb's coin.
        if (isDeathFromTomb)
        {
            int plusMinusLine = 0;
            if (hitTomb != null)
            {
                plusMinusLine = hitTomb.GetComponent<Tomb>().currentLine;
                hitTomb = null;
            }
            float minStrafeVal = 0f;

            // Figure out plus or minus
            currentLine = 0;
            if (plusMinusLine == 0)
            {
                if (Random.Range(0, 10) <= 5)
                {
                    minStrafeVal = xValues.x;
                    currentLine = -1;
                }
                else
                {
                    minStrafeVal = xValues.y;
                    currentLine = 1;
                }
            }


            // A zero hitObjPos means no coin position was found, so the player respawns in the
            // center at starting height, 2.5 units behind the point of death.
            if (hitObjPos == Vector3.zero)
            {
                transform.position = new Vector3(0f, startingYPos, fallPlayerPos.z - 2.5f);
            }
            else
            {
                transform.position = new Vector3(minStrafeVal, fallPlayerPos.y, hitObjPos.z - 1f);
            }
        }
        else if (isFromRing)
        {
            // After a ring death the player respawns at the ring's coin position, 10 units further
            // back in the cave. It keeps the ring's lane, and removeObstacles is passed to
            // StartCounter.
            if (hitObjPos == Vector3.zero)
            {
                transform.position = new Vector3(0f, startingYPos, fallPlayerPos.z - 2.5f);
            }
            else
            {
                transform.position = hitObjPos;

                if (GameController.SharedController().environmentType == GameController.EnvironmentType.kEnvironmentCave)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 10f);
                }
            }
            removeObstacles = true;
            currentLine = hitRingLine;
        }
        else if (isFromOutside)
        {
            // After a dragon pirate death the player respawns in a random side lane, left 6 times
            // in 10, 2.5 units behind the point of death.
            float minStrafeVal = 0f;
            if (Random.Range(0, 10) <= 5)
            {
                minStrafeVal = xValues.x;
                currentLine = -1;
            }
            else
            {
                minStrafeVal = xValues.y;
                currentLine = 1;
            }

            transform.position = new Vector3(minStrafeVal, startingYPos, fallPlayerPos.z - 2.5f);
        }
        else
        {
            // Water, cave or otherwise unflagged deaths respawn in the center. In the cave that is
            // 7.5 units back at y = -3.92, elsewhere 2.5 units back at the starting height.
            if (GameController.SharedController().environmentType == GameController.EnvironmentType.kEnvironmentCave)
            {
                transform.position = new Vector3(0f, -3.92f, fallPlayerPos.z - 7.5f);
            }
            else
            {
                transform.position = new Vector3(0f, startingYPos, fallPlayerPos.z - 2.5f);
            }
        }

        GameController.SharedController().ship.ResetShip(false, 0f);
        GameController.SharedController().floatingIsland.ResetIsland();

        // The body is frozen again until the counter started next lets play resume. canTilt stays
        // false until ToggleTilt, started by RestartSaveMe, sets it.
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;

        GameController.SharedController().StartCounter(removeObstacles);

        model.GetComponent<MonkeyRotate>().SetRotate(true);
        baloon.SetActive(true);

        canTilt = false;
        touchStartPos = Vector2.zero;

        // Keeps the liquid the same z distance ahead of or behind the respawned player, then hides
        // whichever of water or lava is not the current liquid.
        GameController.SharedController().currentLiquid.transform.position = new Vector3(GameController.SharedController().currentLiquid.transform.position.x,
                                                                                         GameController.SharedController().currentLiquid.transform.position.y,
                                                                                         transform.position.z + waterToPlayerZDiff);
        if (GameController.SharedController().currentLiquid == GameController.SharedController().water)
        {
            if (GameController.SharedController().lava.activeSelf)
            {
                GameController.SharedController().lava.SetActive(false);
            }
        }
        else
        {
            if (GameController.SharedController().water.activeSelf)
            {
                GameController.SharedController().water.SetActive(false);
            }
        }
    }
    #endregion

    #region Hulk
    /// <summary>
    /// Switches the collider to a trigger and doubles its radius, so obstacles are reported through
    /// OnTriggerEnter and from further away.
    /// </summary>
    public void ActivateHulk()
    {
        hulk.SetActive(true);
        hulk.GetComponent<Trail>().Activate();

        model.SetActive(false);
        baloon.SetActive(false);
        collider.isTrigger = true;

        gameObject.GetComponent<SphereCollider>().radius = radius * 2f;

        bottleSound.Play();

        AddLightEffect();
    }

    /// <summary>
    /// Restart passes true to skip the light effect and the grace window. Otherwise
    /// canCheckForCollision is cleared until ToggleCheckForCollision sets it again.
    /// </summary>
    public void DeactivateHulk(bool isLocal = false)
    {
        if (!isLocal)
        {
            if (hulk.activeSelf)
            {
                AddLightEffect();
            }
            canCheckForCollision = false;
        }

        hulk.GetComponent<Trail>().Deactivate();

        hulk.SetActive(false);
        model.SetActive(true);
        baloon.SetActive(true);
        collider.isTrigger = false;

        gameObject.GetComponent<SphereCollider>().radius = radius;
    }

    /// <summary>
    /// Ends the collision grace window 0.5 s after it starts.
    /// </summary>
    public IEnumerator ToggleCheckForCollision()
    {
        yield return new WaitForSeconds(0.5f);
        canCheckForCollision = true;
    }
    #endregion

    /// <summary>
    /// Shows the light effect for one second.
    /// </summary>
    void AddLightEffect()
    {
        lightEffect.SetActive(true);
        StartCoroutine("ToggleLightEffect");
    }

    IEnumerator ToggleLightEffect()
    {
        yield return new WaitForSeconds(1f);
        lightEffect.SetActive(false);
    }

    #region Save Me
    /// <summary>
    /// Returns the player to flying in place, without Restart's repositioning, and jumps at once.
    /// The body stays fully frozen while the counter label is visible. Otherwise only rotation is
    /// frozen, so physics and forward motion resume. Lane swipes are ignored for 0.1 s.
    /// </summary>
    public void RestartSaveMe()
    {
        state = PlayerState.kPlayerFlying;
        Jump();

        if (GameController.SharedController().counterLabel.gameObject.activeSelf)
        {
            GameController.SharedController().player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
        else
        {
            GameController.SharedController().player.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
        print("restart save me");
        canTilt = false;
        touchStartPos = Vector2.zero;

        StartCoroutine("ToggleTilt");
    }

    IEnumerator ToggleTilt()
    {
        yield return new WaitForSeconds(0.1f);
        canTilt = true;
    }
    #endregion

    #region Cheat
    /// <summary>
    /// Tracks passes that did not line up with an obstacle. A tomb in a different lane adds a miss
    /// and a tomb in the player's lane resets the count. Any ring adds a miss, and any other target
    /// resets the count. At five or more the player dies as if hit, with the cheater sound. For a
    /// ring this happens only when its lane differs from the player's. For example, four rings
    /// followed by a tomb in another lane reach 5 and kill at that tomb.
    /// </summary>
    public void UpdateMisses(Transform target)
    {
        if (target.GetComponent<Tomb>())
        {
            if (currentLine != target.GetComponent<Tomb>().currentLine)
            {
                misses++;
            }
            else
            {
                ResetMisses();
            }
        }
        else if (target.GetComponent<Ring>())
        {
            misses++;
        }
        else
        {
            ResetMisses();
        }

        if (misses >= 5)
        {
            if (target.GetComponent<Tomb>())
            {
                hitTomb = target.gameObject;
                isDeathFromTomb = true;
                isFromRing = false;
                isFromOutside = false;
                if (target.gameObject.GetComponent<Tomb>())
                {
                    hitObjPos = target.gameObject.GetComponent<Tomb>().GetCoinPosition();
                }
                else
                {
                    hitObjPos = Vector3.zero;
                }
                // Hides the tomb's coin when this death is triggered.
                target.gameObject.GetComponent<Tomb>().coin.gameObject.SetActive(false);
                print("die from tomb misses");
                cheaterSound.Play();
                Die();
            }
            else if (target.GetComponent<Ring>() && target.GetComponent<Ring>().currentLine != currentLine)
            {
                isFromRing = true;
                isDeathFromTomb = false;
                isFromOutside = false;
                if (target.GetComponent<Ring>())
                {
                    hitObjPos = target.GetComponent<Ring>().GetCoinPosition();
                    hitRingLine = target.GetComponent<Ring>().currentLine;
                    CheckForRemovalOfSkullItems(target.GetComponent<Ring>());
                }
                else
                {
                    hitObjPos = Vector3.zero;
                }
                print("die from ring misses");
                cheaterSound.Play();
                Die();
            }
        }
    }

    /// <summary>
    /// Also called from Restart, so each life starts with no misses.
    /// </summary>
    public void ResetMisses()
    {
        misses = 0;
    }
    #endregion
}
