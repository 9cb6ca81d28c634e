/*
 * Builds, for one pose number, a separate tree of CollisionItem objects that mirrors the equipped
 * items, plus check items for what each mount could take. The constructor roots the tree on a new
 * hook at the master connection's position plus an offset. AddCollisionItem then mirrors each real
 * item and hangs it under the mirrored connection matching its real one; through AddTestItems it
 * also adds a check item for every allowed name on each of the mirror's non-bone connections.
 * Callers switch checks on with SetCollisionCheck, gather results with BuildCollisionReport, then
 * call RegisterCollidingItems, which turns the report into the failure map that IsValid and
 * IsValidWIthoutItems read. Clear destroys the mirrors, check items and hook this pose made.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroCollisionPose {

    /// <summary>
    /// Mirrors of real items, starting with the hook's own item from the constructor.
    /// </summary>
    List<CollisionItem> collisionItems;
    /// <summary>
    /// Per non-bone mirrored connection, one check item for each name it allows, left unparented.
    /// </summary>
    Dictionary<CollisionConnection, List<CollisionItem>> collisionCheckItems;
    /// <summary>
    /// Failure map from a mirror to the entries recorded for its own name at its own base
    /// connection; any key makes the pose invalid.
    /// </summary>
    Dictionary<CollisionItem, List<CollisionItem>> actualInvalidConnectionItems;
    /// <summary>
    /// Per connection and item name, the collision lists from the last BuildCollisionReport.
    /// </summary>
    Dictionary<CollisionConnection, Dictionary<string, List<CollisionItem>>> collisionReport;
    int poseNumber;
    ItemDatabase itemDb;
    GameObject masterCollisionHook;

    /// <summary>
    /// The master's angles come from GetItemsForPose, so each item's pose is clamped to its own
    /// range.
    /// </summary>
    public HeroCollisionPose(int poseNumber, ItemDatabase itemDb, Connection masterConnection, Vector3 offset) {
        collisionItems = new List<CollisionItem>();
        collisionCheckItems = new Dictionary<CollisionConnection, List<CollisionItem>>();
        actualInvalidConnectionItems = new Dictionary<CollisionItem, List<CollisionItem>>();
        collisionReport = new Dictionary<CollisionConnection, Dictionary<string, List<CollisionItem>>>();
        this.itemDb = itemDb;
        this.poseNumber = poseNumber;

        masterCollisionHook = new GameObject("masterCollisionHook");
        Vector3 transformToApply = masterConnection.GetGameObject().transform.position;
        transformToApply += offset;

        masterCollisionHook.transform.position = transformToApply;

        CollisionItem collisionItem = masterCollisionHook.AddComponent<CollisionItem>();
        collisionItem.AddCollisionConnection(new CollisionConnection(masterConnection, masterConnection.GetItemsForPose(poseNumber), masterCollisionHook.transform));
        collisionItems.Add(collisionItem);
    }

    public int GetCollisionPoseNumber() {
        return poseNumber;
    }

    /// <summary>
    /// The mirror is fetched by the real object's name with its connections' angles for this pose,
    /// and CollisionMode(false) keeps it out of checking.
    /// </summary>
    public CollisionItem AddCollisionItem(EquipItem realItem, Connection realConnection, string baseRig) {
        Dictionary<Connection, Dictionary<string, Vector3>> allConnections = new Dictionary<Connection, Dictionary<string, Vector3>>();

        foreach(Connection connection in realItem.GetAllConnections()) {
            allConnections[connection] = connection.GetItemsForPose(poseNumber);
        }

        CollisionItem collisionItem = itemDb.GetCollisionItemInstance(realItem.GetGameObject().name, baseRig, false);
        collisionItem.AddCollisionConnections(allConnections);
        collisionItem.CollisionMode(false);

        collisionItems.Add(collisionItem);

        // The loop includes the new mirror itself. If a report already exists for the matched
        // connection and the check under this item's name found collisions, the new mirror is
        // marked invalid at once.
        foreach (CollisionItem otherCollisionItem in collisionItems) {
            foreach (CollisionConnection otherCollisionConnection in otherCollisionItem.GetCollisionConnections()) {
                if (otherCollisionConnection.CompareRealConnections(realConnection)) {
                    collisionItem.Connect(otherCollisionConnection);

                    if (collisionReport.ContainsKey(otherCollisionConnection)) {
                        if (collisionReport[otherCollisionConnection].ContainsKey(collisionItem.GetItemName())) {
                            if (collisionReport[otherCollisionConnection][collisionItem.GetItemName()].Count > 0) {
                                actualInvalidConnectionItems[collisionItem] = new List<CollisionItem>(collisionReport[otherCollisionConnection][collisionItem.GetItemName()]);
                            }
                        }
                    }
                }
            }
        }

        AddTestItems(collisionItem, baseRig);
        return collisionItem;
    }

    void AddTestItems(CollisionItem newCollisionItem, string baseRig) {
        foreach (CollisionConnection connection in newCollisionItem.GetCollisionConnections()) {
            // Bone connections get no check items, so nothing is tested against bone mounts.
            if (!(connection.IsBoneConnection())) {
                List<string> allowedItems = connection.GetAllowedItems();
                collisionCheckItems[connection] = new List<CollisionItem>();

                foreach (string itemName in allowedItems) {
                    CollisionItem checkCollisionItem = itemDb.GetCollisionItemInstance(itemName, baseRig, true);
                    checkCollisionItem.Connect(connection);
                    checkCollisionItem.GetGameObject().transform.parent = null; //so that it doesnt move along with connection when doing collision checks
                    collisionCheckItems[connection].Add(checkCollisionItem);
                }
            }
        }
    }

    public void SetCollisionCheck(bool mode) { //turn on all the check items
        if (mode) { //before turning on the items, get the mesh ready
            foreach (CollisionItem realCollisionItem in collisionItems) {
                foreach (CollisionConnection connection in realCollisionItem.GetCollisionConnections()) {
                    if (!(connection.IsBoneConnection())) { //cuz i dont check bones, dont need to store children
                        connection.StoreAllChildren();
                    }
                }
            }
        }

        // Only check items are switched; mirrors stay in the mode AddCollisionItem gave them.
        foreach (KeyValuePair<CollisionConnection, List<CollisionItem>> collisionCheckPair in collisionCheckItems) {
            foreach (CollisionItem checkCollisionItem in collisionCheckPair.Value) {
                checkCollisionItem.CollisionMode(mode);
            }
        }
    }

    /// <summary>
    /// The map is rebuilt from scratch out of collisionReport, so BuildCollisionReport must have
    /// run after the last AddCollisionItem. A mirror on a non-bone connection with no report entry
    /// for that connection or its name throws KeyNotFoundException.
    /// </summary>
    public void RegisterCollidingItems() {
        actualInvalidConnectionItems.Clear();

        foreach (CollisionItem realCollisionItem in collisionItems) {
            CollisionConnection baseCon = realCollisionItem.GetBaseCollisionConnection();
            string itemName = realCollisionItem.GetItemName();

            if (baseCon != null && !(baseCon.IsBoneConnection()) &&
                               collisionReport[baseCon][itemName].Count > 0) {
                if (!actualInvalidConnectionItems.ContainsKey(realCollisionItem)) {
                    actualInvalidConnectionItems[realCollisionItem] = new List<CollisionItem>();
                }
                // The copy keeps later changes to the report's list out of the map.
                actualInvalidConnectionItems[realCollisionItem] = new List<CollisionItem>(collisionReport[baseCon][itemName]);
            }
        }
    }

    public void DebugPrintValid() {
        Debug.Log("pose " + poseNumber + " is " + (IsValid() ? "valid" : "invalid"));

        foreach (KeyValuePair<CollisionItem, List<CollisionItem>> kvp in actualInvalidConnectionItems) {
            foreach (CollisionItem ci in kvp.Value) {
                Debug.Log("item " + kvp.Key.GetItemName() + " collisions + " + ci.GetItemName());
            }
        }
    }

    /// <summary>
    /// True only when no mirror has anything recorded at its own mount.
    /// </summary>
    public bool IsValid() {
        return actualInvalidConnectionItems.Count == 0;
    }

    /// <summary>
    /// A second check item with the same name on one connection would overwrite the first's entry.
    /// The live dictionary is returned, not a copy.
    /// </summary>
    public Dictionary<CollisionConnection, Dictionary<string,List<CollisionItem>>> BuildCollisionReport() {
        collisionReport.Clear();

        foreach (KeyValuePair<CollisionConnection, List<CollisionItem>> kvp in collisionCheckItems) {
            CollisionConnection connection = kvp.Key;
            collisionReport[connection] = new Dictionary<string, List<CollisionItem>>();
            foreach (CollisionItem checkCollisionItem in kvp.Value) { //extremely important that every item added to each connection has a unique name
                List<CollisionItem> collisions = checkCollisionItem.GetCollisions();
                string itemName = checkCollisionItem.GetItemName();
                collisionReport[connection][itemName] = collisions;
            }
        }

        return collisionReport;
    }

    /// <summary>
    /// Sums CollisionCount over mirrors and check items alike.
    /// </summary>
    public int CollisionObjectCount() {
        int collisionsPresent = 0;
        foreach (CollisionItem realCollisionItem in collisionItems) {
            collisionsPresent += realCollisionItem.CollisionCount();
        }

        foreach (KeyValuePair<CollisionConnection, List<CollisionItem>> kvp in collisionCheckItems) {
            foreach (CollisionItem checkCollisionItem in kvp.Value) { //extremely important that every item added to each connection has a unique name
                collisionsPresent += checkCollisionItem.CollisionCount();
            }
        }

        return collisionsPresent;
    }

    /// <summary>
    /// Answers, without changing state, whether the pose would be valid with the given real items
    /// removed. Mirrors whose base connection matches a removed item's are dropped as keys and
    /// struck from other keys' lists, and keys left empty go too. E.g. if A's only entry is B's
    /// mirror, removing B's item empties A's list and the result is true.
    /// </summary>
    public bool IsValidWIthoutItems(EquipItem[] testList) {
        // That copy shares the inner lists, so the loop gives each key its own list before any
        // removal.
        Dictionary<CollisionItem, List<CollisionItem>> localCopy = new Dictionary<CollisionItem, List<CollisionItem>>(actualInvalidConnectionItems);

        foreach (KeyValuePair<CollisionItem, List<CollisionItem>> kvp in actualInvalidConnectionItems) {
            localCopy[kvp.Key] = new List<CollisionItem>(kvp.Value);
        }

        foreach (EquipItem toRemove in testList) {
            foreach (CollisionItem realCollisionItem in collisionItems) {
                if (realCollisionItem.GetBaseCollisionConnection() != null && realCollisionItem.GetBaseCollisionConnection().CompareRealConnections(toRemove.GetBaseConnection())) {
                    if (actualInvalidConnectionItems.ContainsKey(realCollisionItem)) {
                        localCopy.Remove(realCollisionItem);
                    }
                    foreach (KeyValuePair<CollisionItem, List<CollisionItem>> kvp in actualInvalidConnectionItems) {
                        if (kvp.Value.Contains(realCollisionItem) && localCopy.ContainsKey(kvp.Key)) {
                            localCopy[kvp.Key].Remove(realCollisionItem);
                            if (localCopy[kvp.Key].Count == 0) {
                                localCopy.Remove(kvp.Key);
                            }
                        }
                    }
                }
            }
        }

        return localCopy.Count == 0;
    }

    /// <summary>
    /// Removes the mirror mounted where cn's mirror is, along with every CollisionItem below it.
    /// Their check items are destroyed and unregistered, they leave the failure map as keys and as
    /// entries, and they are themselves destroyed.
    /// </summary>
    public void RemoveCollisionItem(Connection cn) {
        CollisionItem[] childrenColItems = null;
        List<CollisionItem> markedForRemove = new List<CollisionItem>();

        foreach (CollisionItem realCollisionItem in collisionItems) {
            // If several mirrors match cn, only the last one's connection object is used.
            if (realCollisionItem.GetBaseCollisionConnection() != null && realCollisionItem.GetBaseCollisionConnection().CompareRealConnections(cn)) {
                // GetComponentsInChildren searches that whole subtree, so items mounted further
                // down are removed too.
                childrenColItems = realCollisionItem.GetBaseCollisionConnection().GetGameObject().GetComponentsInChildren<CollisionItem>();
            }
        }

        if (childrenColItems != null) {
            foreach (CollisionItem childCollisionItem in childrenColItems) {
                foreach (CollisionConnection currConnection in childCollisionItem.GetCollisionConnections()) {
                    if (collisionCheckItems.ContainsKey(currConnection)) {
                        foreach (CollisionItem checkItem in collisionCheckItems[currConnection]) {
                            checkItem.Destroy();
                        }
                        collisionCheckItems.Remove(currConnection);
                    }
                }
                if (actualInvalidConnectionItems.ContainsKey(childCollisionItem)) {
                    actualInvalidConnectionItems.Remove(childCollisionItem);
                }
                foreach (KeyValuePair<CollisionItem, List<CollisionItem>> kvp in actualInvalidConnectionItems) {
                    if (kvp.Value.Contains(childCollisionItem)) {
                        kvp.Value.Remove(childCollisionItem);

                        // Emptied keys are collected and removed after the scan, since removing
                        // during the foreach would break the enumeration.
                        if (kvp.Value.Count == 0) {
                            markedForRemove.Add(kvp.Key);
                        }
                    }
                }
                foreach (CollisionItem removeKey in markedForRemove) { 
                    actualInvalidConnectionItems.Remove(removeKey);
                }
                collisionItems.Remove(childCollisionItem);
                childCollisionItem.ClearBaseCollisionConnection();
                childCollisionItem.Destroy();
            }
        }
    }
    

    /// <summary>
    /// collisionReport and the failure map keep their contents here.
    /// </summary>
    public void Clear() {
        foreach (CollisionItem cItem in collisionItems) {
            cItem.Destroy();
        }
        foreach (KeyValuePair<CollisionConnection, List<CollisionItem>> kvp in collisionCheckItems) {
            foreach (CollisionItem checkItem in kvp.Value) {
                checkItem.Destroy();
            }
        }
        collisionItems.Clear();
        collisionCheckItems.Clear();

        GameObject.Destroy(masterCollisionHook);
    }
}
