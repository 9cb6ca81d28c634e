/*
 * Downloads an encrypted LXFML hero and rebuilds it on a HeroInstance. ParseLxfml reads the rig
 * name and pose from HeroMeta and turns each Bone into an ItemInfo with design id, position and
 * material id. LoadLxfml drives everything as a coroutine: fetch, decrypt, parse, then LoadRig,
 * which initialises the rig when a torso record exists. It then places items one per frame via
 * ProcessItemData, which matches each record's position to a free connection on the hero. Each
 * placed record is removed from itemInfos, which the loop condition and GetImportProgress depend
 * on.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Globalization;
using LEGO.HeroManager.Cryptography;

public class LxfmlImporter : MonoBehaviour
{

    public ItemDatabase itemDb;
    public ItemGUI itemGUI;

    private string baseRig = string.Empty;
    private string serviceEndPoint = string.Empty;


    private ColorDatabase colorDb;

    /// <summary>
    /// Filled by ParseLxfml, read by LoadRig, shrunk by ProcessItemData and tested by the loop in
    /// LoadLxfml.
    /// </summary>
    private List<ItemInfo> itemInfos;
    /// <summary>
    /// Holds the 1-based pose from the file until a load finishes, then goes back to 0.
    /// </summary>
    private int importPoseNumber = 0;
    private WWW webProcess;
    private float itemCounter = 0.0f;
    private int itemCount;

    public struct ItemInfo
    {
        public string designId;
        public Vector3 position;
        public int materialId;
    }
    private void Awake()
    {
        itemInfos = new List<ItemInfo>();
        colorDb = ColorDatabase.Instance;
    }

    public void SetEndPointRoot(string srvRoot)
    {
        // The hero id is appended to this in LoadLxfml.
        this.serviceEndPoint = srvRoot + "hero/";
    }

    public float GetImportProgress()
    {
        // The +1 counts the torso record, which the loop never places. With 10 records and all 9
        // others placed, this gives (9+1)/10 = 1.
        return (itemCounter + 1.0f) / (itemCount);
    }

    /// <summary>
    /// Needs at least twelve values: row i comes from mArr[3i..3i+2] with a fourth column of 0.
    /// Values 0..11 make row 3 (9, 10, 11), which GetPosition turns into (-9, 10, 11).
    /// </summary>
    public Vector3 BrickToUnityTransformation(float[] mArr)
    {
        Matrix4x4 m = new Matrix4x4();
        for (int i = 0; i < 4; ++i)
        {
            m.SetRow(i, new Vector4(mArr[(i * 3)], mArr[(i * 3) + 1], mArr[(i * 3) + 2], 0));
        }

        return GetPosition(m);
    }

    /// <summary>
    /// Works on a copy so removing from itemInfos does not disturb this loop. It tries every record
    /// against every unoccupied connection of every current item, attaches the first match, colours
    /// it and returns it. It returns null when no record lands on any free connection.
    /// </summary>
    private EquipItem ProcessItemData(HeroInstance targetInstance, List<ItemInfo> cloneInfos)
    {
        foreach (ItemInfo info in cloneInfos)
        {
            foreach (EquipItem itemOne in targetInstance.GetItemList())
            {
                foreach (Connection connOne in itemOne.GetAllConnections(false, false))
                {
                    if (connOne.Occupied())
                    {
                        continue;
                    }

                    // The tolerance is relative: ApproximateVector scales it by the length of the
                    // connection's position.
                    float dist = 0.02f;
                    if (ApproximateVector(itemOne.GetGameObject().transform, connOne.GetGameObject().transform.position, info.position, dist))
                    {
                        EquipItem newItem = targetInstance.AddItem(connOne.GetItemNameFromDesignId(info.designId, baseRig, this.itemDb), connOne);

                        Color color = this.colorDb.GetColorFromId(info.materialId);
                        newItem.SetItemColor(color);

                        // Structs compare by value, so this removes the first record equal to
                        // info; of identical duplicates, one goes per pass.
                        this.itemInfos.Remove(info);

                        return newItem;
                    }
                }
            }
        }
        return null;
    }

    private void LoadRig(HeroInstance targetInstance)
    {
        // The rig is initialised only when a record carries the rig's torso design id. Without
        // one, items are matched against whatever the target already holds.
        string torsoId = this.itemDb.GetDesignIdFromName("torsoBone", baseRig);
        foreach (ItemInfo info in itemInfos)
        {
            if (torsoId.Equals(info.designId))
            {
                targetInstance.Init(baseRig, itemDb);
                // Converts the file's 1-based pose back: pose="2" selects pose 1.
                targetInstance.SetPose(importPoseNumber - 1, false);
                // Matches the rotation correction the exporter applied while writing; LoadLxfml
                // undoes both this and the hidden bricks at the end.
                targetInstance.HeroRotationCorrection(true);
                targetInstance.HideBricks(true);
                break;
            }
        }
    }



    public IEnumerator LoadLxfml(string heroguid, HeroInstance targetInstance)
    {
        this.webProcess = new WWW(serviceEndPoint + heroguid);
        yield return webProcess;

        // The body is UTF-8 text that Rijndael.Decrypt turns back into XML.
        string rawResult = Encoding.UTF8.GetString(webProcess.bytes);
        string decryptedLxfml = Rijndael.Decrypt(rawResult);
        // A second import starts from an empty list and a zero count, not the last one's.
        this.itemInfos.Clear();
        this.itemCounter = 0;
        ParseLxfml(decryptedLxfml);

        // Taken before any record is removed, as the divisor for GetImportProgress.
        this.itemCount = itemInfos.Count;

        LoadRig(targetInstance);

        // The loop stops with one info left, which is taken to be the torso already placed by
        // LoadRig, or when a pass places nothing, since the next pass would find the same.
        while (itemInfos.Count > 1)
        {
            // Each pass places at most one item and yields a frame, so progress can be drawn
            // between placements.
            EquipItem newItem = this.ProcessItemData(targetInstance, new List<ItemInfo>(this.itemInfos));

            if (newItem != null)
            {
                this.itemCounter++;
                // Clones are refreshed after each placement and the new item hidden. The clones
                // are destroyed after the loop, and bricks are unhidden at the end.
                targetInstance.MakeVisualItemClones();
                newItem.Hidden(true);
            }
            else
            {
                break;
            }
            yield return null;
        }

        targetInstance.DestroyVisualItemClones();

        // Waits for the hero's own post-load routine before the item GUI reads it.
        yield return StartCoroutine(targetInstance.PostLoadHeroRoutine());
        this.itemGUI.UpdateItemData(targetInstance);
        this.importPoseNumber = 0;

        targetInstance.HeroRotationCorrection(false);
        targetInstance.HideBricks(false);

        // Returns to the build phase, as the exporter does when an upload fails.
        HeroReconMain.ChangeAppPhase(HeroReconMain.AppPhase.build);
    }

    /// <summary>
    /// Any exception ends parsing silently, keeping the records added so far.
    /// </summary>
    public void ParseLxfml(String lxmfl)
    {
        try
        {
            XmlTextReader xmlReader = new XmlTextReader(new MemoryStream(new UTF8Encoding().GetBytes(lxmfl))
            {
                Position = 0
            });

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element &&
                    xmlReader.Name.Equals("Meta"))
                {
                    // Scans forward to HeroMeta and stops there. Without one it reads to the end
                    // of the document, so Meta must hold HeroMeta before the Bricks appear.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element &&
                            xmlReader.Name.Equals("HeroMeta"))
                        {
                            xmlReader.MoveToAttribute("baseRig");
                            this.baseRig = xmlReader.Value;
                            xmlReader.MoveToAttribute("pose");
                            // The 1-based pose written by the exporter.
                            this.importPoseNumber = Convert.ToInt16(xmlReader.Value);
                            break;
                        }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.Element &&
                   xmlReader.Name.Equals("Brick"))
                {
                    XmlReader brickReader = xmlReader.ReadSubtree();
                    xmlReader.MoveToAttribute("designID");
                    // designID is taken from the Brick element and shared by every Part inside it.
                    string designId = xmlReader.Value;

                    while (brickReader.Read())
                    {
                        if (brickReader.NodeType == XmlNodeType.Element &&
                            brickReader.Name.Equals("Part"))
                        {
                            // Becomes the absolute value of an id from the materials attribute;
                            // when the list is split on commas, its first entry is used.
                            int matId = 0;
                            XmlReader partReader = brickReader.ReadSubtree();
                            brickReader.MoveToAttribute("materials");

                            if (xmlReader.Value.IndexOf(',') != -1)
                            {
                                matId = Mathf.Abs(Convert.ToInt16(brickReader.Value.Split(new char[] { ',' })[0]));
                            }
                            else
                            {
                                matId = Mathf.Abs(Convert.ToInt16(brickReader.Value));
                            }

                            while (partReader.Read())
                            {

                                if (partReader.NodeType == XmlNodeType.Element &&
                                brickReader.Name.Equals("Bone"))
                                {
                                    partReader.MoveToAttribute("transformation");
                                    string[] transformationR = xmlReader.Value.Split(new char[] { ',' });

                                    float[] transformationF3 = new float[transformationR.Length];
                                    for (int i = 0; i < transformationR.Length; ++i)
                                    {
                                        // Invariant culture matches the exporter's output; the
                                        // space after each ", " is accepted as leading white
                                        // space.
                                        transformationF3[i] = Convert.ToSingle(transformationR[i], CultureInfo.InvariantCulture);
                                    }

                                    ItemInfo info = new ItemInfo()
                                    {
                                        designId = designId,
                                        position = BrickToUnityTransformation(transformationF3),
                                        materialId = matId
                                    };

                                    // One record per Bone element.
                                    itemInfos.Add(info);
                                }
                            }

                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Tests vectorTwo against vectorOne and five nearby points: 0.4, 0.15, 0.1 and 0.025 along
    /// relT's forward, and 0.15 down along its up. The match radius is percentageDifferenceAllowed
    /// times |vectorOne|: a connection at (0, 5, 0) with 0.02 accepts points within 0.1. At the
    /// origin the radius is zero, so only an exact hit counts.
    /// </summary>
    public static bool ApproximateVector(Transform relT, Vector3 vectorOne, Vector3 vectorTwo, float percentageDifferenceAllowed = 0.02f)
    {
        Vector3[] samples = new Vector3[6];
        samples[0] = vectorOne;
        samples[1] = (vectorOne + (relT.forward * 0.4f));
        samples[2] = (vectorOne + (relT.forward * 0.15f));
        samples[3] = (vectorOne + (relT.forward * 0.1f));
        samples[4] = (vectorOne + (relT.forward * 0.025f));
        samples[5] = (vectorOne - (relT.up * 0.15f));

        for (int i = 0; i < samples.Length; ++i)
        {
            if ((samples[i] - vectorTwo).sqrMagnitude <= (vectorOne * percentageDifferenceAllowed).sqrMagnitude)
            {
                return true;
            }
        }
        return false;
    }

    private Vector3 GetPosition(Matrix4x4 m)
    {
        // The single index is column-major, so m[3], m[7] and m[11] are row 3, columns 0 to 2, the
        // exporter's last triple; x changes sign.
        return new Vector3(-m[3], m[7], m[11]);
    }
}
