using TMPro;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    //Unity parameters for player movement + jumping.
    [SerializeField] private float acceleration = 1.12f;
    [SerializeField] private float deceleration = 0.15f;
    [SerializeField] private float jumpForce = 2.2f;
    [SerializeField] private float maxSpeed = 2f;
    //Layer mask for what we can collide with.
    [SerializeField] private LayerMask bodyCollision;
    [SerializeField] private Rigidbody2D body; //Reference to the rigidbody 2d of the player
    [SerializeField] private BoxCollider2D bodyCollider; //Reference to the collider of our player, for movement
    private Vector2 velocity; //how much the player is moving each tick
    private Vector2 input; //input set with horizontal and vertical key.
    private bool jump; //jump key (ready to jump)
    private Vector2 lastInput; //keep track of the direction the player is going
    private RaycastHit2D[] groundHits;
    [SerializeField] private TextMeshProUGUI debugText;

    public Interactable target;
    public BlockingObject bigObject;
    public Interactable heldObject;
    public bool FullInventory => heldObject != null;

    public AudioSource audiosrc;
    public AudioClip laughSound;
    public AudioClip jumpSound;

    //Model animator
    private bool pickup;
    private bool push;
    private bool grounded; //Whether or not we are planted on the ground

    public Animator animator; //animator
    public SpriteRenderer sr; //Sprite render

    int originalLayer;

    SpriteRenderer sprite;

    public Sprite grabSprite;
    SpriteRenderer grabRend;

    GameObject grabButton;

    private void Awake() {
        groundHits = new RaycastHit2D[6];

        originalLayer = LayerMask.NameToLayer("BlockingObjects");

        grabButton = new GameObject("Grab");
        grabRend = grabButton.AddComponent<SpriteRenderer>();
        grabRend.sprite = grabSprite;
        grabRend.sortingLayerName = "Picked";

        grabButton.transform.SetParent(transform);
        grabButton.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        grabButton.transform.localPosition = new Vector3(0, 0.58f, 0);

        grabButton.SetActive(false);
    }

    void Update() {

        //Set our input vector to the horizontal and vertical axis input.
        input = new Vector2(
            Input.GetAxis("Horizontal"),
            Input.GetAxis("Vertical")
        );

        // Jump is latched with OR so a press seen in Update survives until FixedUpdate consumes
        // it; it is cleared only there, once vertical velocity is nonzero or after jumping.
        jump = jump || Input.GetButtonDown("Jump");

        pickup = Input.GetButtonDown("Pickup");

        push = Input.GetButton("Push");

        if (pickup) {
            if (FullInventory) {
                Debug.Log("Dropped item");
                // Dropping takes priority: with something held, the pickup key never picks up the
                // current target.
                DropObject();
            }
            else if (target != null) {
                Debug.Log("Item picked up: " + target.name + "$");
                // Interact is expected to call back into PickupObject, which fills heldObject.
                target.Interact(this);
                target = null;
            }
        }
        //Magic code for animating the pushing of the big object.
        if (push && bigObject != null && !FullInventory) {
            Debug.Log("Item pushed : " + bigObject.name + "$");

            // While pushing, the big object's collider moves to the "Pickupable" layer; on release
            // it goes back to the "BlockingObjects" layer read in Awake, whatever layer it started
            // on.
            bigObject.bodyCollider.gameObject.layer = LayerMask.NameToLayer("Pickupable");
            animator.SetBool("isPushing", true);
        }
        else if(!push){
            if(bigObject != null) {
                Debug.Log("Item no longer pushing: " + bigObject.name + "$");
                bigObject.bodyCollider.gameObject.layer = originalLayer;
            }
            animator.SetBool("isPushing", false);
        }

        //If our debug text is valid, set it with movement and collision data
        if (debugText != null) {
            string targetName = target ? target.name : "None";
            string bigObjectName = bigObject ? bigObject.name : "None";
            debugText.text = string.Format(
                "{0}  {1} \n {2} \n {3}  \n Target: {4}  BigObject : {5}",
                input, jump ? "jump" : "",
                body.velocity,
                grounded ? "Grounded" : "Midair",
                targetName, bigObjectName
            );
        }
    }

    //FixedUpdate is the new Update for when the object has a rigidbody
    private void FixedUpdate() {
        // Our 'hitbox' becomes our body collider and its scale.
        Vector2 size = new Vector2(
            bodyCollider.size.x * bodyCollider.transform.lossyScale.x,
            bodyCollider.size.y * bodyCollider.transform.lossyScale.y);

        // Detect whether or not we are grounded by checking our box with nothing in particular for hit collisions.
        // What this means is that we are casting the hitbox that our body has a short distance down,
        // scaled by our 2d gravity and the frame time.
        grounded = false;
        // The cast distance scales with gravity and frame time; with gravity.y of -9.81 and a 0.02
        // s step it reaches about 0.016 units below the box. Hits beyond the six array slots are
        // dropped.
        int hitCount = Physics2D.BoxCastNonAlloc(
            body.position, size, 0, Vector2.down, groundHits,
            -Physics2D.gravity.y / 12f * Time.deltaTime, bodyCollision);

        // For our given hits, check if we have hit any other collider.
        for (int j = 0; j < hitCount; j++) {
            RaycastHit2D hit = groundHits[j];
            //The problem with only checking for the Rigidbody here, is that it checks our own character as well.
            //Consequentially, our own character can be grounded at all times.
            if (hit.collider != null && hit.collider != bodyCollider) {
                grounded = true;
                break;
            }
        }

        //Horizontal Movement
        float velocityX = body.velocity.x; //Set it to our own x velocity, so that we may add to it later!

        //If our input is above the epsilon (which is the minimum floating point number)
        if (Mathf.Abs(input.x) > Mathf.Epsilon) {

            //Add acceleration to our velocity in the direction we are currently facing!
            velocityX = body.velocity.x + acceleration * Time.deltaTime * input.x;

            // Only acceleration clamps speed; with no input, a speed above maxSpeed from outside
            // forces is only decayed, not clamped.
            if (Mathf.Abs(velocityX) > maxSpeed) {
                //Here we clamp our speed to not exceed max velocity, 
                //so if velocity went over the max, the max will be used instead!
                velocityX = Mathf.Clamp(velocityX, -maxSpeed, maxSpeed);
            }
        }
        else // we are in the case when the player is not pressing an input!
        {
            //Slowly stop our characted over time with a deceleration speed.
            velocityX = Mathf.MoveTowards(body.velocity.x, 0, deceleration * Time.deltaTime);
        }

        //Finall, we will set our body x velocity to our desired speed.
        body.velocity = new Vector2(velocityX, body.velocity.y);

        //Check if we need to rotate player
        if (velocityX > 0) { //Facing Right
            sr.flipX = false;
        }
        else if (velocityX < 0) { //Facing Left
            sr.flipX = true;
        }

        #region Movement Animator Code
        animator.SetFloat("Speed", Mathf.Abs(velocityX));
        animator.SetFloat("YVelocity", body.velocity.y);
        #endregion

        //The player cannot jump mid air.
        if (body.velocity.y != 0) {
            jump = false;
        }

        //If we pressed jump AND we are on the ground... let's jump!
        if (grounded && jump) {
            body.AddForce((Vector2.up * jumpForce), ForceMode2D.Impulse);
            jump = false; //Reset our jump key!

            //Play audio
            audiosrc.volume = 0.75f;
            audiosrc.pitch = 1.0f + Random.Range(0.25f, 0.5f);
            audiosrc.PlayOneShot(jumpSound);
        }
    }

    public void PickupObject(SearchObject obj) {
        grabButton.SetActive(false);

        //Set parent for player so that the object moves with our player.
        obj.transform.SetParent(transform);
        // The held object is reparented to the player and placed just above its origin; its
        // physics stays off until DropObject.
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = new Vector3(0, 0.55f, 0);

        //disable physics for our object, because the player will keep it up.
        obj.body.isKinematic = true;
        obj.bodyCollider.enabled = false;

        //Now we want to edit the sprite so that the object is above the player.
        //Rigidbody ensures there will always be a sprite since it requires a sprite renderer via a required component.
        sprite = obj.body.GetComponentInChildren<SpriteRenderer>();
        sprite.sortingLayerName = "Picked";

        heldObject = obj;

        animator.SetBool("isCarrying", true);
    }

    /// <summary>
    /// Precondition: heldObject must be set, since it is dereferenced without a check.
    /// </summary>
    public void DropObject() {
        //Re-enable rigidbody physics and collider
        heldObject.body.isKinematic = false;
        heldObject.bodyCollider.enabled = true;

        //Set default layer again so that it appears behind the player
        sprite.sortingLayerName = "LevelObjects";

        //So that the object moves independently, remove parent.
        heldObject.transform.SetParent(null);
        // After unparenting, localScale equals world scale, so the object ends at unit scale in
        // the world.
        heldObject.transform.localScale = Vector3.one;
        pickup = false;
        heldObject = null;

        animator.SetBool("isCarrying", false);

        audiosrc.volume = 0.25f;
        audiosrc.pitch = 1.0f - Random.Range(0.15f, 0.55f);
        audiosrc.PlayOneShot(laughSound);

    }

    private void OnTriggerEnter2D(Collider2D other) {
        string hitName = other.attachedRigidbody ? other.attachedRigidbody.name : other.name;
        Debug.Log("trigger entered: " + hitName);

        if (other.attachedRigidbody != null) {
            //If attached rigidbody, take it as a target to be interactible.
            target = other.attachedRigidbody.GetComponent<Interactable>();

            if (target is BlockingObject) {
                bigObject = (BlockingObject)target;
            }
            else {
                // The grab prompt shows only for ordinary items when the hands are empty.
                if(!FullInventory)
                    grabButton.SetActive(true);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        string hitName = other.attachedRigidbody ? other.attachedRigidbody.name : other.name;
        Debug.Log("trigger exit: " + hitName);
        grabButton.SetActive(false);

        // The Interactable that leaves is compared, as OnTriggerEnter2D takes it.
        Interactable left = other.attachedRigidbody ? other.attachedRigidbody.GetComponent<Interactable>() : null;
        if (left == target) {
            target = null;
        }
        if (left == bigObject) {
            bigObject = null;
        }
    }
}
