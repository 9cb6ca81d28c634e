/*
 * Component on an item's root that handles the item's look, the mount it hangs on and the mounts
 * it owns. Awake adds mesh colliders to the root and its direct children, and every renderer
 * operation likewise touches only the root and direct children. SetupMaterials must run before
 * Hover, TransparentMode, StartRedFlash, GetItemColors or colour easing can work, since they use
 * the materials it creates. Update eases the normal material's colour toward targetColor and
 * drives rotation easing when the item hangs on a bone connection. Connect mounts the item on
 * another item's Connection, and AddConnections builds the mounts it owns, which Destroy removes
 * with it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;




public class EquipItem : MonoBehaviour {

    /// <summary>
    /// Colour Update eases the normal material toward; itemColor is the resting colour a flash
    /// returns to.
    /// </summary>
    Color targetColor;
    Color itemColor;
    List<Connection> itemConnections;
    Connection baseConnection;
    string designId;
    Vector3 localFocusPosition;
    Material onNormalMat;
    Material transparentMat;

    /// <summary>
    /// Shininess of the fresh Specular material, kept so Hover can lower and restore it.
    /// </summary>
    float prevShininess;
    static Color graySpec = new Color(0.6666667f, 0.6666667f, 0.6666667f, 1);
    /// <summary>
    /// Colour easing speed: 6 normally, 15 during a red flash.
    /// </summary>
    float colorShiftRatio = 6f;
    /// <summary>
    /// Makes a second StartRedFlash do nothing while one is running.
    /// </summary>
    bool coloring = false;
    /// <summary>
    /// Last state set by TransparentMode, so a flash can leave transparency and re-enter it.
    /// </summary>
    bool transparent = false;

    void Awake() {

        itemConnections = new List<Connection>();

        MeshFilter filter = gameObject.GetComponent<MeshFilter>();

        if (filter != null) { // has mesh

            MeshCollider meshCollider = gameObject.AddComponent<MeshCollider>();
            meshCollider.sharedMesh = filter.mesh;

        }

        foreach (Transform child in gameObject.transform) {

            MeshFilter childFilter = child.gameObject.GetComponent<MeshFilter>();
            if (childFilter != null) { //has mesh

                MeshCollider cmeshCollider = child.gameObject.AddComponent<MeshCollider>();
                cmeshCollider.sharedMesh = childFilter.mesh;
            }
        }

        if (gameObject.name.Equals("armortorso1ext")) { // remove decorations that interfere with items on torso
            Transform decoration = gameObject.transform.Find("Decoration_1");
            Destroy(decoration.gameObject);
        }
    }

    /// <summary>
    /// Tints the passed material itself, green or red when allowed is false, so every user of that
    /// material changes. The 0 to 255 values are divided down, e.g. 214/255 ≈ 0.84 alpha. The
    /// texture tiles four times vertically, and each call adds another ItemInterference.
    /// </summary>
    public void SetupPreview(Material previewMat, bool allowed = true) {
        Color proposedColor = allowed ? new Color(33f, 255f, 33f, 214f) / 255f : new Color(180f, 0f, 0f, 255f) / 255f;
        previewMat.SetColor("_TintColor", proposedColor);
        previewMat.mainTextureScale = new Vector2(1f, 4f);

        ItemInterference iff = gameObject.AddComponent<ItemInterference>();
        iff.YOffset = 0.5f;

        MeshRenderer rootRenderer = gameObject.GetComponent<MeshRenderer>();
        if (rootRenderer != null) {
            rootRenderer.material = previewMat;
        }

        foreach (Transform child in gameObject.transform) {
            MeshRenderer childRenderer = child.gameObject.GetComponent<MeshRenderer>();
            if (childRenderer != null) {
                childRenderer.material = previewMat;
            }
        }
    }

    /// <summary>
    /// Setting targetColor too lets Update ease the material to the new colour over frames.
    /// </summary>
    public void SetItemColor(Color newColor) {
        itemColor = newColor;
        targetColor = newColor;
    }

    /// <summary>
    /// transparentMat is copied so fades here leave the passed material alone, while toonMat is
    /// kept by reference as the hover overlay. Shader.Find needs the Specular shader in the build.
    /// Ending with Hover(false) puts the normal material on every renderer.
    /// </summary>
    public void SetupMaterials(Material toonMat, Material transparentMat) {
        this.transparentMat = new Material(transparentMat);
        onNormalMat = new Material(Shader.Find("Specular"));
        onNormalMat.SetColor("_SpecColor", graySpec);
        prevShininess = onNormalMat.GetFloat("_Shininess");

        onHoverMat = toonMat;

        SetItemColor(ColorDatabase.DefaultItemColor);

        Hover(false);
    }

    public Bounds GetItemBounds() {
        // Starting as a zero-size box at the pivot keeps the pivot inside the result even when
        // renderers lie away from it.
        Bounds bounds = new Bounds(gameObject.transform.position, Vector3.zero);

        if (gameObject.renderer != null) {
            bounds.Encapsulate(gameObject.renderer.bounds);
        }

        foreach (Transform child in gameObject.transform) {
            Renderer childRender = child.gameObject.renderer;
            if (childRender != null) {
                bounds.Encapsulate(childRender.bounds);
            }
        }

        return bounds;
    }

    public Color GetNormalMaterialColor() {
        return itemColor;
    }

    Material onHoverMat;

    /**
       *  Determines whether or not an equip item should be in its hover (glow) state
       *  or its normal state
       */
    public void Hover(bool state) {
        Material[] newMaterials;
        // Hovered renderers draw the normal material, then the hover material over it. Shininess
        // drops to a sixth, e.g. 0.6 becomes 0.6 - 0.5 = 0.1.
        if (state) {
            newMaterials = new Material[2];

            //hidden nasty way to get forceField-like shiny specular shiny on items"
            onNormalMat.SetFloat("_Shininess", prevShininess - prevShininess / 1.2f);


            newMaterials[0] = onNormalMat;
            newMaterials[1] = onHoverMat;
        } else {
            // Restoring the saved value keeps repeated hover toggles from compounding.
            newMaterials = new Material[1];
            onNormalMat.SetFloat("_Shininess", prevShininess);
            newMaterials[0] = onNormalMat;
        }

        MeshRenderer rootRenderer = gameObject.GetComponent<MeshRenderer>();
        if (rootRenderer != null) {
            rootRenderer.materials = newMaterials;
        }

        foreach (Transform child in gameObject.transform) {
            MeshRenderer childRenderer = child.gameObject.GetComponent<MeshRenderer>();
            if (childRenderer != null) {
                childRenderer.materials = newMaterials;
            }
        }
    }


    public string DesignID {
        get { return designId; }
        set { designId = value; }
    }

    public Vector3 FocusPosition {
        // Stored in local space and returned in world space, so the point follows the item.
        get { return this.transform.TransformPoint(localFocusPosition); }
        set { localFocusPosition = value; }
    }

	public GameObject GetGameObject() {
		return gameObject;
	}

    /// <summary>
    /// The rotation helpers below use baseConnection, which stays null until Connect. They look the
    /// item up by its GameObject name, and a name missing from that connection's table leaves the
    /// rotation as it is.
    /// </summary>
    public Connection GetBaseConnection() {
        return baseConnection;
    }

    public void StartSlerpRotation() {
        baseConnection.SetSlerpRotation();
    }

    public void NextRelativeRotation(int poseNumber) {
        baseConnection.SetTransitRotation(gameObject.name, poseNumber);
    }

    public void RevertConnections() {
        baseConnection.Reset();
    }

    public void CutRotation(int currentPose) {

        baseConnection.FirstRotatation(gameObject.name, currentPose);
    }

	//note additional transform
	public Matrix4x4 GenerateTransformation()	{
        // Negating only quat.x, with w kept, gives the rotation mirrored across the x axis, and
        // the translation's x is negated to match, e.g. position (2, 1, 0) becomes row (-2, 1, 0,
        // 1). The rotation matrix is transposed and the translation goes in row 3, the layout for
        // multiplying points as row vectors.
        Quaternion quat = Quaternion.Euler(gameObject.transform.eulerAngles);
        quat.x = -quat.x; //need to do an x for x thing here..... sigh
        Matrix4x4 rotationMatrix = Utility.RotationQuarternion(quat).transpose;

	    //don't rotate translation
	    Vector3 conPos = gameObject.transform.position;
        Vector4 translationVector = new Vector4(-conPos.x, conPos.y, conPos.z, 1);

	    rotationMatrix.SetRow(3, translationVector);
	    return rotationMatrix;
	}

	/// <summary>
	/// Zeroing the local position puts the item exactly on the mount. Its local rotation is left
	/// alone, and FirstRotatation turns the mount itself to the pose.
	/// </summary>
	public void Connect(Connection newBaseConnection, int currentPose) {
        baseConnection = newBaseConnection;
        gameObject.transform.parent = baseConnection.GetGameObject().transform;
        gameObject.transform.localPosition = Vector3.zero;
        newBaseConnection.FirstRotatation(gameObject.name, currentPose);
    }

    public List<Vector4> GetItemColors() {
        List<Vector4> toReturn = new List<Vector4>();

        // If the root has a renderer, children are ignored; otherwise one entry is returned per
        // child renderer. Each is the normal material's colour, which every renderer shows
        // outside a hover, fade or preview, so a fade still running does not change it.
        MeshRenderer selfRenderer = gameObject.GetComponent<MeshRenderer>();
        if (selfRenderer != null) {
            Color selfMaterialColor = onNormalMat.color;
            // The Vector4 holds r, g, b, a in x, y, z, w, the same order Color's implicit
            // conversion uses for the child entries.
            toReturn.Add(new Vector4(selfMaterialColor.r, selfMaterialColor.g, selfMaterialColor.b, selfMaterialColor.a));
        } else {
            foreach (Transform child in gameObject.transform) {
                MeshRenderer childRenderer = child.gameObject.GetComponent<MeshRenderer>();
                if (childRenderer != null) {
                    Color childMaterialColor = onNormalMat.color;
                    toReturn.Add(childMaterialColor);
                }
            }
        }
        return toReturn;
    }

    /// <summary>
    /// Mounts go under this item's root. A null list adds nothing, and a second call appends.
    /// </summary>
    public void AddConnections(List<Connection.ConnectionInstanceInfo> connectionList) {
        if (connectionList != null) {
            foreach (Connection.ConnectionInstanceInfo cii in connectionList) {
                itemConnections.Add(new Connection(this.gameObject.transform, cii));
            }
        }
    }

    public void Hidden(bool value) {
        MeshRenderer rootRenderer = gameObject.GetComponent<MeshRenderer>();
        if (rootRenderer != null) {
            rootRenderer.enabled = !value;
        }

        foreach (Transform child in gameObject.transform) {
            MeshRenderer childRenderer = child.gameObject.GetComponent<MeshRenderer>();
            if (childRenderer != null) {
                childRenderer.enabled = !value;
            }
        }
    }

    /// <summary>
    /// Unfiltered, this is the live list, so changes made by callers reach this item. Filtered, it
    /// is a new list without bone connections, plus the base connection when includeBase is set and
    /// it is not a bone one; that case reads baseConnection, so Connect must have run.
    /// </summary>
    public List<Connection> GetAllConnections(bool filter=false, bool includeBase=false) {
        if (filter) {
            List<Connection> toReturn = new List<Connection>();
            foreach (Connection con in itemConnections) {
                if (!con.IsBoneConnection()) {
                    toReturn.Add(con);
                }
            }
            if (includeBase && !(baseConnection.IsBoneConnection())) {
                toReturn.Add(baseConnection);
            }

            return toReturn;
        } else {
            return itemConnections;
        }
    }

    public void Destroy() {
        foreach (Connection itemConnection in itemConnections) {
            itemConnection.Destroy();
        }
        itemConnections.Clear();
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs through StartCoroutine: red, back, red, back, 0.3 s each for 1.2 s. Easing rate 15
    /// means that at 60 fps each frame closes 25% of the gap instead of 10%.
    /// </summary>
    public IEnumerator StartRedFlash() {
        if (!coloring) {
            coloring = true;
            // The same red as a disallowed preview, on the 0 to 255 scale divided down.
            Color redColor = new Color(180f / 255f, 0f, 0f);
            bool revert = false;

            // The flash only colours the normal material, so a transparent item turns opaque at
            // once and goes back at the end.
            if (transparent) {
                StartCoroutine(TransparentMode(false, 0f));
                revert = true;
            }

            targetColor = redColor;
            colorShiftRatio = 15;
            yield return new WaitForSeconds(.3f);

            targetColor = itemColor;
            yield return new WaitForSeconds(.3f);

            targetColor = redColor;
            yield return new WaitForSeconds(.3f);

            targetColor = itemColor;
            yield return new WaitForSeconds(.3f);
            colorShiftRatio = 6;

            if (revert) {
                StartCoroutine(TransparentMode(true, 0f));
            }
            coloring = false;
        }
    }

    /// <summary>
    /// With true it fades to the transparent copy tinted with the item colour at alpha 0.26, or
    /// switches at once at alpha 0.4 when duration is 0. With false it returns to the normal
    /// material. With duration 0 it finishes without yielding.
    /// </summary>
    public IEnumerator TransparentMode(bool state, float duration) {
        transparent = state;

        Color newColor = state ? new Color(itemColor.r, itemColor.g, itemColor.b, duration > 0 ? .26f : .4f) : itemColor;
        Material startM = state ? onNormalMat : transparentMat;
        Material endM = state ? transparentMat : onNormalMat;
        // The end material takes its colour before blending, so the blends head toward it.
        endM.color = newColor; 

        float time = 0;

        if (duration > 0) {
            while (time <= duration) {
                MeshRenderer rootRenderer = gameObject.GetComponent<MeshRenderer>();
                if (rootRenderer != null) {
                    // transparentMat goes on when the fade starts; Renderer.material then returns
                    // the renderer's own copy of it, made once and kept for the whole fade.
                    if (time == 0) {
                        rootRenderer.material = transparentMat;
                    }
                    rootRenderer.material.Lerp(startM, endM, time / duration);
                }

                foreach (Transform child in gameObject.transform) {
                    MeshRenderer childRenderer = child.gameObject.GetComponent<MeshRenderer>();
                    if (childRenderer != null) {
                        if (time == 0) {
                            childRenderer.material = transparentMat;
                        }
                        childRenderer.material.Lerp(startM, endM, time / duration);
                    }
                }

                time += Time.deltaTime;
                yield return null;
            }
        } else {
            MeshRenderer rootRenderer = gameObject.GetComponent<MeshRenderer>();
            if (rootRenderer != null) {
                rootRenderer.material = endM;
            }

            foreach (Transform child in gameObject.transform) {
                MeshRenderer childRenderer = child.gameObject.GetComponent<MeshRenderer>();
                if (childRenderer != null) {
                    childRenderer.material = endM;
                }
            }
        }

        // Hover(false) puts the normal material back on every renderer in place of the
        // per-renderer copies the fade used.
        if (!state) {
            Hover(false);
        }
    }

    void Update() {
        // The factor Time.deltaTime * colorShiftRatio closes a fixed share of the gap each frame,
        // e.g. 10% at 60 fps with ratio 6. Color comparison is approximate, so easing stops once
        // the colour is close.
        if (onNormalMat != null && onNormalMat.color != targetColor) {
            onNormalMat.SetColor("_Color", Color.Lerp(onNormalMat.color, targetColor, Time.deltaTime*colorShiftRatio));
        }

        if (baseConnection != null && baseConnection.IsBoneConnection()) {
            baseConnection.Update();
        }
    }

}
