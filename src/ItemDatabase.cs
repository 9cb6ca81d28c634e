/*
 * Builds a catalog of modular character parts for two rigs, "default" and "villain1", and turns
 * catalog entries into scene objects on request. Awake creates the shared materials and the
 * per-rig pose positions. Start then fills heroTemplates by calling AddItemTemplates, so a name
 * lookup made before this component's Start has run finds no rig entry and throws. Each catalog
 * entry pairs an ItemSpecs key with the sockets that part offers to other named parts, or with
 * null when it offers none. GetEquipItemInstance and GetCollisionItemInstance scan one rig's table
 * by name, then instantiate the matching prefab or collider set and hand materials, sockets or
 * collision volumes to EquipItem or CollisionItem. Collision shapes come from XML text resources
 * keyed by designId, parsed by CreateCollisionVolumes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

/// <summary>
/// A Unity component whose prefab references are assigned in the Inspector. Every template table
/// lives in instance fields, so each object carrying this component builds and owns its own
/// catalog. Only the four stat dictionaries are static.
/// </summary>
public class ItemDatabase : MonoBehaviour {

	// item prefabs
	public GameObject masterItem;

	/// <summary>
	/// Part prefabs. AddItemTemplates stores each one as the fbxPrefab of one or more entries, and
	/// GetEquipItemInstance clones whichever entry is matched by name. An empty Inspector slot is
	/// not checked while the tables are built; it only leaves a null fbxPrefab in the entries that
	/// use it.
	/// </summary>
	public GameObject fullHead1;
	public GameObject fullHead2;
	public GameObject lowerHead2;
	public GameObject connector1;
	public GameObject connector2;
	public GameObject connector3;
	public GameObject connector4;
	/// <summary>
	/// Appears only in the villain1 table, as the leaf entry "armorshell4" that extarmorshell3's
	/// third socket lists.
	/// </summary>
	public GameObject armorshell4;
	public GameObject middleHead7;
	public GameObject shellacc1;
	public GameObject shellacc2;

	/// <summary>
	/// Several of these prefabs back more than one entry. constraintBone is the prefab of all four
	/// constraint-bone entries in each rig. shortBone serves the arm bones of both rigs and the leg
	/// bones of villain1. armorshell3 backs four differently named villain1 entries.
	/// boxColliderPrefab and sphereColliderPrefab are not catalog parts: CreateCollisionVolumes
	/// clones one of them for each shape it reads from XML.
	/// </summary>
	public GameObject rig1, lowerHead1, middleHead1, middleHead2, middleHead3, middleHead4, middleHead5, middleHead6, upperHead1, longBone, constraintBone , shortBone, armortorso1, armortorso1ext, armortorso2, armortorso3,  heroemblem, armorshell1, armorshell2, armorshell3, armoracc1, armoracc2, armoracc3, armoracc4, armoracc5, foot1, foot2, hand1, boxColliderPrefab, sphereColliderPrefab;
	/// <summary>
	/// Awake builds toonMat from this shader. That single Material object is then passed to
	/// SetupMaterials for every non-preview item this component creates.
	/// </summary>
	public Shader toonShader;

	// equip specs
	public GameObject weapon1, weapon2, weapon3, weapon4, weapon5, weapon6, weapon7, weapon8, weapon9, weaponflames, weaponcrossflames, weaponshredder, accessory3, weaponbone;
	/// <summary>
	/// Awake makes this the main texture of previewMaterial. It is therefore what preview instances
	/// (previewItem true in GetEquipItemInstance) receive through SetupPreview.
	/// </summary>
	public Texture2D interferenceTexture;

	/// <summary>
	/// Cloned twice and parented under an equip item whose designId matches the check in
	/// GetEquipItemInstance. In the tables built here, only the default rig's "lowerhead" entry
	/// carries that id.
	/// </summary>
	public GameObject heroEye;

	// declare Dictionaries
	Dictionary<string,Dictionary<ItemSpecs,List<Connection.ConnectionInstanceInfo>>> heroTemplates;
	/// <summary>
	/// Maps rig name to pose index to a Vector3, which GetHeroPosition reads back. Both rigs define
	/// poses 0, 1 and 2. The heroTemplates field above maps rig name to (ItemSpecs to socket list);
	/// a null list marks a part with no sockets.
	/// </summary>
	Dictionary<string, Dictionary<int , Vector3>> heroPositions;

	// 'toon shader' for all item visuals
	Material toonMat;
	/// <summary>
	/// Built in Awake and shared by every preview instance through SetupPreview, together with the
	/// valid flag.
	/// </summary>
	Material previewMaterial;
	/// <summary>
	/// Assigned in the Inspector and passed, alongside toonMat, to SetupMaterials for each
	/// non-preview item.
	/// </summary>
	public Material transparentMat;
	
	// debugging string for any in-game error or helpful reporting
	private string errorstring;

	private static Dictionary<string,int> heroHealth;

	private static Dictionary<string,int> heroDexterity;

	private static Dictionary<string,int> heroSpeed;

	private static Dictionary<string,int> heroCooldownReduction;

	// Use this for initialization
	void Awake () {
		// One Material per component, created here and passed by reference to every item this
		// component builds. Because Unity runs every Awake before any Start, the materials exist
		// before AddItemTemplates runs and before any getter can be reached.
		toonMat = new Material(toonShader);

		// The shader is looked up by name at runtime. The material pairs additive particle
		// blending with interferenceTexture and is used only for preview instances.
		previewMaterial = new Material(Shader.Find ("Particles/Additive"));
		previewMaterial.mainTexture = interferenceTexture;

		// Left empty here; Start fills it through AddItemTemplates. Every by-name getter indexes
		// it by rig name, so a call made before Start throws KeyNotFoundException rather than
		// returning null.
		heroTemplates = new Dictionary<string, Dictionary<ItemSpecs, List<Connection.ConnectionInstanceInfo>>>();

		// Pose keys run from 0 to 2 for each rig. GetHeroPosition indexes directly, so pose 3 or
		// an unknown rig name throws. Example: GetHeroPosition("villain1", 1) returns (0,
		// 6.164714, -2.238252).
		heroPositions = new Dictionary<string, Dictionary<int , Vector3>>();

		// initialize positions for all combinatios of rigs
		heroPositions["default"] = new Dictionary<int, Vector3>();
		heroPositions["default"].Add(0, new Vector3(0.0f,9.169376f,0.0f));
		heroPositions["default"].Add(1, new Vector3(-1.29866f, 8.317146f, 0.2551526f));
		heroPositions["default"].Add(2, new Vector3(1.875068f, 6.590546f, -0.4380835f));

		heroPositions["villain1"] = new Dictionary<int, Vector3>();
		heroPositions["villain1"].Add(0, new Vector3(0.0f, 8.292175f,0.0f));
		heroPositions["villain1"].Add(1, new Vector3(0.0f, 6.164714f, -2.238252f));
		// Pose 2 of villain1 repeats the default rig's pose 2 value exactly. Only poses 0 and 1
		// differ between the two rigs.
		heroPositions["villain1"].Add(2, new Vector3(1.875068f, 6.590546f, -0.4380835f));

	}

	void Start () {
		// The templates are built in Start, after this object's Awake has set up materials and
		// positions. Any other component that looks up items must do so after this Start has run,
		// or the rig key will be missing.
		AddItemTemplates();

	}

	// shows the error string, if any, in the middle of the screen
	void OnGUI() {
		// Only a non-null errorstring is drawn. The label's top-left corner sits at the screen
		// centre, so on a 1920x1080 screen the 200x400 box starts at (960, 540) and extends right
		// and down from there.
		if(errorstring != null) {
			Rect errorrect = new Rect(Screen.width/2, Screen.height/2, 200, 400);
			GUI.Label(errorrect, errorstring);
		}
	}

	/// <summary>
	/// Returns a map from newly instantiated collider objects to their positions. Only scale and
	/// rotation are applied to each transform here; the position travels as the dictionary value
	/// for the caller to place. The XML is the Resources text asset at
	/// CollisionVolumes/&lt;designId&gt;, so entries that share a designId share one set of shapes.
	/// Any exception, including a missing asset, ends parsing and returns whatever was already
	/// added.
	/// </summary>
	private Dictionary<GameObject, Vector3> CreateCollisionVolumes(string designId) {
		Dictionary<GameObject,Vector3> collisionVolumeDict = new Dictionary<GameObject, Vector3>();
		try {
			// Resources.Load returns null for a missing asset, and the cast passes that null
			// through. The .text access below then throws, which the catch turns into an empty
			// result.
			TextAsset collisionVolumeText = (TextAsset)Resources.Load("CollisionVolumes/" + designId);
			XmlDocument collisionVolumeXML = new XmlDocument();
			// Clearing the resolver stops the parser from fetching DTDs or external entities named
			// in the text.
			collisionVolumeXML.XmlResolver = null;
			collisionVolumeXML.LoadXml(collisionVolumeText.text);
			// The node reader walks the loaded tree in document order. Only elements named Box or
			// Sphere are acted on; any other element name, including a wrapping root, is skipped.
			XmlNodeReader collisionVolumeReader = new XmlNodeReader(collisionVolumeXML);
			while(collisionVolumeReader.Read()) {
				if(collisionVolumeReader.NodeType == XmlNodeType.Element) {
					switch(collisionVolumeReader.Name) {
						case "Box":
							// A Box keeps these defaults for any attribute it lacks: zero scale,
							// zero axis, zero position and angle 0. With angle 0, AngleAxis yields
							// no rotation.
							Vector3 boxScale = Vector3.zero;
							Vector3 boxPos = Vector3.zero;
							Vector3 boxAxis = Vector3.zero;
							float boxAngle = 0.0f;
							
							// MoveToNextAttribute steps through this element's attributes in
							// whatever order they are written and returns false after the last
							// one. Unknown attribute names fall through the switch and change
							// nothing.
							while(collisionVolumeReader.MoveToNextAttribute()) {
								switch(collisionVolumeReader.Name) {
									case "sX":
										// Scale values are doubled: sX="0.75" gives localScale.x
										// of 1.5. The same factor applies to sY and sZ.
										boxScale.x = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture) * 2;
										break;
									case "sY":
										boxScale.y = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture) * 2;
										break;
									case "sZ":
										boxScale.z = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture) * 2;
										break;
									case "angle":
										// Values are read with '.' decimals, as the files are
										// written, whatever the machine's culture.
										boxAngle = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "ax":
										boxAxis.x = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "ay":
										boxAxis.y = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "az":
										boxAxis.z = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "tx":
										// X is negated while y and z are kept, which mirrors the
										// position across the YZ plane: tx="1.2" yields x = -1.2.
										// Spheres below get the same treatment.
										boxPos.x = -System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "ty":
										boxPos.y = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "tz":
										boxPos.z = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
								}
							}
							
							// The axis-angle pair becomes Euler angles; then x and y are negated,
							// 180 is subtracted from y, and z is kept. For a box with no angle,
							// AngleAxis(0, axis) is the identity, so eulerAngles is (0,0,0) and
							// the box still ends up at Euler(0,-180,0), a half turn about Y. For
							// angle 90 about (0,1,0), eulerAngles is (0,90,0), giving
							// Euler(0,-270,0), the same orientation as a 90-degree yaw.
							Vector3 eulerAngle = Quaternion.AngleAxis(boxAngle, boxAxis).eulerAngles;
							Quaternion rotate = Quaternion.Euler(new Vector3(-eulerAngle.x, -eulerAngle.y - 180 ,eulerAngle.z));					
							// The collider object is created only after every attribute has
							// parsed. A malformed value in this element therefore throws before
							// anything is instantiated for it.
							GameObject cBoxGo = Instantiate(boxColliderPrefab) as GameObject;
							cBoxGo.name = "Box Collider";
							cBoxGo.transform.localScale = boxScale;
							cBoxGo.transform.rotation = rotate;
							// The position goes in as the dictionary value, not onto the
							// transform. Each key is a brand-new object, so Add cannot hit a
							// duplicate key.
							collisionVolumeDict.Add(cBoxGo, boxPos);
							break;
						
						case "Sphere":
							float radius = 0.0f;
							Vector3 sPos = Vector3.zero;
							while(collisionVolumeReader.MoveToNextAttribute()) {
								switch(collisionVolumeReader.Name) {
									case "radius":
										// Radius is doubled and used for all three axes:
										// radius="0.5" gives localScale (1,1,1). Spheres receive
										// no rotation, so any angle attributes on them are
										// ignored.
										radius = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture) * 2;
										break;
									case "tx":
										// The same X mirroring as for boxes, so box and sphere
										// positions stay consistent within one file.
										sPos.x = -System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "ty":
										sPos.y = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
									case "tz":
										sPos.z = System.Convert.ToSingle(collisionVolumeReader.Value, CultureInfo.InvariantCulture);
										break;
								}
							}
							
							GameObject cSphereGo = Instantiate(sphereColliderPrefab) as GameObject;
							cSphereGo.transform.localScale = new Vector3(radius, radius, radius);
							cSphereGo.name = "Sphere Collider";
							collisionVolumeDict.Add(cSphereGo, sPos);
							break;
					}
				}
			}
		} catch(System.Exception) {
		}
		
		// Example: if the second Box has sX="abc", Convert.ToSingle throws FormatException and the
		// catch swallows it. The dictionary then holds only the first Box, and elements after the
		// bad one are never read. The objects already created stay in the scene and are returned
		// to the caller.
		return collisionVolumeDict;
	}

	/// <summary>
	/// Throws KeyNotFoundException for a rig other than "default" or "villain1", or for a pose
	/// outside 0 to 2. The result is a copy of the stored vector, since Vector3 is a struct.
	/// </summary>
	public Vector3 GetHeroPosition(string baseRig, int pose) {
		return heroPositions[baseRig][pose];
	}

	/// <summary>
	/// Scans one rig's table, comparing ItemSpecs.name with case-sensitive ordinal Equals, and
	/// returns the designId of the first match or string.Empty. An unknown rig throws
	/// KeyNotFoundException. Example: GetIDFromName("lowerhead") returns "93277".
	/// GetIDFromName("fullhead1") returns empty, because that name exists only under "villain1".
	/// </summary>
	public string GetIDFromName(string name, string rigName = "default") {
		foreach (KeyValuePair<ItemSpecs,List<Connection.ConnectionInstanceInfo>> info in heroTemplates[rigName]) {
			ItemSpecs specs = info.Key;
			if (specs.name.Equals(name)) {
				return specs.designId;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Finds the entry by name in the given rig, creates an empty GameObject named after it with a
	/// CollisionItem, and fills it from the XML shapes for the entry's designId; createPrimitive is
	/// passed through unchanged. Returns null when the name is absent. Shapes are keyed by
	/// designId, so "armorshell3" and "weaponshell1" in villain1 both get the shapes filed under
	/// 90641.
	/// </summary>
	public CollisionItem GetCollisionItemInstance(string name, string rigName, bool createPrimitive = true) {
		foreach (KeyValuePair<ItemSpecs,List<Connection.ConnectionInstanceInfo>> info in heroTemplates[rigName]) {
			ItemSpecs specs = info.Key;
			if (specs.name.Equals(name)) {
				// The new object starts at the world origin with no parent. The collider objects
				// built by CreateCollisionVolumes are handed to it, each with its stored position.
				CollisionItem newItem = new GameObject(name).AddComponent<CollisionItem>();
				newItem.AddCollisionVolumes(CreateCollisionVolumes(specs.designId), createPrimitive);
				return newItem;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Clones the named part for one rig and attaches an EquipItem. In normal mode the item gets
	/// its designId, toonMat and transparentMat, positionalOffset as FocusPosition, and, when
	/// addConnections is true and the entry has a socket list, that list. In preview mode none of
	/// these are set; only SetupPreview runs, with previewMaterial and the valid flag. Returns null
	/// when the name is not in the rig's table.
	/// </summary>
	public EquipItem GetEquipItemInstance(string name, string baseRigName, bool addConnections = true, bool previewItem = false, bool valid = true) {
		foreach (KeyValuePair<ItemSpecs,List<Connection.ConnectionInstanceInfo>> info in heroTemplates[baseRigName]) {
			ItemSpecs specs = info.Key;
			if (specs.name.Equals(name)) {

				GameObject newItemGo = Instantiate(specs.fbxPrefab) as GameObject;
				// Renaming drops the "(Clone)" suffix that Instantiate adds, so the instance
				// carries exactly the template name.
				newItemGo.name = name;
				// special case for EyeBlock & loading hero eye mesh here
				if (specs.designId.Equals("93277")) {
					GameObject newEyeBlockGo = Instantiate(heroEye) as GameObject;
					GameObject newEyeBlockGo2 = Instantiate(heroEye) as GameObject;
					Transform newEyeBlockTransform = newEyeBlockGo.transform;
					Transform newEyeBlockTransform2 = newEyeBlockGo2.transform;
					// Parenting comes before the local values below. Setting the parent keeps the
					// world placement, so it is the later localPosition and localEulerAngles
					// assignments that place the eyes relative to the head. The eyes sit at x 0.32
					// and -0.31 and are yawed 23.6 and 326.4 degrees about Y.
					newEyeBlockTransform.parent = newItemGo.transform;
					newEyeBlockTransform2.parent = newItemGo.transform;
					newEyeBlockTransform.localPosition = new Vector3(0.3216799f, 1.045343f, 1.600544f);
					newEyeBlockTransform2.localPosition = new Vector3(-0.3061642f, 1.045343f, 1.600545f);
					newEyeBlockTransform.localEulerAngles = new Vector3(0.0f, 23.61112f, 0.0f);
					newEyeBlockTransform2.localEulerAngles = new Vector3(0.0f, 326.3579f, 0.0f);
				}


				EquipItem newItem = newItemGo.AddComponent<EquipItem>();
				// A preview instance skips DesignID, materials, FocusPosition and sockets
				// entirely, so it carries no designId afterwards.
				if (!previewItem) {
					newItem.DesignID = specs.designId;
					newItem.SetupMaterials(toonMat, transparentMat);
					newItem.FocusPosition = specs.positionalOffset;
					// Parts registered with a null list, such as "heroemblem" or the weapons, skip
					// AddConnections; passing addConnections false does the same for parts that do
					// have sockets. The list handed over is the table's own List object, not a
					// copy.
					if (info.Value != null && addConnections) {
						newItem.AddConnections(info.Value);
					}
				} else {
					newItem.SetupPreview(previewMaterial, valid);
				}
				

				return newItem;
			}
		}
		return null;
	}

	// helper to get the design id when looking up an item for removal when searching by name
	public string GetDesignIdFromName(string itemName, string rigName) {
		foreach (KeyValuePair<ItemSpecs,List<Connection.ConnectionInstanceInfo>> info in heroTemplates[rigName]) {
			ItemSpecs specs = info.Key;
			if (specs.name.Equals(itemName)) {
				return specs.designId;
			}
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Builds the root socket that attaches the torso to masterItem. The per-pose values for
	/// "torsoBone" are chosen by rig: default gets poses 0 to 2, villain1 only 0 and 1. Any other
	/// rig name leaves the pose map empty without an error. Both offset vectors are zero, and the
	/// flags are true then false.
	/// </summary>
	public Connection CreateMasterConnection(string rigName) {
		Dictionary<string,Dictionary<int , Vector3>> relativeTransformations = new Dictionary<string, Dictionary<int , Vector3>>();

		Dictionary<int , Vector3> torsoBone = new Dictionary<int, Vector3>();
		switch (rigName) {
			case "default":
				// Pose 0 is the same value in both rigs; poses 1 and 2 differ.
				torsoBone.Add(0, new Vector3(356.9611f, 187.8135f, 1.093901f));
				torsoBone.Add(1, new Vector3(11.36994f, 192.6296f, 7.636196f));
			    torsoBone.Add(2, new Vector3(17.4f, 193.3f, 0.5f));
				break;
			case "villain1":
				torsoBone.Add(0, new Vector3(356.9611f, 187.8135f, 1.093901f));
				torsoBone.Add(1, new Vector3(15.99578f, 188.1847f, 1.136366f));
				break;
		}

		// Copies are taken of both maps, so the Connection holds outer and inner dictionaries of
		// its own, separate from these locals.
		relativeTransformations.Add("torsoBone", new Dictionary<int, Vector3>(torsoBone));

		Connection.ConnectionInstanceInfo masterTorsoInfo = new Connection.ConnectionInstanceInfo(Vector3.zero,
		                                                                                          Vector3.zero,
		                                                                                          new Dictionary<string, Dictionary<int, Vector3>>(relativeTransformations),
		                                                                                          true,
		                                                                                          false);

		// masterItem must be assigned in the Inspector, since its transform is the anchor handed
		// to Connection.
		Connection masterTorsoConnection = new Connection(masterItem.transform, masterTorsoInfo);

		return masterTorsoConnection;
	}

	/// <summary>
	/// Rebuilds both rig tables from literal data. Three scratch collections are reused:
	/// temporaryDict holds one target's per-pose values, relativeTransformations maps target names
	/// to those, and treeInfoList gathers one part's sockets. Every hand-off copies: inner maps
	/// through new Dictionary(temporaryDict), the outer map for each ConnectionInstanceInfo, and
	/// the list at each heroTemplate.Add. Without those copies, stored entries would point at the
	/// scratch collections and be emptied by the next Clear.
	/// </summary>
	public void AddItemTemplates () {
		
		// Maps target part name to (pose index to Vector3). The target names are names of other
		// entries, and one socket can list several target names, each with its own per-pose
		// values.
		Dictionary<string,Dictionary<int , Vector3>> relativeTransformations = new Dictionary<string, Dictionary<int , Vector3>>();
		
		Dictionary<int , Vector3> temporaryDict = new Dictionary<int, Vector3>();
		
		// Assigned through the indexer, so a second call to this method replaces the rig's table
		// instead of throwing on a duplicate key.
		heroTemplates["villain1"] = new Dictionary<ItemSpecs, List<Connection.ConnectionInstanceInfo>>();
		Dictionary<ItemSpecs,List<Connection.ConnectionInstanceInfo>> heroTemplate = heroTemplates["villain1"];
		
		
		// Holds the sockets of the part being built. It is copied into the template with new List
		// and then cleared for the next part.
		List<Connection.ConnectionInstanceInfo> treeInfoList = new List<Connection.ConnectionInstanceInfo>();
		
		// master torso
		
		temporaryDict.Clear();
		// Only pose 0 is given for connector3, while the limb targets below carry poses 0 and 1.
		temporaryDict.Add(0, new Vector3(90,90,180));
		relativeTransformations.Add("connector3", new Dictionary<int,Vector3>(temporaryDict));
		
		// END master torso
		
		// new style connections
		Vector3 connectorAttachTranslation = new Vector3(1.6f,4.8f,0.0f);
		// Attach and align vectors are equal for these villain1 torso sockets. Parts further down,
		// such as armorshell2, use different vectors for the two.
		Vector3 connectorTranslationalAlign = new Vector3(1.6f,4.8f,0.0f);
		
		
		// The outer map is copied, but the inner connector3 map is shared: this socket and the
		// mirrored one below both reference the same Dictionary<int,Vector3>. That map is not
		// changed afterwards, because temporaryDict was copied into it.
		Connection.ConnectionInstanceInfo newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, true);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		
		// Mirrors the first connector3 socket to the other side, at x -1.6 instead of 1.6.
		connectorAttachTranslation = new Vector3(-1.6f,4.8f,0.0f);
		connectorTranslationalAlign = new Vector3(-1.6f,4.8f,0.0f);
		
		
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, true);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		
		temporaryDict.Clear();
		// Cleared only after both connector3 sockets are built, so each of them carries connector3
		// and the next socket carries only rightArmConstraintBone.
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(19.42146f, 14.37438f, 135.1522f));
		temporaryDict.Add(1, new Vector3(329.9531f, 356.1241f, 141.1909f));
		relativeTransformations.Add("rightArmConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		
		
		// The arm constraint sockets sit at x ±3.2 and y 4.8, twice the sideways offset of the
		// connector3 pair.
		connectorAttachTranslation = new Vector3(3.2f,4.8f,0.0f);
		connectorTranslationalAlign = new Vector3(3.2f,4.8f,0.0f);
		
		
		// From here on the second flag is false. Only the two connector3 sockets above pass true
		// for both flags.
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(27.73371f, 350.6049f, 42.7232f));
		temporaryDict.Add(1, new Vector3(1.243581f, 338.0754f, 54.91446f));
		relativeTransformations.Add("leftArmConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		
		connectorAttachTranslation = new Vector3(-3.2f,4.8f,0.0f);
		connectorTranslationalAlign = new Vector3(-3.2f,4.8f,0.0f);
		
		
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f,270.0f,270.0f));
		relativeTransformations.Add("connector2", new Dictionary<int,Vector3>(temporaryDict));
		
		
		// The connector2 socket sits on the centre line at (0, 3.2, -0.4), with a single pose-0
		// value.
		connectorAttachTranslation = new Vector3(0.0f,3.2f,-0.4f);
		connectorTranslationalAlign = new Vector3(0.0f,3.2f,-0.4f);
		
		
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f,270.0f,175.0f));
		relativeTransformations.Add("shellconnector1", new Dictionary<int,Vector3>(temporaryDict));
		
		
		// The shellconnector1 socket sits lower on the centre line, at y 2.4.
		connectorAttachTranslation = new Vector3(0.0f,2.4f,0.0f);
		connectorTranslationalAlign = new Vector3(0.0f,2.4f,0.0f);
		
		
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(345.6905f, 17.40783f, 101.7588f));    
		temporaryDict.Add(1, new Vector3(4.698568f, 21.30166f, 101.4279f)); 
		relativeTransformations.Add("rightLegConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		
		
		// The leg constraint sockets are at x ±1.6, level with the torso origin, each with two
		// pose values.
		connectorAttachTranslation = new Vector3(1.6f,0.0f,0.0f);
		connectorTranslationalAlign = new Vector3(1.6f,0.0f,0.0f);
		
		
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false);
		treeInfoList.Add(newConnectorConnectionInfo);
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(350.4397f, 351.0867f, 68.91042f));
		temporaryDict.Add(1, new Vector3(299.151f, 30.30011f, 43.24485f)); 
		relativeTransformations.Add("leftLegConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		
		connectorAttachTranslation = new Vector3(-1.6f,0.0f,0.0f);
		connectorTranslationalAlign = new Vector3(-1.6f,0.0f,0.0f);
		
		newConnectorConnectionInfo = new Connection.ConnectionInstanceInfo(connectorAttachTranslation, connectorTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false);
		treeInfoList.Add(newConnectorConnectionInfo);

		relativeTransformations.Clear();

		// The villain1 torso ends up with eight sockets: two connector3, two arm constraints,
		// connector2, shellconnector1 and two leg constraints. Its positionalOffset (0,4,0) later
		// becomes the EquipItem's FocusPosition.
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = rig1, name = "torsoBone", designId = "90625", positionalOffset = new Vector3(0.0f, 4.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		
		relativeTransformations.Clear();
		// These two vectors are declared here and reused unchanged by later blocks of both rigs,
		// including every default-rig constraint bone. Changing them moves those sockets too.
		Vector3 armAttachTranslation = new Vector3(-3.2f,0.0f,0.0f);
		Vector3 armTranslationalAlign = new Vector3(-1.6f,0.0f,0.0f);
		
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(1.064665f, 24.42317f, 357.6569f));
		temporaryDict.Add(1, new Vector3(2.612094f, 44.36078f, 345.7116f));
		relativeTransformations.Add("rightArmBone", new Dictionary<int,Vector3>(temporaryDict));
		
		// armAttachTranslation is passed for both vectors, so this bone socket's attach and align
		// are both (-3.2,0,0). The shell socket below uses armTranslationalAlign (-1.6,0,0) for
		// both instead.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f,180.0f,0.0f));
		relativeTransformations.Add("extarmorshell3", new Dictionary<int,Vector3>(temporaryDict));
		// Both flags are false here, unlike the bone socket above. Each constraint bone carries
		// one bone socket and one shell socket.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		// The four constraint-bone entries share prefab, designId and positionalOffset; among the
		// key fields only name differs. That is enough to keep the struct keys distinct under
		// default value equality.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "rightArmConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		
		treeInfoList.Clear();
		
		//---THIS IS THE LEFT--
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// The left arm follows the right arm's layout. Its extarmorshell3 rotation below is 270
		// about x, where the right arm uses 90.
		temporaryDict.Add(0, new Vector3(0.0f,24.40705f,0.0f));
		temporaryDict.Add(1, new Vector3(0.4040546f, 27.14859f, 5.552987f));
		relativeTransformations.Add("leftArmBone", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(270.0f,180.0f,0.0f));
		relativeTransformations.Add("extarmorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "leftArmConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		
		treeInfoList.Clear();
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 324.5352f,0.0f));
		temporaryDict.Add(1, new Vector3(7.639641f, 285.226f, 5.702229f));
		relativeTransformations.Add("rightLegBone", new Dictionary<int,Vector3>(temporaryDict));
		// The leg constraint bones reuse the arm vectors, so the leg bone socket is also at x
		// -3.2.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f,0.0f,180.0f));
		// armorshell2 and armorshell3 get separate copies of the same pose map, both with rotation
		// (0,0,180).
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "rightLegConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		//------ THIS IS LEFT LEFT LEFT
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 322.2113f,0.0f));
		temporaryDict.Add(1, new Vector3(0.0f, 260.3478f, 0.0f));
		relativeTransformations.Add("leftLegBone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f,0.0f,180.0f));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "leftLegConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		
		// The villain1 leg bones are shortBone parts with the foot socket at x -3.2. The default
		// rig uses longBone, with the foot at x -4.0.
		Vector3 footAttachTranslation = new Vector3(-3.2f,0.0f,0.0f);
		Vector3 footTranslationalAlign = new Vector3(-3.2f,0.0f,0.0f);
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(77.25271f, 284.2481f, 180.0002f));
		relativeTransformations.Add("rightfoot2", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(footAttachTranslation, footTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 180.0f));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		// rightLegBone exists in both rigs with different prefabs and designIds (90609 here, 90608
		// in default). Lookups keep them apart only by the rig name passed in.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shortBone, name = "rightLegBone", designId = "90609", positionalOffset = new Vector3(0f, 0, 0)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(73.69415f, 139.0731f, 30.6531f));
		temporaryDict.Add(1, new Vector3(69.95477f, 120.9361f, 348.9964f));
		// leftfoot2 gets poses 0 and 1, while rightfoot2 above has pose 0 only.
		relativeTransformations.Add("leftfoot2", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-3.2f,0.0f,0.0f), new Vector3(-3.2f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 180.0f));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shortBone, name = "leftLegBone", designId = "90609", positionalOffset = new Vector3(0f, 0, 0)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		// The arm armour socket sits at x -1.6, half the hand socket's -3.2.
		Vector3 armorAttachTranslation = new Vector3(-1.6f,0.0f,0.0f);
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 180.0f));
		relativeTransformations.Add("armortorso2", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armorAttachTranslation, armorAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(19.80404f, 256.9074f, 94.01208f));
		// One hand-end socket lists two targets, weaponshell1 and lefthand, each with its own
		// pose-0 value. temporaryDict is refilled between the two Adds, which is sound because
		// each Add has already taken its own copy.
		relativeTransformations.Add("weaponshell1", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(354.3443f, 11.16349f, 0.1645641f));
		
		relativeTransformations.Add("lefthand", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-3.2f,0.0f,0.0f), new Vector3(-3.2f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		// The shortBone arms have positionalOffset (-3.2,0,0), while the shortBone legs above use
		// zero.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shortBone, name = "leftArmBone", designId = "90609", positionalOffset = new Vector3(-3.2f,0,0)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		// Reassigned to the value it already holds.
		armorAttachTranslation = new Vector3(-1.6f,0.0f,0.0f);
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 180.0f, 180.0f));
		relativeTransformations.Add("armortorso2", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armorAttachTranslation, armorAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(339.6076f, 270.0f, 270.0f));
		// The right arm's weaponshell1 rotation (339.6, 270, 270) differs from the left arm's, so
		// the shell faces outward on each side.
		relativeTransformations.Add("weaponshell1", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(353.964f, 192.608f, 180.6832f));
		
		relativeTransformations.Add("righthand", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-3.2f,0.0f,0.0f), new Vector3(-3.2f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shortBone, name = "rightArmBone", designId = "90609", positionalOffset = new Vector3(-3.2f,0,0)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		
		////---------- WEAPON SPECIFIC -------------//////
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// weaponcrossflames and weapon9 share one pose value, each in its own copy. weapon8 and
		// shredderconnector get their own values.
		temporaryDict.Add(0, new Vector3(270.0f, 0, 0));
		relativeTransformations.Add("weaponcrossflames", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("weapon9", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 270.0f, 0));
		relativeTransformations.Add("weapon8", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,270.0f));
		
		relativeTransformations.Add("shredderconnector", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// The villain1 hands, righthand and lefthand, carry identical socket data and differ only
		// by name.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = hand1, name = "righthand", designId = "93575", positionalOffset = Vector3.zero}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 0, 0));
		relativeTransformations.Add("weaponcrossflames", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("weapon9", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 270.0f, 0));
		relativeTransformations.Add("weapon8", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,270.0f));
		
		relativeTransformations.Add("shredderconnector", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = hand1, name = "lefthand", designId = "93575", positionalOffset = new Vector3(0.0f,0.0f,0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		// EndWeapon Specifics !!!!
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// Shell accessory rotations: armoracc1 to 3 share (90,0,0), armoracc4 gets (270,180,0),
		// and armoracc5 repeats (90,0,0) in a map of its own.
		temporaryDict.Add(0, new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("armoracc1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 0.0f));
		relativeTransformations.Add("armoracc4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,0.0f,0.0f));
		
		relativeTransformations.Add("armoracc5", new Dictionary<int,Vector3>(temporaryDict));
		
		// Each shell has two sockets. Attach and align differ only in z (0.8 versus 1.7); the
		// first socket sits at x 0 and the second at x -0.8. Both share the same outer map of
		// accessory targets.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,0.8f), new Vector3(0.0f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// No positionalOffset is set, so it stays Vector3.zero and FocusPosition becomes zero.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell2, name = "armorshell2", designId = "90640"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("armoracc1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 0.0f));
		relativeTransformations.Add("armoracc4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,0.0f,0.0f));
		
		relativeTransformations.Add("armoracc5", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,0.8f), new Vector3(0.0f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell3, name = "armorshell3", designId = "90641"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("armoracc1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 0.0f));
		relativeTransformations.Add("armoracc4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,0.0f,0.0f));
		
		relativeTransformations.Add("armoracc5", new Dictionary<int,Vector3>(temporaryDict));
		
		// extarmorshell3 gets two identical accessory sockets at x -0.8, plus a third socket for
		// armorshell4, so its list holds three entries.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 90.0f));
		relativeTransformations.Add("armorshell4", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,0.8f), new Vector3(0.0f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// Uses the same prefab and designId (90641) as armorshell3, weaponshell1 and singleshell.
		// The names keep them apart in the table, and GetCollisionItemInstance loads one XML for
		// all four.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell3, name = "extarmorshell3", designId = "90641"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 180.0f, 180.0f));
		relativeTransformations.Add("weaponflames", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// The weaponshell1 socket sits straight ahead at z 1.2 and offers only weaponflames.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,1.2f), new Vector3(0.0f,0.0f,1.2f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell3, name = "weaponshell1", designId = "90641"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(180.0f, 180.0f, 0.0f));
		relativeTransformations.Add("connector4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// connector3's attach and align differ only in z: 0 versus -0.72.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.0f), new Vector3(-0.8f,0.0f,-0.72f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector3, name = "connector3", designId = "93571"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 90.0f));
		relativeTransformations.Add("shellacc2", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// connector4's attach point (1.51426, 0, -1.646193) is off-axis, while its align is (0, 0,
		// -1.5).
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(1.51426f,0.0f,-1.646193f), new Vector3(0.0f, 0.0f, -1.5f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector4, name = "connector4", designId = "43093"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("weaponshredder", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,-0.8000016f), new Vector3(0.0f,0.0f,-0.8000016f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// shredderconnector reuses connector4's prefab and designId 43093, but offers
		// weaponshredder, at zero rotation, instead of shellacc2.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector4, name = "shredderconnector", designId = "43093"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(347.3506f, 90.0f, 270.0f));
		temporaryDict.Add(1,new Vector3(330.4018f, 91.39128f, 269.9104f));
		
		// connector1 gets poses 0 and 1, like the limb targets on the torso.
		relativeTransformations.Add("connector1", new Dictionary<int,Vector3>(temporaryDict));
		// connector2 has three sockets at y 2.0: connector1 on the centre line, and armorshell3 at
		// z +1.6 and at z -1.6, each with its own rotation.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,2.0f,0.0f), new Vector3(-0.8f,2.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(301.9784f, 4.505866f, 68.84943f));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,2.0f,1.6f), new Vector3(-0.8f,2.0f,1.6f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(306.4099f, 181.3184f, 99.99589f));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,2.0f,-1.6f), new Vector3(-0.8f,2.0f,-1.6f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		temporaryDict.Clear();
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector2, name = "connector2", designId = "90634"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,6.234769f,0.0f));
		
		relativeTransformations.Add("headConnector3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// This is headConnector3's only socket, at x -2.4, with a single pose-0 rotation.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-2.400269f, 0.0f,0.0f), new Vector3(-2.400269f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector1, name = "connector1", designId = "90611"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		// fullhead1
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,270.0f,180.0f));
		
		// fullhead1 and fullhead2 share one socket with the same rotation, each in its own copy.
		relativeTransformations.Add("fullhead1", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// fullhead2
		temporaryDict.Add(0,new Vector3(0.0f,270.0f,180.0f));
		
		relativeTransformations.Add("fullhead2", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.4f,0.0f), new Vector3(-1.6f,0.4f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// headConnector3 reuses connector3's prefab and designId 93571 under a different name.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector3, name = "headConnector3", designId = "93571"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,0.0f));
		
		relativeTransformations.Add("shellacc1", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// shellacc2's attach (0.4, 1.93, 0.4) is offset in x and z from its align (0, 1.93, 0).
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.4f,1.927259f,0.4f), new Vector3(0.0f,1.927259f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shellacc2, name = "shellacc2", designId = "30361"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,270.0f,270.0f));
		
		relativeTransformations.Add("singleshell", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-2.4f,0.0f,0.0f), new Vector3(-2.4f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		// shellconnector1 reuses connector1's prefab and designId 90611 but offers singleshell.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = connector1, name = "shellconnector1", designId = "90611"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,-90.0f));
		
		relativeTransformations.Add("heroemblem", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		// singleshell's one socket offers heroemblem, rotated -90 about z.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,0.8f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell3, name = "singleshell", designId = "90641"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		// From here to the end of the villain1 block, every part is a leaf registered with a null
		// socket list. GetEquipItemInstance checks for that null before AddConnections.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = heroemblem, name = "heroemblem", designId = "92199"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armortorso2, name = "armortorso2", designId = "90650"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shellacc1, name = "shellacc1", designId = "30367"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = fullHead1, name = "fullhead1", designId = "98579"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = fullHead2, name = "fullhead2", designId = "87821"}, null);
		// Two entries share one prefab and designId; their distinct names keep the keys apart.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = foot2, name = "leftfoot2", designId = "60902"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = foot2, name = "rightfoot2", designId = "60902"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell4, name = "armorshell4", designId = "98571"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = armoracc1, name = "armoracc1", designId = "87747"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = armoracc2, name = "armoracc2", designId = "64727"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = armoracc3, name = "armoracc3", designId = "58176"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = armoracc4, name = "armoracc4", designId = "53451"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = armoracc5, name = "armoracc5", designId = "6126"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weaponflames, name = "weaponflames", designId = "85959"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weaponcrossflames, name = "weaponcrossflames", designId = "32558"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weaponshredder, name = "weaponshredder", designId = "61403"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weapon8, name = "weapon8", designId = "44032"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weapon9, name = "weapon9", designId = "98568"}, null);
		
		// DefaultRig Hero
		heroTemplates["default"] = new Dictionary<ItemSpecs, List<Connection.ConnectionInstanceInfo>>();
		// heroTemplate is pointed at the fresh default table, so the remaining Adds go there. The
		// scratch collections carry over and are cleared block by block.
		heroTemplate = heroTemplates["default"];
		// Default RIG COMPATIBLE PARTS
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// lowerhead has three pose values, with pose 0 at zero rotation, matching the three pose
		// keys in heroPositions.
		temporaryDict.Add(0, Vector3.zero);
		temporaryDict.Add(1, new Vector3(353.1012f, 330.5722f, 358.6732f));
		temporaryDict.Add(2, new Vector3(4.411307f, 340.071f, 0f));
		relativeTransformations.Add("lowerhead", new Dictionary<int,Vector3>(temporaryDict));
		// The lowerhead socket sits at (0, 6.4, 0), above the arm sockets, with the first flag
		// true.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,6.4f,0.0f), new Vector3(0.0f,6.4f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(15.49586f, 10.32662f, 133.9366f));
		temporaryDict.Add(1, new Vector3(349.1023f, 346.9199f, 152.123f));
		temporaryDict.Add(2, new Vector3(350.9698f, 352.9037f, 163.472f));
		relativeTransformations.Add("rightArmConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(3.2f, 4.8f, 0.0f), new Vector3(3.2f, 4.8f, 0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(20.53884f, 357.8166f, 50.51588f));
		temporaryDict.Add(1, new Vector3(6.32f, 9.23f, 20.90109f));
		temporaryDict.Add(2, new Vector3(13.32218f, 32.41358f, 349.494f));
		relativeTransformations.Add("leftArmConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-3.2f, 4.8f, 0.0f), new Vector3(-3.2f, 4.8f, 0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,0.0f));
		
		// One torso socket at y 2.4 lists armortorso1, armortorso2 and armortorso3, with z
		// rotations 0, -90 and 90.
		relativeTransformations.Add("armortorso1", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,-90.0f));
		
		relativeTransformations.Add("armortorso2", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,90.0f));
		
		relativeTransformations.Add("armortorso3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,2.4f,0.0f), new Vector3(0.0f,2.4f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(345.6905f, 17.40783f, 101.7588f));
		temporaryDict.Add(1, new Vector3(311.5699f, 19.74004f, 95.09473f));
		temporaryDict.Add(2, new Vector3(332.9935f, 12.7717f, 144.3515f));
		relativeTransformations.Add("rightLegConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(1.6f,0.0f,0.0f), new Vector3(1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(350.4397f, 351.0867f, 68.91042f));
		temporaryDict.Add(1, new Vector3(304.4816f, 1.014089f, 46.60009f));
		temporaryDict.Add(2, new Vector3(275.9325f, 188.8036f, 196.8611f));
		relativeTransformations.Add("leftLegConstraintBone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		
		// The default torso has six sockets: lowerhead, two arm constraints, the torso armour
		// socket and two leg constraints.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = rig1, name = "torsoBone", designId = "90625", positionalOffset = new Vector3(0.0f, 4.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 42.30537f, 0.0f));
		temporaryDict.Add(1, new Vector3(0.0f, 90.62181f, 0.0f));
		temporaryDict.Add(2, new Vector3(0.0f, 22.85203f, 357.2302f));
		relativeTransformations.Add("rightArmBone", new Dictionary<int,Vector3>(temporaryDict));
		// armAttachTranslation still holds (-3.2,0,0) from the villain1 block.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f,180.0f,0.0f));
		// In this rig every constraint bone's shell socket lists all three shells. Villain1 listed
		// only extarmorshell3 on its arms, and armorshell2 and armorshell3 on its legs.
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "rightArmConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 50.8f, 0.0f));
		temporaryDict.Add(1, new Vector3(0.0f, 21.89565f, 0.0f));
		temporaryDict.Add(2, new Vector3(0.0f, 15.1966f, 4.229539f));
		relativeTransformations.Add("leftArmBone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(270.0f,180.0f,0.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "leftArmConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 324.5352f, 0.0f));
		temporaryDict.Add(1, new Vector3(0.0f, 291.085f, 0.0f));
		temporaryDict.Add(2, new Vector3(0.0f, 2.998236f, 351.5244f));
		relativeTransformations.Add("rightLegBone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f,0.0f,180.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "rightLegConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 322.2113f, 0.0f));
		// Poses 0 and 1 have the same value here; only pose 2 differs.
		temporaryDict.Add(1, new Vector3(0.0f, 322.2113f, 0.0f));
		temporaryDict.Add(2, new Vector3(0.0f, 264.3306f, 0.0f));
		relativeTransformations.Add("leftLegBone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armAttachTranslation, armAttachTranslation, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f,0.0f,180.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(armTranslationalAlign, armTranslationalAlign, new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = constraintBone, name = "leftLegConstraintBone", designId = "90617", positionalOffset = new Vector3(-3.2f, 0.0f, 0.0f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 104.248f, 0.0f));
		temporaryDict.Add(1, new Vector3(0.0f, 114.0158f, 0.0f));
		temporaryDict.Add(2, new Vector3(24.04568f, 81.78234f, 356.4273f));
		relativeTransformations.Add("rightfoot", new Dictionary<int,Vector3>(temporaryDict));
		// The foot socket sits at x -4.0 on the longBone leg.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-4.0f,0.0f,0.0f), new Vector3(-4.0f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 180.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		// The shell socket on the long leg bone sits at x -2.4, where the short villain1 leg uses
		// -1.6.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-2.4f,0.0f,0.0f), new Vector3(-2.4f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = longBone, name = "rightLegBone", designId = "90608", positionalOffset = Vector3.zero}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(356.6723f, 107.1824f, 358.9717f));
		temporaryDict.Add(1, new Vector3(356.5513f, 81.96484f, 0.4865403f));
		temporaryDict.Add(2, new Vector3(354.1777f, 100.9728f, 20.11348f));
		relativeTransformations.Add("leftfoot", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-4.0f,0.0f,0.0f), new Vector3(-4.0f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), true, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 180.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-2.4f,0.0f,0.0f), new Vector3(-2.4f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = longBone, name = "leftLegBone", designId = "90608", positionalOffset = Vector3.zero}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 0.0f, 180.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// leftArmBone's hand socket offers lefthand and weaponbone. rightArmBone below offers only
		// righthand.
		temporaryDict.Add(0, new Vector3(354.3443f, 11.16349f, 0.1645641f));
		relativeTransformations.Add("lefthand", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(0.0f, 0.0f, 270.0f));
		relativeTransformations.Add("weaponbone", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-3.2f,0.0f,0.0f), new Vector3(-3.2f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shortBone, name = "leftArmBone", designId = "90609", positionalOffset = new Vector3(-3.2f,0,0)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 0.0f, 180.0f));
		relativeTransformations.Add("armorshell1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armorshell3", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(353.964f, 192.608f, 180.6832f));
		relativeTransformations.Add("righthand", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-3.2f,0.0f,0.0f), new Vector3(-3.2f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = shortBone, name = "rightArmBone", designId = "90609", positionalOffset = new Vector3(-3.2f,0,0)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		// head parts
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		// Six middlehead variants share one zero-rotation socket. Its attach (0, 0.8, 0.8) and
		// align (1.0, 1.3, 1.6) differ on every axis.
		relativeTransformations.Add("middlehead1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("middlehead2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("middlehead3", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("middlehead4", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("middlehead5", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("middlehead6", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.8f), new Vector3(1.0f,1.3f,1.6f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// This designId is the one GetEquipItemInstance matches to add the two eye objects.
		// positionalOffset (0, 0.4, 0.8) becomes FocusPosition.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = lowerHead1, name = "lowerhead", designId = "93277", positionalOffset = new Vector3(0.0f, 0.4f, 0.8f)}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("upperhead", new Dictionary<int,Vector3>(temporaryDict));
		// Each middlehead variant offers the same upperhead socket; only prefab, name and designId
		// change from block to block.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.0f), new Vector3(1.0f,1.3f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = middleHead1, name = "middlehead1", designId = "92219"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("upperhead", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.0f), new Vector3(1.0f,1.3f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = middleHead2, name = "middlehead2", designId = "92203"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("upperhead", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.0f), new Vector3(1.0f,1.3f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = middleHead3, name = "middlehead3", designId = "92204"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("upperhead", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.0f), new Vector3(1.0f,1.3f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = middleHead4, name = "middlehead4", designId = "92209"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("upperhead", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.0f), new Vector3(1.0f,1.3f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = middleHead5, name = "middlehead5", designId = "92210"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("upperhead", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.8f,0.0f), new Vector3(1.0f,1.3f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = middleHead6, name = "middlehead6", designId = "92211"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// upperhead is a leaf. Both scratch maps were cleared just before it, and the torso block
		// below relies on that, since it adds without clearing first.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = upperHead1, name = "upperhead", designId = "92208"}, null);
		
		// torso parts
		temporaryDict.Add(0, Vector3.zero);
		relativeTransformations.Add("armortorso1ext", new Dictionary<int,Vector3>(temporaryDict));
		// armortorso1's one socket offers armortorso1ext at zero rotation.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,1.6f,1.2f), new Vector3(1.0f,2.1f,1.2f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armortorso1, name = "armortorso1", designId = "90652"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,90.0f));
		
		relativeTransformations.Add("heroemblem", new Dictionary<int,Vector3>(temporaryDict));
		// armortorso2 and armortorso3 both offer heroemblem, rotated 90 and 270 about z, at
		// different attach points (x -1.6 versus 1.6).
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.8f), new Vector3(-0.6f,0.5f,0.8f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armortorso2, name = "armortorso2", designId = "90650"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,270.0f));
		
		relativeTransformations.Add("heroemblem", new Dictionary<int,Vector3>(temporaryDict));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(1.6f,0.0f,1.2f), new Vector3(2.6f,0.5f,1.2f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armortorso3, name = "armortorso3", designId = "92215"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = heroemblem, name = "heroemblem", designId = "92199"}, null);
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		treeInfoList.Clear();
		temporaryDict.Add(0, Vector3.zero);
		
		relativeTransformations.Add("heroemblem", new Dictionary<int,Vector3>(temporaryDict));
		// The extension's emblem socket sits below its origin, at y -0.8.
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,-0.8f,0.3f), new Vector3(0.0f,-0.8f,0.3f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armortorso1ext, name = "armortorso1ext", designId = "92201"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// armorshell1 gives armoracc1 to 3 the rotation (90,-90,-90) instead of the (90,0,0) used
		// on shells 2 and 3. Its first socket also sits at x -1.6 instead of 0.
		temporaryDict.Add(0,new Vector3(90.0f,-90.0f, -90.0f));
		
		relativeTransformations.Add("armoracc1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 0.0f));
		relativeTransformations.Add("armoracc4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,0.0f,0.0f));
		
		relativeTransformations.Add("armoracc5", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.8f), new Vector3(-1.6f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell1, name = "armorshell1", designId = "90639"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("armoracc1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 0.0f));
		relativeTransformations.Add("armoracc4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,0.0f,0.0f));
		
		relativeTransformations.Add("armoracc5", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,0.8f), new Vector3(0.0f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell2, name = "armorshell2", designId = "90640"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("armoracc1", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc2", new Dictionary<int,Vector3>(temporaryDict));
		relativeTransformations.Add("armoracc3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0, new Vector3(270.0f, 180.0f, 0.0f));
		relativeTransformations.Add("armoracc4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f,0.0f,0.0f));
		
		relativeTransformations.Add("armoracc5", new Dictionary<int,Vector3>(temporaryDict));
		
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,0.0f,0.8f), new Vector3(0.0f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.8f), new Vector3(-0.8f,0.0f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armorshell3, name = "armorshell3", designId = "90641"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();

		temporaryDict.Clear();
		relativeTransformations.Clear();
		
		// These are the default rig's leaves: accessories, feet and three weapons. leftfoot and
		// rightfoot share foot1 and designId 90661.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armoracc1, name = "armoracc1", designId = "87747"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armoracc2, name = "armoracc2", designId = "64727"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armoracc3, name = "armoracc3", designId = "58176"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armoracc4, name = "armoracc4", designId = "53451"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = armoracc5, name = "armoracc5", designId = "6126"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = foot1, name = "leftfoot", designId = "90661"}, null);
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = foot1, name = "rightfoot", designId = "90661"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weapon3, name = "weapon3", designId = "92205"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weapon1, name = "weapon1", designId = "87806"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = weapon6, name = "weapon6", designId = "92217"}, null);
		heroTemplate.Add(new ItemSpecs(){ fbxPrefab = accessory3, name = "accessory3", designId = "4497"}, null);
		
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// weaponbone has three sockets: weapon4 at z +0.8 with no rotation, weapon4 again at z
		// -0.8 turned 180 about y, and weapon2 at (-1.6, -0.4, 0).
		temporaryDict.Add(0,Vector3.zero);
		
		relativeTransformations.Add("weapon4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.0f), new Vector3(-0.8f,0.0f,0.8f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,180.0f,0.0f));
		relativeTransformations.Add("weapon4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,0.0f,0.0f), new Vector3(-0.8f,0.0f,-0.8f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,270.0f,0.0f));
		relativeTransformations.Add("weapon2", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,-0.4f,0.0f), new Vector3(-1.6f,-0.4f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// weaponbone shares designId 93571 with villain1's connector3 and headConnector3, so all
		// three resolve to the same collision XML.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = weaponbone, name = "weaponbone", designId = "93571"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		//accessory3
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// weapon2 offers accessory3 twice, mirrored at x ±0.8, with attach y -0.3 and align y
		// -1.9.
		temporaryDict.Add(0, new Vector3(0.0f,180.0f,180.0f));
		relativeTransformations.Add("accessory3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-0.8f,-0.3f,0.0f), new Vector3(-0.8f,-1.9f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,180.0f,180.0f));
		relativeTransformations.Add("accessory3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.8f,-0.3f,0.0f), new Vector3(0.8f,-1.9f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = weapon2, name = "weapon2", designId = "92202"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// weapon5 offers weapon6 twice, mirrored at z ±0.8 for attach and ±1.0 for align, each
		// with its own rotation.
		temporaryDict.Add(0,new Vector3(270.0f,90.0f,180.0f));
		relativeTransformations.Add("weapon6", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.2f,2.0f,0.8f), new Vector3(0.4f,2.0f,1.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0, new Vector3(90.0f,0.0f,270.0f));
		relativeTransformations.Add("weapon6", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.2f,2.0f,-0.8f), new Vector3(0.4f,2.0f,-1.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = weapon5, name = "weapon5", designId = "92207"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// weapon4 offers weapon5 at (0, 0.8, 0.8) and accessory3 at (0, 2.8, 2.1).
		temporaryDict.Add(0,new Vector3(0.0f,90.0f,90.0f));
		relativeTransformations.Add("weapon5", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f, 0.8f, 0.8f), new Vector3(0.0f,0.8f,1.7f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,0.0f));
		relativeTransformations.Add("accessory3", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(0.0f,2.8f,2.1f), new Vector3(0.0f,4.3f,1.8f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = weapon4, name = "weapon4", designId = "92206"}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// The default right hand lists five targets on one socket, each with its own pose-0
		// rotation: weapon3, weapon6, weapon1, accessory3 and weapon4.
		temporaryDict.Add(0,new Vector3(90.0f, 180.0f, 180.0f));
		relativeTransformations.Add("weapon3", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f, 180.0f, 0.0f));
		relativeTransformations.Add("weapon6", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(270.0f, 0.0f, 0.0f));
		relativeTransformations.Add("weapon1", new Dictionary<int,Vector3>(temporaryDict));
		
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(270.0f, 0.0f, 0.0f));
		relativeTransformations.Add("accessory3", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(180.0f,0.0f,90.0f));
		relativeTransformations.Add("weapon4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = hand1, name = "righthand", designId = "93575", positionalOffset = Vector3.zero}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
		
		temporaryDict.Clear();
		relativeTransformations.Clear();
		// The left hand repeats the right hand's layout. weapon6 keeps the same rotation, while
		// weapon3, weapon1, accessory3 and weapon4 differ.
		temporaryDict.Add(0,new Vector3(270.0f, 270.0f, 90.0f));
		relativeTransformations.Add("weapon3", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f, 180.0f, 0.0f));
		relativeTransformations.Add("weapon6", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("weapon1", new Dictionary<int,Vector3>(temporaryDict));
		
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(90.0f, 0.0f, 0.0f));
		relativeTransformations.Add("accessory3", new Dictionary<int,Vector3>(temporaryDict));
		
		temporaryDict.Clear();
		temporaryDict.Add(0,new Vector3(0.0f,0.0f,90.0f));
		relativeTransformations.Add("weapon4", new Dictionary<int,Vector3>(temporaryDict));
		temporaryDict.Clear();
		treeInfoList.Add(new Connection.ConnectionInstanceInfo(new Vector3(-1.6f,0.0f,0.0f), new Vector3(-1.6f,0.0f,0.0f), new Dictionary<string,Dictionary<int,Vector3>>(relativeTransformations), false, false));
		// This is the final Add. The scratch collections are locals, so nothing carries over into
		// a later call.
		heroTemplate.Add(new ItemSpecs(){fbxPrefab = hand1, name = "lefthand", designId = "93575", positionalOffset = Vector3.zero}, new List<Connection.ConnectionInstanceInfo>(treeInfoList));
		treeInfoList.Clear();
	}

	/// <summary>
	/// A value-type key for the rig tables. Dictionary key equality falls back to default struct
	/// equality over all five fields, but the getters never look up by key; they scan and compare
	/// name only. Adding two specs with every field equal to one rig's table throws
	/// ArgumentException.
	/// </summary>
	public struct ItemSpecs {
		/// <summary>
		/// Cloned by GetEquipItemInstance; an unassigned Inspector slot leaves this null.
		/// </summary>
		public GameObject fbxPrefab;
		/// <summary>
		/// The match key for every by-name getter; the names are unique within each rig table as
		/// built here.
		/// </summary>
		public string name;
		/// <summary>
		/// Used as the Resources path segment for collision XML, copied to EquipItem.DesignID, and
		/// tested for the eye special case. Several entries share one value.
		/// </summary>
		public string designId;
		
		// preset rotations for special alignment cases
		public List<Vector3> presetRelativeRotations;

		// offset used as the item's focus position
		public Vector3 positionalOffset;
	}
}
