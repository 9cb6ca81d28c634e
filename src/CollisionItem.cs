public class CollisionItem : UnityEngine.MonoBehaviour {
    private RegisterCollisionCallback collisioncb;
    private System.Collections.Generic.List<CollisionConnection> collisionConnections;
    private System.Collections.Generic.List<CollisionItem> collisions;
    private System.Collections.Generic.List<PrimitiveCollider> itemColliders;
    private CollisionConnection baseCollisionConnection;
    public delegate void RegisterCollisionCallback(CollisionItem ci);
    public CollisionItem() {
    }
    private void Awake() {
        collisioncb = RegisterCollisionCallbackImplementation;
        itemColliders = new System.Collections.Generic.List<PrimitiveCollider>();
        collisionConnections = new System.Collections.Generic.List<CollisionConnection>();
        collisions = new System.Collections.Generic.List<CollisionItem>();
    }
    public void Connect(CollisionConnection colcn) {
        baseCollisionConnection = colcn;
        // The item becomes a child of the connection's GameObject, so it inherits the rotation the
        // connection applies for this item's name.
        gameObject.transform.parent = baseCollisionConnection.GetGameObject().transform;
        if (gameObject.name.Equals("armoracc2") || gameObject.name.Equals("armoracc3")) {
            gameObject.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.4f, 0.0f);
        } else  if (gameObject.name.Equals("armoracc5")) {
            gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0.15f, 0f);
        } else  if (gameObject.name.Equals("armoracc4")) {
            gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0.1f, 0f);
        } else  if (gameObject.name.Equals("fullhead2")) {
            gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0.15f, 0f);
        } else  {
            gameObject.transform.localPosition = UnityEngine.Vector3.zero;
        }
        // Local rotation is zeroed before the connection rotates itself, so only the table angle
        // applies. An item name missing from that table throws here.
        gameObject.transform.localEulerAngles = UnityEngine.Vector3.zero;
        baseCollisionConnection.ConnectCollisionItem(gameObject.name);
    }
    public System.Collections.Generic.List<CollisionConnection> GetCollisionConnections() {
        return collisionConnections;
    }
    public void AddCollisionConnection(CollisionConnection cn) {
        collisionConnections.Add(cn);
    }
    public void AddCollisionConnections(System.Collections.Generic.Dictionary<Connection, System.Collections.Generic.Dictionary<string, UnityEngine.Vector3>> templates) {
        foreach (System.Collections.Generic.KeyValuePair<Connection, System.Collections.Generic.Dictionary<string, UnityEngine.Vector3>> kvp in templates) {
            // Each template entry becomes a new CollisionConnection parented under this item.
            collisionConnections.Add(new CollisionConnection(kvp.Key, kvp.Value, gameObject.transform));
        }
    }
    public void Disconnect() {
        if (gameObject.transform.parent != null) {
            // Only detaches the item; the base connection stays recorded until
            // ClearBaseCollisionConnection is called.
            gameObject.transform.parent = null;
        }
    }
    public UnityEngine.GameObject GetGameObject() {
        return gameObject;
    }
    public void ClearBaseCollisionConnection() {
        baseCollisionConnection = null;
    }
    public string GetItemName() {
        return gameObject.name;
    }
    public int CollisionCount() {
        // Counts every direct child, including connection objects and collider volumes as well as
        // attached items.
        return gameObject.transform.childCount;
    }
    public void AddCollisionVolumes(System.Collections.Generic.Dictionary<UnityEngine.GameObject, UnityEngine.Vector3> colliders, bool createPrimitive) {
        foreach (System.Collections.Generic.KeyValuePair<UnityEngine.GameObject, UnityEngine.Vector3> kvp in colliders) {
            UnityEngine.Transform child = kvp.Key.transform;
            child.parent = gameObject.transform;
            child.localPosition = kvp.Value;
            if (createPrimitive) {
                PrimitiveCollider pc = child.gameObject.AddComponent<PrimitiveCollider>();
                pc.SetCallback(collisioncb);
                itemColliders.Add(pc);
                // Primitive volumes start inactive; CollisionMode switches them through their
                // colliders.
                child.gameObject.active = false;
            }
            else  {
                child.gameObject.layer = 8;
            }
        }
    }
    public System.Collections.Generic.List<CollisionItem> GetCollisions() {
        // Copies the list before clearing, so the returned list is unaffected by the reset.
        System.Collections.Generic.List<CollisionItem> hits = new System.Collections.Generic.List<CollisionItem>(collisions);
        collisions.Clear();
        return hits;
    }
    public void RegisterCollisionCallbackImplementation(CollisionItem ci) {
        if (!collisions.Contains(ci)) {
            collisions.Add(ci);
        }
    }
    public void CollisionMode(bool state) {
        if (state) {
            collisions.Clear();
        }
        foreach (PrimitiveCollider pc in itemColliders) {
            pc.SetCollisionMode(state);
        }
    }
    public CollisionConnection GetBaseCollisionConnection() {
        return baseCollisionConnection;
    }
    public void Destroy() {
        foreach (PrimitiveCollider pc in itemColliders) {
            // Volume objects are destroyed explicitly too; Object.Destroy takes effect at the end
            // of the frame.
            UnityEngine.Object.Destroy(pc.gameObject);
        }
        UnityEngine.Object.Destroy(gameObject);
    }
}
