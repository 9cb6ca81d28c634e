/*
 * Makes an empty mount object under a parent item's transform at a fixed local offset, and items
 * parented under it are the ones attached there. Its table maps item name to pose number to local
 * Euler angles. Every rotation lookup clamps the pose into that item's range before writing the
 * angles to the mount. Called in the order SetTransitRotation, SetSlerpRotation, Reset, the mount
 * records the new pose as its target and returns to the old angles, after which Update eases it
 * toward the target each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Connection {

    /// <summary>
    /// Read-only construction data for one Connection. Pose lookups index the inner dictionary by a
    /// pose clamped to 0..Count-1, so each item's poses need keys 0 through Count-1 with no gaps.
    /// </summary>
    public struct ConnectionInstanceInfo {
        Dictionary<string,Dictionary<int,Vector3>> allowedItems;
        Vector3 relativePosition;
        Vector3 buttonPosition;
        bool boneConnection;
        bool backConnection;

        public ConnectionInstanceInfo(Vector3 relativePosition, Vector3 buttonPosition, Dictionary<string,Dictionary<int,Vector3>> allowedItems, bool boneConnection = false, bool backConnection = false) {
            this.buttonPosition = buttonPosition;
            this.relativePosition = relativePosition;
            this.allowedItems = allowedItems;
            this.boneConnection = boneConnection;
            this.backConnection = backConnection;
        }

        public Vector3 GetLocalPosition() {
            return relativePosition;
        }
        
        public Vector3 GetButtonLocalPosition() { 
            return buttonPosition; 
        }
        
        public Dictionary<string,Dictionary<int,Vector3>> GetItemsForConnection() {
            return allowedItems;
        }
        
        public bool IsBoneConnection() {
            return boneConnection;
        }
        
        public bool IsBackConnection() {
            return backConnection;
        }
    }

    /// <summary>
    /// Any child of this object counts as attached, as Occupied shows.
    /// </summary>
    GameObject connectionGo;
    Dictionary<string,Dictionary<int,Vector3>> allowedItems;
    bool boneConnection;
    bool backConnection;
    /// <summary>
    /// Easing target for Update. Quaternion.identity means no easing, so an identity target is
    /// never eased toward.
    /// </summary>
    Quaternion nextRotation;
    /// <summary>
    /// Local angles saved by SetTransitRotation for Reset; zero until SetTransitRotation first
    /// finds its item.
    /// </summary>
    Vector3 prevAngles;
    Vector3 buttonLocalPosition;

    public Connection(Transform parent, ConnectionInstanceInfo instanceInfo) {
        this.allowedItems = instanceInfo.GetItemsForConnection();
        connectionGo = new GameObject("Connection");
        connectionGo.transform.parent = parent; //relative to parent
        connectionGo.transform.localPosition = instanceInfo.GetLocalPosition(); //position from parent (local)
        this.boneConnection = instanceInfo.IsBoneConnection();
        this.backConnection = instanceInfo.IsBackConnection();
        this.buttonLocalPosition = instanceInfo.GetButtonLocalPosition();
    }
    
    public GameObject GetGameObject() {
        return connectionGo;
    }

    public bool IsBoneConnection() {
        return boneConnection;
    }

    public bool IsBackConnection() {
        return backConnection;
    }

    public bool Occupied() {
        return connectionGo.transform.childCount > 0;
    }

    public string[] GetAllowedItems() {
        return new List<string>(allowedItems.Keys).ToArray();
    }

    public int GetNumberOfPoses(string itemName) {
        return allowedItems[itemName].Count;
    }

    public GameObject CreateDummyConnection(string requestedItem, int poseNumber) {
        // A new sibling of the mount at its world position, rotated to the requested pose, leaving
        // the real mount untouched; the caller must destroy it. E.g. poseNumber 5 with three poses
        // uses pose 2, and -1 uses pose 0; an unknown name throws KeyNotFoundException.
        GameObject dummy = new GameObject("dummyConnection");
        Transform dummyTransform = dummy.transform;
        dummyTransform.parent = connectionGo.transform.parent; //attach to same base item instead
        dummyTransform.position = connectionGo.transform.position; //copy connection position
        dummyTransform.localEulerAngles = allowedItems[requestedItem][Mathf.Clamp(poseNumber, 0, allowedItems[requestedItem].Count - 1)];

        return dummy;
    }

    public string GetItemNameFromDesignId(string designId, string baseRig, ItemDatabase itemDb) {
        foreach (KeyValuePair<string, Dictionary<int, Vector3>> kvp in allowedItems) {
            if (itemDb.GetDesignIdFromName(kvp.Key, baseRig).Equals(designId)) {
                return kvp.Key;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// An unknown name changes nothing, and prevAngles keeps its older value for Reset.
    /// </summary>
    public void SetTransitRotation(string currentAttachedItemName, int poseNumber) {
        if (allowedItems.ContainsKey(currentAttachedItemName)) {
            prevAngles = connectionGo.transform.localEulerAngles;
            connectionGo.transform.localEulerAngles = allowedItems[currentAttachedItemName][Mathf.Clamp(poseNumber, 0, allowedItems[currentAttachedItemName].Count - 1)];
        }
    }

    public EquipItem GetUnderlyingEquipItem() {
        return connectionGo.GetComponentInChildren<EquipItem>();
    }

    /// <summary>
    /// Captures the current world rotation as the target, so call it after SetTransitRotation has
    /// applied the new pose.
    /// </summary>
    public void SetSlerpRotation() {
        nextRotation = connectionGo.transform.rotation;
    }

    public void Reset() {
        connectionGo.transform.localEulerAngles = prevAngles;
    }

    public void FirstRotatation(string currentAttachedItemName, int poseNumber) {
        if (allowedItems.ContainsKey(currentAttachedItemName)) {
            connectionGo.transform.localEulerAngles = allowedItems[currentAttachedItemName][Mathf.Clamp(poseNumber, 0, allowedItems[currentAttachedItemName].Count - 1)];
        }
        nextRotation = Quaternion.identity; //stop slerping
    }

    public void Update() {
        // The factor Time.deltaTime * 6 is 0.1 at 60 fps, closing a tenth of the remaining angle
        // each frame. Slerp clamps it to 1, so a frame over about 0.167 s lands at once. Easing
        // stops once the Euler angles match within Vector3 equality's tolerance.
        if (nextRotation != Quaternion.identity && connectionGo.transform.eulerAngles != nextRotation.eulerAngles) {
            connectionGo.transform.rotation = Quaternion.Slerp(connectionGo.transform.rotation, nextRotation, Time.deltaTime * 6f);
        }
    }

    public Vector3 GetButtonLocation() {
        // Uses the parent's matrix, not the mount's, so the button point does not turn with the
        // mount's pose rotation.
        return connectionGo.transform.parent.localToWorldMatrix.MultiplyPoint3x4(buttonLocalPosition);
    }

    public Dictionary<string, Vector3> GetItemsForPose(int pose) {
        // Each item is clamped to its own range, e.g. pose 3 reads pose 3 for an item with five
        // poses and pose 1 for one with two.
        Dictionary<string, Vector3> returnDict = new Dictionary<string, Vector3>();
        foreach(KeyValuePair<string, Dictionary<int, Vector3>> kvp in allowedItems) { //use all allowed items 
            returnDict[kvp.Key] = kvp.Value[Mathf.Clamp(pose, 0, kvp.Value.Count - 1)]; //but just get angles for that pose number ("Pose" is extremely overloaded)
        }
        return returnDict;
    }

    public void Destroy() {
        // The Unity null check skips a mount already destroyed; destroying it also destroys any
        // item still parented under it.
        if(connectionGo) {
            GameObject.Destroy(connectionGo);
        }
    }
}
