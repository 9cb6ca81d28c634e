/*
 * Switches a collider between an active trigger on layer 9 and an inactive object on layer 8, and
 * reports trigger contacts to a callback. OnTriggerEnter finds CollisionItem on both colliders'
 * parents. It calls back only when the other item's base connection is non-null and differs from
 * this one's, and the other item is not a child item of this one's base connection. SetCallback
 * must run before any trigger fires.
 */
using UnityEngine;

public class PrimitiveCollider : MonoBehaviour
{
    private CollisionItem.RegisterCollisionCallback callback;
    private GameObject geometryCollisionGo;

    private void Awake()
    {
    }

    public void SetCallback(CollisionItem.RegisterCollisionCallback callback)
    {
        this.callback = callback;
    }

    public void SetCollisionMode(bool detectCollisions)
    {
        Collider coll = this.gameObject.GetComponent<Collider>();
        int layer = detectCollisions ? 9 : 8;

        coll.isTrigger = detectCollisions;
        this.gameObject.layer = layer;
        // With detection off the object is also deactivated, so its collider takes part in nothing
        // until switched back on.
        this.Active = detectCollisions;
    }

    public bool Active
    {
        set
        {
            this.gameObject.active = value;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Both this collider and the other one must have a parent object.
        CollisionItem otherItem = other.transform.parent.gameObject.GetComponent<CollisionItem>();
        if (otherItem)
        {
            CollisionItem myColItem = this.transform.parent.gameObject.GetComponent<CollisionItem>();
            CollisionConnection baseColConn = myColItem.GetBaseCollisionConnection();

            if ((otherItem.GetBaseCollisionConnection() != baseColConn) && !baseColConn.IsChildItem(otherItem) && (otherItem.GetBaseCollisionConnection() != null))
            {
                callback(otherItem);
            }
        }
    }
}
