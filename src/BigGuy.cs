/*
 * Drives the searching giant. In each frame of phase 1 it finds the search objects that nothing on
 * blockingMask overlaps, picks one of them at random (or else a random blocking object) as its
 * target, walks toward it, then reaches its hand out to it. When the hand gets close, it collects
 * a search target, which hides the target and can end the game, or shoves a blocking target
 * sideways. Phase 0 leaves it idle and phase 2 makes it retreat with a shaking head. Start must
 * fill the object lists before Update uses them, and the visible and found lists are exposed to
 * the HUD.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class BigGuy : MonoBehaviour
{
    public enum BigGuyState { Search, Investigate }
    /// <summary>
    /// Starting in Investigate means the body walks toward the first target before the hand reaches
    /// out.
    /// </summary>
    private BigGuyState currentState = BigGuyState.Investigate;
    /// <summary>
    /// Seconds spent in the current state; Update adds frame time and ChangeState sets it back to
    /// zero.
    /// </summary>
    private float stateTimer;

    public float moveSpeed = 2f;
    public float pushForce = 2f;
    public LayerMask blockingMask;
    public Transform eyeTransform;
    public float lookSpeed;
    public float lookDistance;

    public float headAngle;
    public float headSpeed;
    public float headDistance = 3f;
    public float investigateDistance = 3f;
    public float pushDistance = 3f;
    public float headAnger;
    public float headAngerSpeed;
    
    /// <summary>
    /// Search targets take priority, so once a search object is chosen the giant ignores the
    /// blocking object it had picked.
    /// </summary>
    public Transform CurrentTarget
    {
        get
        {
            if (currentSearchTarget)
            {
                return currentSearchTarget.transform;
            }
            else if (currentBlockingTarget)
            {
                return currentBlockingTarget.transform;
            }

            // Null if there's no target.
            return null;
        }
    }

    public Transform HeadTransform;
    public Transform HandTransform;
    /// <summary>
    /// Rest position of the hand relative to its parent, captured in Awake; investigating and
    /// retreating pull the hand back here.
    /// </summary>
    private Vector2 handTransformStartPos;
    public Animator animator;

    public AudioSource GruntSrc;
    public List<AudioClip> grunts;
    public List<AudioClip> giggles;

    public GameObject GrabParticle;

    private SearchObject currentSearchTarget;
    private BlockingObject currentBlockingTarget;
    private List<SearchObject> visibleObjects = new List<SearchObject>();
    private List<SearchObject> foundObjects = new List<SearchObject>();

    public List<SearchObject> VisibleObjects
    {
        get
        {
            return visibleObjects;
        }
    }

    public List<SearchObject> FoundObjects
    {
        get
        {
            return foundObjects;
        }
    }

    [SerializeField]
    private TextMeshProUGUI debugText;

    public List<SearchObject> AllSearchObjects
    {
        get
        {
            return allSearchObjects;
        }
    }
    /// <summary>
    /// Filled in Start and shrunk by TryCollectItem, so an empty list means every search object was
    /// collected.
    /// </summary>
    private List<SearchObject> allSearchObjects;
    private List<BlockingObject> allBlockingObjects;

    private void Awake()
    {
        handTransformStartPos = HandTransform.localPosition;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Gathered once, so objects created after this Start runs are never searched or pushed.
        allSearchObjects = FindObjectsOfType<SearchObject>().ToList();
        allBlockingObjects = FindObjectsOfType<BlockingObject>().ToList();
    }

    // Update is called once per frame
    void Update()
    {
        // Do nothing if in setup phase.
        if (GameManager.Instance.Phase == 0)
        {
            animator.SetBool("Searching", false);
            return;
        }

        // After the round it only backs away; the search below stops.
        if (GameManager.Instance.Phase == 2)
        {
            // Back away and return against the wall
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(transform.position.x, -25f), moveSpeed * Time.deltaTime);
            // The hand drifts back to its rest spot at the same speed as the body drops toward y =
            // -25.
            HandTransform.localPosition = Vector2.MoveTowards(HandTransform.localPosition, handTransformStartPos, moveSpeed * Time.deltaTime);

            // A sine wave with amplitude headAnger; for example, headAnger 0.2 shifts the head
            // sideways between -0.2 and 0.2.
            float headShake = Mathf.Sin(Time.time * headAngerSpeed);
            headShake *= headAnger;

            HeadTransform.localPosition = new Vector3(headShake, HeadTransform.localPosition.y, HeadTransform.localPosition.z);
            return;
        }

        stateTimer += Time.deltaTime;

        // Order matters: visibility is refreshed before a target is chosen, and the eyes then
        // follow the newly chosen target.
        UpdateVisible();
        UpdateTarget();
        UpdateEyes();
        animator.SetBool("Searching", CurrentTarget != null);
        // Important is true only while the target is a search object rather than a blocking one.
        animator.SetBool("Important", CurrentTarget != null && currentSearchTarget != null);

        // The local variable shadows the field, which acts as the swing amplitude in degrees, so
        // the head rocks between -headAngle and +headAngle.
        float headAngle = Mathf.Sin(Time.time * headSpeed);
        headAngle *= this.headAngle;

        HeadTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, headAngle));

        // Search moves only the hand toward the target in world space; Investigate moves the whole
        // body and draws the hand back to rest.
        switch (currentState)
        {
            case BigGuyState.Search:
                if (CurrentTarget != null)
                {
                    HandTransform.position = Vector2.MoveTowards(HandTransform.position, CurrentTarget.position, moveSpeed * Time.deltaTime);
                }

                break;
            case BigGuyState.Investigate:
                if (CurrentTarget != null)
                {
                    transform.position = Vector2.MoveTowards(transform.position, CurrentTarget.position, moveSpeed * Time.deltaTime);
                    HandTransform.localPosition = Vector2.MoveTowards(HandTransform.localPosition, handTransformStartPos, moveSpeed * Time.deltaTime);
                }

                break;
        }

        // Investigate becomes Search once the body is within investigateDistance of the target;
        // Search collects or pushes once the hand is within pushDistance, then returns to
        // Investigate.
        switch (currentState)
        {
            case BigGuyState.Search:
                if (Vector2.Distance(HandTransform.position, CurrentTarget.position) < pushDistance)
                {
                    bool bGrabbedItem = TryCollectItem();

                    if (!bGrabbedItem)
                    {
                        // A coin flip picks left or right, and the impulse is applied to the
                        // target's Rigidbody2D.
                        CurrentTarget.GetComponent<Rigidbody2D>().AddForce((Random.Range(0f, 1f) > 0.5f ? Vector2.right : Vector2.left) * pushForce, ForceMode2D.Impulse);

                        // Pitch is 1 minus 0.55 to 0.85, that is 0.15 to 0.45, for a deep push
                        // grunt; a grab uses 0.55 to 0.75.
                        GruntSrc.pitch = 1.0f - Random.Range(0.55f, 0.85f);
                        GruntSrc.PlayOneShot(grunts[Random.Range(0, grunts.Count)]);
                    }

                    // Clearing the blocking target makes UpdateTarget draw a fresh random one on
                    // the next frame.
                    currentBlockingTarget = null;
                    ChangeState(BigGuyState.Investigate);
                }

                break;
            case BigGuyState.Investigate:
                if (Vector2.Distance(transform.position, CurrentTarget.position) < investigateDistance)
                {
                    ChangeState(BigGuyState.Search);
                }

                break;
        }

        // Lists the target's name, each visible object, then any found objects under a heading.
        if (debugText != null)
        {
            string debugTextString = (CurrentTarget == null ? "" : CurrentTarget.gameObject.name) + "\n";

            for (int i = 0; i < visibleObjects.Count; i++)
            {
                debugTextString += visibleObjects[i].name + "\n";
            }

            if (foundObjects.Count > 0)
            {
                debugTextString += "\n";
                debugTextString += "Found:\n";
            }

            for (int i = 0; i < foundObjects.Count; i++)
            {
                debugTextString += foundObjects[i].name + "\n";
            }

            debugText.text = debugTextString;
        }
    }

    /// <summary>
    /// Succeeds only if a search object is the target, which holds whenever one is set, because
    /// CurrentTarget prefers it.
    /// </summary>
    private bool TryCollectItem()
    {
        if (currentSearchTarget != null && CurrentTarget == currentSearchTarget.transform)
        {
            Instantiate(GrabParticle, currentSearchTarget.transform.position + new Vector3(0f, 0f, -5f), Quaternion.identity);

            foundObjects.Add(currentSearchTarget);
            // UpdateTarget notices the deactivation on the next frame, drops the target and fires
            // NewTarget.
            currentSearchTarget.gameObject.SetActive(false);
            allSearchObjects.Remove(currentSearchTarget);

            // all items found, end game
            if (allSearchObjects.Count == 0)
            {
                GameManager.Instance.EndGame();
            }

            GruntSrc.pitch = 1.0f - Random.Range(0.25f, 0.45f);
            GruntSrc.PlayOneShot(grunts[Random.Range(0, grunts.Count)]);

            animator.SetTrigger("Grab");

            return true;
        }

        return false;
    }

    private void ChangeState(BigGuyState newState)
    {
        currentState = newState;
        stateTimer = 0f;
    }

    /// <summary>
    /// Rebuilds the list each frame by testing a box at the child BoxCollider2D's transform, sized
    /// as collider size times lossyScale; for example, size (1,1) at scale (2,2) tests a 2x2 box.
    /// Any hit on blockingMask marks the object blocked.
    /// </summary>
    private void UpdateVisible()
    {
        visibleObjects.Clear();

        for (int i = 0; i < allSearchObjects.Count; i++)
        {
            SearchObject target = allSearchObjects[i];
            BoxCollider2D collider = target.GetComponentInChildren<BoxCollider2D>();

            var hits = Physics2D.OverlapBoxAll(collider.transform.position, collider.size * collider.transform.lossyScale, 0, blockingMask);

            bool bBlocked = false;

            foreach (var hit in hits)
            {
                bBlocked = true;
                break;
            }

            if (!bBlocked)
            {
                visibleObjects.Add(target);
            }
        }
    }

    /// <summary>
    /// A search target is kept while anything is visible, even if that target is no longer among
    /// the visible objects; otherwise a random visible object is picked. The blocking target
    /// persists until a push clears it.
    /// </summary>
    private void UpdateTarget()
    {
        // Pick a new target if the current one gets removed
        if (currentSearchTarget != null && !currentSearchTarget.gameObject.activeSelf)
        {
            currentSearchTarget = null;
            animator.SetTrigger("NewTarget");
        }

        if (visibleObjects.Count == 0)
        {
            currentSearchTarget = null;
        }
        else
        {
            if (currentSearchTarget == null)
            {
                currentSearchTarget = visibleObjects[Random.Range(0, visibleObjects.Count)];
            }
        }

        if (currentBlockingTarget == null)
        {
            if (allBlockingObjects.Count > 0)
            {
                currentBlockingTarget = allBlockingObjects[Random.Range(0, allBlockingObjects.Count)];
            }
        }
    }

    private void UpdateEyes()
    {
        // Follow Target
        if (CurrentTarget != null)
        {
            // Eye offset points away from the target, taken into the eye's own space, clamped to
            // lookDistance from the eye's rest position.
            Vector2 targetLocalPos = eyeTransform.InverseTransformPoint(CurrentTarget.position);

            // A target at local (3,4) gives direction (-0.6,-0.8), which is then scaled to
            // lookDistance.
            Vector2 desiredPos = (Vector2.zero - targetLocalPos).normalized * lookDistance;

            eyeTransform.localPosition = Vector2.MoveTowards(eyeTransform.localPosition, desiredPos, lookSpeed * Time.deltaTime);
        }
        // Relax
        else
        {
            // With no target, the eye eases back to its local origin at lookSpeed.
            eyeTransform.localPosition = Vector2.MoveTowards(eyeTransform.localPosition, Vector2.zero, lookSpeed * Time.deltaTime);
        }
    }
}
