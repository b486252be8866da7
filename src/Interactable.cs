/*
 * Objects the player can interact with: the base plays an optional sound, a blocking object is
 * also knocked left with a fixed impulse of 2, and a search object hands itself to the player's
 * PickupObject.
 */
using UnityEngine;

public class BlockingObject : Interactable
{
    public override void Interact(PlayerController sender)
    {
        base.Interact(sender);

        body.AddForce(Vector2.left * 2f, ForceMode2D.Impulse);
    }
}

public class Interactable : MonoBehaviour
{
    public Rigidbody2D body;
    public Collider2D interactionTrigger;
    public Collider2D bodyCollider;
    public AudioSource interactAudio;

    public virtual void Interact(PlayerController sender)
    {
        if (interactAudio != null) { interactAudio.Play(); }
    }
}

public class SearchObject : Interactable
{
    public override void Interact(PlayerController sender)
    {
        base.Interact(sender);
        sender.PickupObject(this);
    }
}
