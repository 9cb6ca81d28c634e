/// <summary>
/// Mirrors a real Connection inside a collision hierarchy. It creates an empty GameObject named
/// after the connection, parented under the given transform at the connection's local position. It
/// also holds a table of allowed item names mapped to local Euler angles. When a CollisionItem
/// connects, that item's entry rotates this GameObject, and StoreAllChildren takes a snapshot of
/// the items below it for IsChildItem.
/// </summary>
public class CollisionConnection {
    private Connection realConnection;
    private UnityEngine.GameObject connectionGo;
    private System.Collections.Generic.Dictionary<string, UnityEngine.Vector3> itemRotations;
    private System.Collections.Generic.List<CollisionItem> childItems;
    public CollisionConnection(Connection realConnection, System.Collections.Generic.Dictionary<string, UnityEngine.Vector3> itemRotations, UnityEngine.Transform parent) {
        this.realConnection = realConnection;
        // The rotation table is kept by reference, not copied.
        this.itemRotations = itemRotations;
        connectionGo = new UnityEngine.GameObject(realConnection.GetGameObject().name);
        connectionGo.transform.parent = parent;
        connectionGo.transform.localPosition = realConnection.GetGameObject().transform.localPosition;
        childItems = new System.Collections.Generic.List<CollisionItem>();
    }
    public bool IsBoneConnection() {
        return realConnection.IsBoneConnection();
    }
    public void ConnectCollisionItem(string name) {
        // Throws KeyNotFoundException for a name that is not in the table.
        connectionGo.transform.localEulerAngles = itemRotations[name];
    }
    public bool CompareRealConnections(Connection otherConnection) {
        return realConnection == otherConnection;
    }
    public UnityEngine.GameObject GetGameObject() {
        return connectionGo;
    }
    public Connection GetRealConnection() {
        return realConnection;
    }
    public System.Collections.Generic.List<string> GetAllowedItems() {
        return new System.Collections.Generic.List<string>(itemRotations.Keys);
    }
    /// <summary>
    /// Answers from the last StoreAllChildren snapshot, not from the live hierarchy.
    /// </summary>
    public bool IsChildItem(CollisionItem otherItem) {
        foreach (CollisionItem item in childItems) {
            if (item == otherItem) {
                return true;
            }
        }
        return false;
    }
    public void StoreAllChildren() {
        childItems.Clear();
        // Without the includeInactive flag, inactive items are left out.
        CollisionItem[] allChildren = connectionGo.GetComponentsInChildren<CollisionItem>();
        foreach (CollisionItem child in allChildren) {
            childItems.Add(child);
        }
    }
    public bool Occupied() {
        return (connectionGo.transform.childCount > 0);
    }
}
