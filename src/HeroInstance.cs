/*
 * Assembles a hero from equip items on a base rig and keeps one hidden collision copy of the hero
 * per pose, so that item placements can be tested for overlaps in every pose at once. Init builds
 * the master connection and the per-pose collision copies and places the torso; AddItem and
 * RemoveItem then keep the visible items and every collision pose in step. CollisionCheckRoutine
 * runs the collision poses for one frame and folds their results into fullItemReport, which
 * IsInvalidItem, the random builder and pose switching all read. Preview, focus and clone helpers
 * change only how items look and never touch the collision data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class HeroInstance : MonoBehaviour
{
    /// <summary>
    /// Horizontal spacing between the collision copies of the hero; Init centres the copies around
    /// x = 0 with this gap.
    /// </summary>
    float coffset = 100;
    ItemDatabase itemDb;
    Vector3 targetPosition = Vector3.zero;
    TimeRegister timeRgister;
    int numberOfPoses;
    int poseNumber;
    int progressCounter;
    List<EquipItem> currentEquipItems;
    /// <summary>
    /// Items faded out by SetSmoothFocusOnItems, kept so a later call can fade them back in.
    /// </summary>
    List<EquipItem> hiddenItems;
    /// <summary>
    /// Mesh copies made by MakeVisualItemClones; they live until DestroyVisualItemClones.
    /// </summary>
    List<GameObject> tempVisualItems;
    List<HeroCollisionPose> collisionPoses;
    /// <summary>
    /// Last collision result, keyed by connection, then item name, then pose number, listing the
    /// placed items that item would hit. CollisionCheckRoutine rebuilds it, and it stays stale
    /// until that runs again.
    /// </summary>
    Dictionary<Connection, Dictionary<string, Dictionary<int,List<EquipItem>>>> fullItemReport;
    Connection masterConnection;
    string baseRig = string.Empty;
    /// <summary>
    /// True only during the single frame in which CollisionCheckRoutine has collision checking
    /// switched on.
    /// </summary>
    bool collisionTesting;
    /// <summary>
    /// Set by StopRandomizing and read and reset at the start of the next RandomizeRecursively
    /// step.
    /// </summary>
    bool stopCouroutine;

    public void DebugPrint()
    {
        foreach (HeroCollisionPose npose in collisionPoses)
        {
            npose.DebugPrintValid();
        }
    }

    void Awake()
    {
        // All collections are created here, so Init and the other methods must not run before
        // Awake.
        fullItemReport = new Dictionary<Connection, Dictionary<string, Dictionary<int,List<EquipItem>>>>();
        currentEquipItems = new List<EquipItem>();
        tempVisualItems = new List<GameObject>();
        hiddenItems = new List<EquipItem>();
        collisionPoses = new List<HeroCollisionPose>();
        poseNumber = 0;
        timeRgister = TimeRegister.Instance;
    }

    public int GetCollisionObjectCount()
    {
        int result = 0;
        foreach (HeroCollisionPose npose in collisionPoses)
        {
            result += npose.CollisionObjectCount();
        }
        return result;
    }

    /// <summary>
    /// Must run before the item methods, because it sets itemDb, masterConnection and
    /// numberOfPoses, which AddItem uses for its pose modulo. Each collision copy gets x = i *
    /// coffset - (numberOfPoses - 1) * coffset / 2; with 3 poses and a gap of 100 that gives -100,
    /// 0 and 100, at y 100 and z 10.
    /// </summary>
    public EquipItem Init(string baseRig, ItemDatabase itemDb)
    {
        this.baseRig = baseRig;
        this.itemDb = itemDb;
        masterConnection = itemDb.CreateMasterConnection(baseRig);
        numberOfPoses = masterConnection.GetNumberOfPoses("torsoBone");
        for (int i = 0; i < numberOfPoses; i++)
        {
            collisionPoses.Add(new HeroCollisionPose(i, itemDb, masterConnection, new Vector3(i * coffset - ((numberOfPoses - 1) * coffset / 2.0f), 100, 10)));
        }
        // The torso goes on last, so AddItem also registers it with every collision pose that was
        // just created.
        EquipItem startItem = AddItem("torsoBone", masterConnection);
        return startItem;
    }

    /// <summary>
    /// Builds the skeleton depth first: each bone connection gets the first allowed item, and the
    /// walk recurses into that new item. Non-bone connections are left empty.
    /// </summary>
    public void AddBoneRecursively(EquipItem prevBone)
    {
        foreach (Connection conn in prevBone.GetAllConnections(false, false))
        {
            if (conn.IsBoneConnection())
            {
                AddBoneRecursively(AddItem(conn.GetAllowedItems()[0], conn));
            }
        }
    }

    /// <summary>
    /// Eases the rig toward targetPosition by moving a share deltaTime * 4 of the remaining
    /// distance each frame, about 6.7% at 60 fps. Unity's Vector3 inequality has a small tolerance,
    /// so the update stops once the rig is close enough.
    /// </summary>
    public void UpdateHero()
    {
        if (masterConnection.GetGameObject().transform.localPosition != targetPosition)
        {
            masterConnection.GetGameObject().transform.localPosition = Vector3.Lerp(masterConnection.GetGameObject().transform.localPosition, targetPosition, Time.deltaTime * 4);
        }
    }

    /// <summary>
    /// Needs at least one current item, because the first item's bounds are the seed that every
    /// other item's bounds are merged into.
    /// </summary>
    float GetHeroBoundsExtentsY()
    {
        Bounds resultBounds = currentEquipItems[0].GetItemBounds();
        foreach (EquipItem item in currentEquipItems)
        {
            resultBounds.Encapsulate(item.GetItemBounds());
        }
        return resultBounds.extents.y;
    }

    public void NewRigPosition(bool slerp = true)
    {
        targetPosition = itemDb.GetHeroPosition(baseRig, poseNumber);
        if (!slerp)
        {
            masterConnection.GetGameObject().transform.localPosition = targetPosition;
        }
    }

    /// <summary>
    /// The pose is clamped into range; with 4 poses, 7 becomes 3 and -1 becomes 0.
    /// </summary>
    public void SetPose(int newPoseNumber, bool slerp = true)
    {
        poseNumber = Mathf.Clamp(newPoseNumber, 0, numberOfPoses - 1);
        NewRigPosition(slerp);
        // Each pass runs over all items before the next pass starts, so every item has its next
        // rotation set before any item begins to slerp, and all slerps have started before
        // connections are reverted.
        if (slerp)
        {
            foreach (EquipItem eqitem in currentEquipItems)
            {
                eqitem.NextRelativeRotation(poseNumber);
            }
            foreach (EquipItem eqitem in currentEquipItems)
            {
                eqitem.StartSlerpRotation();
            }
            foreach (EquipItem eqitem in currentEquipItems)
            {
                eqitem.RevertConnections();
            }
        }
        else
        {
            foreach (EquipItem eqitem in currentEquipItems)
            {
                eqitem.CutRotation(poseNumber);
            }
        }        
    }

    /// <summary>
    /// Nothing changes while the current pose is valid. Otherwise the first valid pose in list
    /// order is chosen, and if no pose is valid the pose stays as it is.
    /// </summary>
    public void SwitchNextValidPose(bool lerp = true)
    {
        if (!IsPoseValid(poseNumber))
        {
            foreach (HeroCollisionPose collisionPose in collisionPoses)
            {
                if (collisionPose.IsValid())
                {
                    SetPose(collisionPose.GetCollisionPoseNumber(), lerp);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True turns the rig 180 degrees one way and false turns it back, so a call with false
    /// followed by one with true leaves it where it was.
    /// </summary>
    public void HeroRotationCorrection(bool state)
    {
        Vector3 euler = masterConnection.GetGameObject().transform.eulerAngles;
        if (state)
        {
            euler.y += 180;
        }
        else
        {
            euler.y -= 180;
        }
        masterConnection.GetGameObject().transform.eulerAngles = euler;
    }

    public void AddCollisionItem(EquipItem realItem, Connection realConnection)
    {
        foreach (HeroCollisionPose collisionPose in collisionPoses)
        {
            collisionPose.AddCollisionItem(realItem,realConnection,baseRig); 
        }
    }

    /// <summary>
    /// The pose index is taken modulo numberOfPoses, so the count must be non-zero. The item is
    /// also added to every collision pose, so later collision checks include it.
    /// </summary>
    public EquipItem AddItem(string itemName, Connection candidateConnection)
    {
        EquipItem baseItem = itemDb.GetEquipItemInstance(itemName,baseRig,true, false,true);
        baseItem.Connect(candidateConnection, poseNumber % numberOfPoses);
        currentEquipItems.Add(baseItem);
        baseItem.GetGameObject().transform.localEulerAngles = Vector3.zero;
        OffsetItem(baseItem);
        AddCollisionItem(baseItem, candidateConnection);
        return baseItem;
    }

    /// <summary>
    /// Builds a test item on a dummy connection without adding it to currentEquipItems or to the
    /// collision poses. If the connection is occupied, the items under it are made transparent at
    /// once, with duration 0, and returned so the caller can restore them; otherwise the result is
    /// null.
    /// </summary>
    public List<EquipItem> ConnectPreviewItem(string testCaseItem, Connection candidateConnection, out EquipItem previewItem, bool valid)
    {
        List<EquipItem> hiddenItems = null;
        if (candidateConnection.Occupied())
        {
            hiddenItems = new List<EquipItem>(candidateConnection.GetGameObject().GetComponentsInChildren<EquipItem>());
            SetCutFocusOnItems(hiddenItems, true);
        }
        GameObject connectionGO = candidateConnection.CreateDummyConnection(testCaseItem,poseNumber % numberOfPoses);
        EquipItem testItem = itemDb.GetEquipItemInstance(testCaseItem, baseRig, false, true, valid);
        Transform bTransform = testItem.GetGameObject().transform;
        bTransform.parent = connectionGO.transform;
        // OffsetItem returns false for names it does not know, and those items sit at the dummy
        // connection's origin.
        if(!OffsetItem(testItem))  bTransform.localPosition = Vector3.zero;
        bTransform.localEulerAngles = Vector3.zero;
        previewItem = testItem; 

        return hiddenItems;
    }

    /// <summary>
    /// Does nothing on an empty connection. Otherwise it removes the connection's entries from
    /// every collision pose and destroys every EquipItem under it, nested ones included.
    /// </summary>
    public void RemoveItem(Connection connection)
    {
        if (connection.Occupied())
        {
            foreach (HeroCollisionPose collisionPose in collisionPoses)
            {
                collisionPose.RemoveCollisionItem(connection);             
            }
            EquipItem[] eqItems = connection.GetGameObject().GetComponentsInChildren<EquipItem>();
            foreach (EquipItem eqItem in eqItems)
            {
                currentEquipItems.Remove(eqItem);
                eqItem.Destroy();
            }
        }
    }

    public void SetCutFocusOnItems(List<EquipItem> itemSelection, bool state)
    {
        foreach (EquipItem eitem in itemSelection)
        {
            if (eitem != null)
            {
                StartCoroutine(eitem.TransparentMode(state,0));
            }
        }
    }

    /// <summary>
    /// A non-null selection first fades back any previously hidden item that is now selected. It
    /// then fades out every current item not in the selection, over duration 2, and records it as
    /// hidden. A null selection fades every recorded item back in and clears the record.
    /// </summary>
    public void SetSmoothFocusOnItems(List<EquipItem> itemSelection)
    {
        if (itemSelection is List<EquipItem>)
        {
            // Items made transparent by the last call and selected now are restored.
            foreach (EquipItem hitem in hiddenItems)
            {
                if (itemSelection.Contains(hitem))
                {
                    StartCoroutine(hitem.TransparentMode(false, 2));
                }
            }
            // Items that were hidden before and are still not selected are faded and recorded
            // again in the loop below, so the record always holds exactly the unselected items.
            hiddenItems.Clear();
            foreach (EquipItem eitem in currentEquipItems)
            {
                bool containsItem = false;
                foreach (EquipItem hitem in itemSelection)
                {
                    if (eitem == hitem)
                    {
                        containsItem = true;
                        break;
                    }
                }
                if (!containsItem)
                {
                    hiddenItems.Add(eitem);
                    StartCoroutine(eitem.TransparentMode(true,2));
                }
            }
        }
        else
        {
            foreach (EquipItem hitem in hiddenItems)
            {
                StartCoroutine(hitem.TransparentMode(false, 2));
            }
            hiddenItems.Clear();
        }        
    }

    /// <summary>
    /// Walks up from an item attached to a non-bone connection, two transform levels at a time,
    /// until it reaches the item on a bone connection. It returns that bone item and every
    /// EquipItem under its non-bone connections.
    /// </summary>
    public List<EquipItem> GetBoneHierarchyRecursively(EquipItem next)
    {
        Connection baseConnection = next.GetBaseConnection();
        if (baseConnection.IsBoneConnection())
        {
            List<EquipItem> results = new List<EquipItem>();
            results.Add(next);
            foreach (Connection conn in next.GetAllConnections(true, false))
            {
                if (!conn.IsBoneConnection())
                {
                    results.AddRange(new List<EquipItem>(conn.GetGameObject().GetComponentsInChildren<EquipItem>()));
                }
            }
            return results;
        }
        else
        {
            // The first parent is the connection object and the one above it is the owning item.
            Transform parentTransForm = next.GetGameObject().transform.parent.parent;
            EquipItem nextEquipItem = parentTransForm.gameObject.GetComponent<EquipItem>();
            return GetBoneHierarchyRecursively(nextEquipItem);
        }
    }

    /// <summary>
    /// The default FlushItems keeps the bones and removes all other items, so randomizing always
    /// starts from the bare skeleton.
    /// </summary>
    public IEnumerator Randomize()
    {
        FlushItems();
        progressCounter = 0;
        yield return StartCoroutine("RandomizeRecursively");
    }

    /// <summary>
    /// Each step adds 10 to progressCounter, re-runs the collision check and places one item on the
    /// first free connection that has report entries. It then restarts itself; a step that places
    /// nothing sets the counter to 400.
    /// </summary>
    IEnumerator RandomizeRecursively()
    {
        if (stopCouroutine)
        {
            stopCouroutine = false;
            yield return false;
        }
        progressCounter += 10;
        yield return StartCoroutine(CollisionCheckRoutine());
        bool found = false;
        foreach (EquipItem eqItem in currentEquipItems)
        {
            foreach (Connection cn in eqItem.GetAllConnections(true,false))
            {
                if (!cn.Occupied() && fullItemReport.ContainsKey(cn))
                {
                    List<string> possibleItems = new List<string>();
                    foreach (KeyValuePair<string, Dictionary<int, List<EquipItem>>> entry in fullItemReport[cn])
                    {
                        // Items whose names start with armorshell are never offered on the two arm
                        // bones.
                        if (entry.Key.StartsWith("armorshell") && (eqItem.GetGameObject().name == "rightArmBone" || eqItem.GetGameObject().name == "leftArmBone"))
                        {
                            continue;
                        }
                        if (!IsInvalidItem(cn, entry.Key))
                        {
                            possibleItems.Add(entry.Key);
                        }
                    }
                    if (possibleItems.Count > 0)
                    {
                        found = true;
                        int[] colors = ColorDatabase.Instance.GetAllItemColors();
                        EquipItem newItem = AddItem(possibleItems[Random.Range(0, possibleItems.Count)], cn);
                        newItem.SetItemColor(ColorDatabase.Instance.GetColorFromId(colors[Random.Range(0, colors.Length)]));
                        // Switches without lerp so the next step's collision check sees the final
                        // pose.
                        SwitchNextValidPose(false);
                        break;
                    }                   
                }
            }
            if (found)
            {
                break;
            }
        }
        if (found)
        {
            yield return StartCoroutine("RandomizeRecursively");
        }
        else
        {
            progressCounter = 400;
        }
    }

    /// <summary>
    /// Returns true when the item's name has a fixed local offset that has been applied; every
    /// other item is left untouched.
    /// </summary>
    public bool OffsetItem(EquipItem item)
    {
        GameObject gameObject = item.GetGameObject();
        switch (gameObject.name)
        {
            case "armoracc2":
            case "armoracc3":
                gameObject.transform.localPosition = new Vector3(0,0.4f,0);
                return true;
            case "armoracc5":
                gameObject.transform.localPosition = new Vector3(0, 0.15f, 0);
                return true;
            case "armoracc4":
                gameObject.transform.localPosition = new Vector3(0, 0.1f, 0);
                return true;
            case "weapon4":
                gameObject.transform.localPosition = new Vector3(0, 0, 0.025f);
                return true;
            case "fullhead2":
                gameObject.transform.localPosition = new Vector3(0, 0.15f, 0);
                return true;
        }
        return false;
    }

    public bool HasNonBoneItem()
    {
        foreach (EquipItem eqItem in currentEquipItems)
        {
            if (!eqItem.GetBaseConnection().IsBoneConnection())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stopping by name only reaches coroutines started with the string form, which is how both
    /// Randomize and RandomizeRecursively start the step.
    /// </summary>
    public void StopRandomizing()
    {
        StopCoroutine("RandomizeRecursively");
        stopCouroutine = true;
    }

    #region PropertyFunctions

    public int GetProgressCounter()
    {
        return progressCounter;
    }
    public bool IsCollisionTesting()
    {
        return collisionTesting;
    }

    public List<EquipItem> GetItemList()
    {
        return currentEquipItems;
    }

    public int GetCurrentPose()
    {
        return poseNumber;
    }

    public int GetNumberOfPoses()
    {
        return numberOfPoses;
    }

    public string GetBaseRigName()
    {
        return baseRig;
    }

    #endregion

    public void HideBricks(bool value)
    {
        foreach (EquipItem item in currentEquipItems)
        {
            item.Hidden(value);
        }
    }

    /// <summary>
    /// The rig is turned back by 180 degrees while clones are made and then turned again, so clones
    /// take the unrotated placement. An item whose position and rotation exactly match an existing
    /// clone is skipped.
    /// </summary>
    public void MakeVisualItemClones()
    {
        HeroRotationCorrection(false);     
        foreach (EquipItem item in currentEquipItems)
        {
            GameObject original = item.GetGameObject();
            bool found = false;
            foreach (GameObject obj in tempVisualItems)
            {
                if (obj.transform.position == original.transform.position
                    && obj.transform.rotation == original.transform.rotation)
                {
                    found = true;
                    break;
                }
            }
            if (found) continue;

            Color temp = item.GetNormalMaterialColor();

            // Clones are unparented objects with a plain Specular material in the item's normal
            // colour. Of the item's direct children, only those with both a MeshFilter and a
            // MeshRenderer are copied.
            GameObject copy = new GameObject(original.name + "clone");
            MeshFilter origMF = (original.GetComponent(typeof(MeshFilter)) as MeshFilter);
            if (origMF != null)
            {
                MeshFilter copyMF = (copy.AddComponent(typeof(MeshFilter)) as MeshFilter);
                copyMF.mesh = origMF.mesh;
            }
            MeshRenderer origMR = (original.GetComponent(typeof(MeshRenderer)) as MeshRenderer);
            if (origMR != null)
            {
                MeshRenderer copyMR = (copy.AddComponent(typeof(MeshRenderer)) as MeshRenderer);
                copyMR.material = new Material(Shader.Find("Specular"));
                copyMR.material.color = temp;
            }

            foreach (Transform child in original.transform)
            {
                MeshFilter cmeshF = (child.gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter);
                MeshRenderer cmeshR = (child.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer);
                if (cmeshF != null && cmeshR != null)
                {
                    GameObject copychild = new GameObject(child.gameObject.name + "clone");
                    copychild.transform.parent = copy.transform;
                    MeshFilter ccopyMF = (copychild.AddComponent(typeof(MeshFilter)) as MeshFilter);
                    ccopyMF.mesh = cmeshF.mesh;
                    MeshRenderer copyMR = (copychild.AddComponent(typeof(MeshRenderer)) as MeshRenderer);
                    copyMR.material = new Material(Shader.Find("Specular"));
                    copyMR.material.color = temp;
                    copychild.transform.localPosition = child.localPosition;
                    copychild.transform.localEulerAngles = child.localEulerAngles;
                }
            }
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            tempVisualItems.Add(copy);
        }
        HeroRotationCorrection(true);
    }

    public void DestroyVisualItemClones()
    {
        foreach (GameObject obj in tempVisualItems)
        {
            Destroy(obj);
        }
        tempVisualItems.Clear();
    }



    /// <summary>
    /// False for a pose number that no collision pose carries.
    /// </summary>
    public bool IsPoseValid(int poseNumber)
    {
        foreach (HeroCollisionPose collisionPose in collisionPoses)
        {
            if (collisionPose.GetCollisionPoseNumber() == poseNumber)
            {
                if (collisionPose.IsValid())
                    return true;
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, an item with report data is invalid when every
    /// pose has collisions for it. It is also invalid when no other pose is free for it and either
    /// the current pose has collisions for it or the current pose is itself invalid.
    /// </summary>
    public bool IsInvalidItem(Connection currentActiveConnection, string nextItemName)
    {       
        return fullItemReport.ContainsKey(currentActiveConnection)
            && fullItemReport[currentActiveConnection].ContainsKey(nextItemName)
            && (TestInvalidAllPoses(currentActiveConnection,nextItemName) || !IsOtherValidPoseValidForItem(currentActiveConnection,nextItemName)
                && (fullItemReport[currentActiveConnection][nextItemName][poseNumber].Count > 0 || !IsPoseValid(poseNumber)));

    }

    /// <summary>
    /// Counts poses whose list of hits is non-empty; with 3 poses and counts 2, 0 and 1 the result
    /// is 2, so this returns false.
    /// </summary>
    bool TestInvalidAllPoses(Connection cn, string item)
    {
        int count = 0;
        foreach (KeyValuePair<int, List<EquipItem>> kvp in fullItemReport[cn][item])
        {
            if (kvp.Value.Count > 0)
                count++;
        }
        return (count == numberOfPoses);
    }

    bool TestPossibleValidity(int poseNumber, EquipItem[] testRemItems)
    {
        foreach (HeroCollisionPose collisionPose in collisionPoses)
        {
            if (collisionPose.GetCollisionPoseNumber() == poseNumber)
            {
                return collisionPose.IsValidWIthoutItems(testRemItems);
            }
        }
        return false;
    }

    /// <summary>
    /// Asks whether some other pose would be valid if the items now under the connection were taken
    /// away, since the new item would replace them, and whether the item hits nothing in that pose.
    /// </summary>
    bool IsOtherValidPoseValidForItem(Connection cn, string item)
    {
        EquipItem[] testRemItems = cn.GetGameObject().GetComponentsInChildren<EquipItem>();
        foreach (KeyValuePair<int, List<EquipItem>> kvp in fullItemReport[cn][item])
        {
            if (kvp.Key != poseNumber && TestPossibleValidity(kvp.Key, testRemItems) && kvp.Value.Count <= 0)
            {
                return true;
            }
        }
        return false;
    }

    public void RegisterCollidingItems()
    {
        foreach (HeroCollisionPose collisionPose in collisionPoses)
        {
            collisionPose.RegisterCollidingItems();
        }
    }

    /// <summary>
    /// The collision check has to finish before RegisterCollidingItems and the pose switch, which
    /// both read its results.
    /// </summary>
    public IEnumerator PostLoadHeroRoutine()
    {
        yield return StartCoroutine(CollisionCheckRoutine());
        RegisterCollidingItems();
        SwitchNextValidPose();
    }

    /// <summary>
    /// Collision checking is switched on for one frame only. The yield hands control back until the
    /// next frame, and afterwards each pose's report is merged in.
    /// </summary>
    public IEnumerator CollisionCheckRoutine()
    {
        fullItemReport.Clear();
        foreach (HeroCollisionPose collisionPose in collisionPoses)
        {
            collisionPose.SetCollisionCheck(true);            
        }
        collisionTesting = true;
        timeRgister.Register();
        yield return null;
        collisionTesting = false;
        timeRgister.StopRegistering();
        foreach (HeroCollisionPose collisionPose in collisionPoses)
        {
            collisionPose.SetCollisionCheck(false);
            Dictionary<CollisionConnection, Dictionary<string, List<CollisionItem>>> report = collisionPose.BuildCollisionReport();

            foreach (KeyValuePair<CollisionConnection, Dictionary<string, List<CollisionItem>>> entry in report)
            {
                Connection realConn = entry.Key.GetRealConnection();
                if (!fullItemReport.ContainsKey(realConn))
                {
                    fullItemReport[realConn] = new Dictionary<string, Dictionary<int, List<EquipItem>>>();
                }
                foreach (KeyValuePair<string, List<CollisionItem>> entry2 in entry.Value)
                {                   
                    if (!fullItemReport[realConn].ContainsKey(entry2.Key))
                    {
                        fullItemReport[realConn][entry2.Key] = new Dictionary<int, List<EquipItem>>();
                    }
                    // Lists are created even when nothing collides, so an empty list means the
                    // item was tested in that pose and hits nothing.
                    if (!fullItemReport[realConn][entry2.Key].ContainsKey(collisionPose.GetCollisionPoseNumber()))
                    {
                        fullItemReport[realConn][entry2.Key][collisionPose.GetCollisionPoseNumber()] = new List<EquipItem>();
                    }
                    foreach (CollisionItem collidedItem in entry2.Value)
                    {
                        if (collidedItem != null)
                        {
                            // Each hit is stored as the placed item that owns the collided
                            // connection; null entries are skipped.
                            fullItemReport[realConn][entry2.Key][collisionPose.GetCollisionPoseNumber()].Add(collidedItem.GetBaseCollisionConnection().GetRealConnection().GetUnderlyingEquipItem());
                        }
                    }
                }
            }       
        }
    }

    /// <summary>
    /// Copies every level of dictionaries and lists, so callers can change the result without
    /// touching fullItemReport, though the EquipItem objects themselves are shared.
    /// </summary>
    public Dictionary<Connection, Dictionary<string, Dictionary<int, List<EquipItem>>>> GetFullItemReport()
    {
        Dictionary<Connection, Dictionary<string, Dictionary<int, List<EquipItem>>>> result 
            = new Dictionary<Connection, Dictionary<string, Dictionary<int, List<EquipItem>>>>(fullItemReport);
        foreach (KeyValuePair<Connection, Dictionary<string, Dictionary<int, List<EquipItem>>>> entry in fullItemReport)
        {
            result[entry.Key] = new Dictionary<string, Dictionary<int, List<EquipItem>>>(entry.Value);
            foreach (KeyValuePair<string, Dictionary<int, List<EquipItem>>> entry2 in entry.Value)
            {
                result[entry.Key][entry2.Key] = new Dictionary<int, List<EquipItem>>(entry2.Value);
                foreach (KeyValuePair<int, List<EquipItem>> entry3 in entry2.Value)
                {
                    result[entry.Key][entry2.Key][entry3.Key] = new List<EquipItem>(entry3.Value);
                }
            }
        }
        return result;
    }

    public void FlushItems(bool all = false)
    {
        // Loops run over a copy because RemoveItem removes entries from currentEquipItems.
        List<EquipItem> operationList = new List<EquipItem>(currentEquipItems);
        if (!all)
        {
            foreach (EquipItem item in operationList)
            {               
                if (!item.GetBaseConnection().IsBoneConnection())
                {
                    RemoveItem(item.GetBaseConnection());
                }
                else
                {
                    item.SetItemColor(ColorDatabase.DefaultItemColor);
                }
            }
        }
        else
        {
            // With all set, bones are removed as well and the collision poses are cleared and
            // dropped, so only Init can restore the collision data.
            foreach (EquipItem item in operationList)
            {
                RemoveItem(item.GetBaseConnection());
            }
            currentEquipItems.Clear();
            foreach (HeroCollisionPose collisionPose in collisionPoses)
            {
                collisionPose.Clear();
            }
            collisionPoses.Clear();
        }
    }

    /// <summary>
    /// Also destroys the master connection's object and sets it to null, so methods that use
    /// masterConnection need Init to run again first.
    /// </summary>
    public void Clear()
    {
        foreach(EquipItem item in currentEquipItems)
        {
            item.Destroy();
        }
        currentEquipItems.Clear();
        foreach(HeroCollisionPose collisionPose in collisionPoses)
        {
            collisionPose.Clear();
        }
        collisionPoses.Clear();
        if (masterConnection != null)
        {
            Destroy(masterConnection.GetGameObject());
            masterConnection = null;
        }
    }
}
