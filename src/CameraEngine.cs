/// <summary>
/// Orbits the main camera around a character and flies it between views. Each frame, unless a
/// flight is running, Update places the camera on a horizontal circle of radius distance around
/// focusPoint at currentAngle; the arrow buttons drawn by UpdateGUI change that angle. ZoomOnItem
/// and ZoomDefault are coroutines that move the camera along an eased Bezier path built partly by
/// CreateControlPoints, with splining set while they run. Each flight leaves currentAngle, distance
/// and focusPoint set so that Update picks up from where the camera stopped.
/// </summary>
public class CameraEngine : UnityEngine.MonoBehaviour {
    public UnityEngine.Camera mainCamera;
    public UnityEngine.Texture2D camera_ArrowLeft_Hover;
    public UnityEngine.Texture2D camera_ArrowLeft_Normal;
    public UnityEngine.Texture2D camera_ArrowRight_Hover;
    public UnityEngine.Texture2D camera_ArrowRight_Normal;
    public UnityEngine.Texture2D Camera_ZoomOut_Hover;
    public UnityEngine.Texture2D Camera_ZoomOut_Normal;
    public UnityEngine.Texture2D camera_Panel;
    public ItemGUI itemGUI;
    private float defaultDistance;
    private float distance;
    private float moveTimer;
    private float moveDuration;
    /// <summary>
    /// Orbit radius for each bone, keyed by GameObject name. It is used instead of the bounds-based
    /// distance when a single bone-connected item is focused.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, float> itemDistances;
    private bool splining;
    private bool firstPick;
    private bool preview;
    private UnityEngine.GUIStyle leftArrowButtonStyle;
    private UnityEngine.GUIStyle rightArrowButtonStyle;
    /// <summary>
    /// Orbit angle in degrees: 180 puts the camera on the -z side of the focus and 0 on the +z
    /// side. After arrow rotation it stays within (-360, 360), because C# % keeps the dividend's
    /// sign.
    /// </summary>
    private float currentAngle;
    private UnityEngine.Vector3 startPosition;
    private UnityEngine.Vector3 focusPoint;
    private UnityEngine.Vector3 currentFocusPoint;
    private UnityEngine.Vector3 baseFocusPoint;
    public CameraEngine() {
        leftArrowButtonStyle = new UnityEngine.GUIStyle();
        rightArrowButtonStyle = new UnityEngine.GUIStyle();
        currentAngle = 180f;
        startPosition = UnityEngine.Vector3.zero;
        focusPoint = UnityEngine.Vector3.zero;
        currentFocusPoint = UnityEngine.Vector3.zero;
        baseFocusPoint = UnityEngine.Vector3.zero;
    }
    private void Awake() {
        defaultDistance = 24.83502f;
        distance = defaultDistance;
        baseFocusPoint = new UnityEngine.Vector3(0f, 9.6f, 0f);
        // Sin(PI) is near zero and Cos(PI) is -1, so this is about (0, 9.6, -24.835). That is the
        // same point Update computes for angle 180 around baseFocusPoint.
        startPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI) * distance, baseFocusPoint.y, UnityEngine.Mathf.Cos(UnityEngine.Mathf.PI) * distance);
        focusPoint = baseFocusPoint;
        itemDistances = new System.Collections.Generic.Dictionary<string, float>();
        leftArrowButtonStyle.normal.background = camera_ArrowLeft_Normal;
        leftArrowButtonStyle.hover.background = camera_ArrowLeft_Hover;
        rightArrowButtonStyle.normal.background = camera_ArrowRight_Normal;
        rightArrowButtonStyle.hover.background = camera_ArrowRight_Hover;
        // ZoomOnItem indexes this table without checking, so a bone item whose name is not listed
        // throws KeyNotFoundException.
        itemDistances["torsoBone"] = 8f;
        itemDistances["connector3"] = 8f;
        itemDistances["connector2"] = 8f;
        itemDistances["connector1"] = 8f;
        itemDistances["shellconnector1"] = 8f;
        itemDistances["rightArmConstraintBone"] = 7f;
        itemDistances["leftArmConstraintBone"] = 7f;
        itemDistances["rightLegConstraintBone"] = 5f;
        itemDistances["leftLegConstraintBone"] = 5f;
        itemDistances["rightLegBone"] = 7f;
        itemDistances["leftLegBone"] = 7f;
        itemDistances["leftArmBone"] = 6f;
        itemDistances["rightArmBone"] = 6f;
        itemDistances["lowerhead"] = 5f;
        itemDistances["leftfoot"] = 7f;
        itemDistances["rightfoot"] = 7f;
        itemDistances["leftfoot2"] = 7f;
        itemDistances["rightfoot2"] = 7f;
    }
    /// <summary>
    /// Uses immediate-mode GUI calls, so it must run during GUI event handling. The arrow
    /// rectangles are fixed fractions of the panel rectangle and are registered as picker dead
    /// zones on every call.
    /// </summary>
    public void UpdateGUI(HeroInstance heroInstance, Picker picker, UnityEngine.Rect cameraPanelRect) {
        UnityEngine.GUI.DrawTexture(cameraPanelRect, camera_Panel);
        // The panel blocks picks only while itemGUI reports item scope; otherwise its dead zone is
        // removed.
        if (itemGUI.InItemScope()) {
            picker.RegisterDeadZone("cameraPanelRect", new UnityEngine.Rect[]{cameraPanelRect});
        } else  {
            picker.UnregisterDeadZone(new string[]{"cameraPanelRect"});
        }
        UnityEngine.Rect leftRotationButtonRect = new UnityEngine.Rect(cameraPanelRect.x + cameraPanelRect.width / 8.2f, cameraPanelRect.y - (cameraPanelRect.height / 1.8f), cameraPanelRect.width / 4.3f, cameraPanelRect.height / 0.75f);
        // RepeatButton is true on every frame the button is held, so the angle moves at 100
        // degrees per second. For example, a 0.02 s frame adds 2 degrees.
        if (UnityEngine.GUI.RepeatButton(leftRotationButtonRect, string.Empty, leftArrowButtonStyle) && !splining) {
            currentAngle += 100f * UnityEngine.Time.deltaTime;
            currentAngle %= 360f;
        }
        UnityEngine.Rect rightRotationButtonRect = new UnityEngine.Rect(cameraPanelRect.x + cameraPanelRect.width / 1.53f, cameraPanelRect.y - (cameraPanelRect.height / 1.8f), cameraPanelRect.width / 4.3f, cameraPanelRect.height / 0.75f);
        if (UnityEngine.GUI.RepeatButton(rightRotationButtonRect, string.Empty, rightArrowButtonStyle) && !splining) {
            currentAngle -= 100f * UnityEngine.Time.deltaTime;
            currentAngle %= 360f;
        }
        picker.RegisterDeadZone("rightRotationButtonRect", new UnityEngine.Rect[]{rightRotationButtonRect});
        picker.RegisterDeadZone("leftRotationButtonRect", new UnityEngine.Rect[]{leftRotationButtonRect});
    }
    private void Update() {
        if (!splining) {
            // Example: at angle 90 with distance 8 the camera sits 8 units along +x from
            // focusPoint. It is at the focus height because the y term is zero.
            mainCamera.transform.position = new UnityEngine.Vector3(UnityEngine.Mathf.Sin(currentAngle * UnityEngine.Mathf.Deg2Rad) * distance, 0f, UnityEngine.Mathf.Cos(currentAngle * UnityEngine.Mathf.Deg2Rad) * distance) + focusPoint;
            mainCamera.transform.LookAt(focusPoint);
        }
    }
    private float ComputeBoundsDistance(UnityEngine.Bounds groupBounds) {
        float largestSideXY = UnityEngine.Mathf.Max(groupBounds.size.x, groupBounds.size.y);
        float largestSide = UnityEngine.Mathf.Max(largestSideXY, groupBounds.size.z);
        // Example: with fieldOfView 60 and a largest side of 2, sin(30°) = 0.5, giving 2 / 0.5 *
        // 0.57 = 2.28.
        return largestSide / UnityEngine.Mathf.Sin(mainCamera.fieldOfView * UnityEngine.Mathf.Deg2Rad * 0.5f) * 0.57f;
    }
    /// <summary>
    /// Stores the flags that ZoomOnItem reads, then waits for it. The coroutine is started by name,
    /// so StopCoroutine(string) in StopZoomOnItem can stop it.
    /// </summary>
    public System.Collections.IEnumerator StartZoomOnItem(System.Collections.Generic.List<EquipItem> focusItems, bool firstPick, bool preview) {
        this.preview = preview;
        this.firstPick = firstPick;
        yield return this.StartCoroutine("ZoomOnItem", focusItems);
    }
    public void StopZoomOnItem() {
        // When the flight is stopped, its closing steps are skipped, so splining keeps its value
        // until it is set through Splining.
        this.StopCoroutine("ZoomOnItem");
    }
    public bool Splining {
        get {
            return splining;
        }
        set {
            splining = value;
        }
    }
    public System.Collections.IEnumerator ZoomOnItem(System.Collections.Generic.List<EquipItem> focusItems) {
        UnityEngine.Vector3 dest = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 prevFocusPoint = preview ? currentFocusPoint : focusPoint;
        // A single item on a bone connection is framed by its FocusPosition and the table
        // distance. Any other selection is framed by the combined bounds of all items.
        bool boneFocus = focusItems.Count == 1 && focusItems[0].GetBaseConnection() != null && focusItems[0].GetBaseConnection().IsBoneConnection();
        // Read from the first item only; it decides whether the flight ends on the +z side (back)
        // or the -z side of the focus.
        bool backFocus = focusItems[0].GetBaseConnection() != null && focusItems[0].GetBaseConnection().IsBackConnection();
        UnityEngine.Bounds groupBounds = focusItems[0].GetItemBounds();
        if (!boneFocus) {
            for (int i = 1; i < focusItems.Count; i++) {
                groupBounds.Encapsulate(focusItems[i].GetItemBounds());
            }
        }
        System.Collections.Generic.List<UnityEngine.Vector3> controlPoints = new System.Collections.Generic.List<UnityEngine.Vector3>();
        controlPoints.Add(mainCamera.transform.position);
        // CreateControlPoints runs before distance is replaced below, so the orbit points use the
        // old radius.
        if (firstPick) {
            controlPoints.AddRange(CreateControlPoints(!backFocus ? 180f : 0, 8, backFocus));
            if (boneFocus) {
                focusPoint = focusItems[0].FocusPosition;
                distance = itemDistances[focusItems[0].GetGameObject().name];
                // dest lies straight along z from the focus, which is what Update gives for angle
                // 180 or 0. This avoids a jump when the orbit resumes.
                dest = new UnityEngine.Vector3(focusPoint.x, focusPoint.y, !backFocus ? focusPoint.z - distance : focusPoint.z + distance);
                // Adds a point on the focus axis at 65% of the gap between the last orbit point
                // and dest, pulling the curve inward along z.
                float zOffset = !backFocus ? focusPoint.z - ((dest - controlPoints[controlPoints.Count - 1]).magnitude * 0.65f) : focusPoint.z + ((dest - controlPoints[controlPoints.Count - 1]).magnitude * 0.65f);
                controlPoints.Add(new UnityEngine.Vector3(focusPoint.x, focusPoint.y, zOffset));
            }
            else  {
                focusPoint = groupBounds.center;
                distance = ComputeBoundsDistance(groupBounds);
                dest = new UnityEngine.Vector3(focusPoint.x, focusPoint.y, !backFocus ? focusPoint.z - distance : focusPoint.z + distance);
                // Here the offset is measured from startPosition and placed a quarter of that gap
                // beyond dest, so the curve swings outward before settling.
                float zOffset = !backFocus ? groupBounds.center.z - distance - ((dest - startPosition).magnitude * 0.25f) : groupBounds.center.z + distance + ((dest - startPosition).magnitude * 0.25f);
                controlPoints.Add(new UnityEngine.Vector3(groupBounds.center.x, groupBounds.center.y, zOffset));
            }
            controlPoints.Add(dest);
        } else  {
            float angleRad = currentAngle * UnityEngine.Mathf.Deg2Rad;
            if (boneFocus) {
                distance = itemDistances[focusItems[0].GetGameObject().name];
                focusPoint = focusItems[0].FocusPosition;
                dest = new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angleRad) * distance, 0f, UnityEngine.Mathf.Cos(angleRad) * distance) + focusItems[0].FocusPosition;
            }
            else  {
                distance = ComputeBoundsDistance(groupBounds);
                focusPoint = groupBounds.center;
                dest = new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angleRad) * distance, 0f, UnityEngine.Mathf.Cos(angleRad) * distance) + groupBounds.center;
            }
            controlPoints.Add(mainCamera.transform.position);
            controlPoints.Add(dest);
        }
        UnityEngine.Vector3[] nodeArray = controlPoints.ToArray();
        splining = true;
        float elapsedTime = 0f;
        // Preview flights use 0.5 and normal flights use 2. The same value also scales the look-at
        // blend below.
        float bezierSpeed = preview ? 0.5f : 2f;
        System.Collections.Generic.IEnumerator<UnityEngine.Vector3> bezierPath = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutCubic), nodeArray, bezierSpeed).GetEnumerator();
        while (bezierPath.MoveNext()) {
            mainCamera.transform.position = bezierPath.Current;
            if (!preview) {
                // The view blends from the old focus to the new one over bezierSpeed / 1.85
                // seconds, about 1.08 s for a value of 2. Slerp clamps its fraction, so afterwards
                // the camera tracks the new focus while still moving.
                mainCamera.transform.rotation = UnityEngine.Quaternion.LookRotation(UnityEngine.Vector3.Slerp(prevFocusPoint, focusPoint, elapsedTime / (bezierSpeed / 1.85f)) - mainCamera.transform.position);
            }
            elapsedTime += UnityEngine.Time.deltaTime;
            yield return null;
        }
        mainCamera.transform.LookAt(focusPoint);
        splining = false;
        // Sets the orbit angle to match where the first-pick dest was placed. Later picks already
        // fly to the current angle.
        if (firstPick) {
            if (backFocus) {
                currentAngle = 0f;
            }
            else  {
                currentAngle = 180f;
            }
        }
    }
    /// <summary>
    /// Returns waypoints on a circle of radius distance around the world origin, at the camera's
    /// height, stepping from currentAngle toward baseAngle. Example: currentAngle 100, baseAngle
    /// 180 and 8 slices give a 45° sector, one step and a remainder of 100 % 45 = 10, producing
    /// points at 110° and 155°.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.Vector3> CreateControlPoints(float baseAngle, int slices, bool backConnection) {
        System.Collections.Generic.List<UnityEngine.Vector3> orbitPoints = new System.Collections.Generic.List<UnityEngine.Vector3>();
        bool isBaseAngle = currentAngle == 180 ? false : true;
        float degs = 360f / slices;
        // Maps a negative angle into 0..360; for example, -30 becomes 330.
        float currentMod = UnityEngine.Mathf.Sign(currentAngle) == -1f ? 360f + currentAngle : currentAngle;
        // Counts whole sectors between the two angles. For a back connection heading to 0 from
        // above 180 it adds 360. Example: from 300 with 45° sectors, (0 - 300 + 360) / 45 = 1.33,
        // which floors to 1.
        int cameraRotations = UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Abs(((backConnection && (baseAngle == 0f) && currentMod > 180f) ? ((baseAngle - currentMod) + 360f) / degs : (baseAngle - currentMod) / degs)));
        float remainder = UnityEngine.Mathf.Sign(currentMod - baseAngle) == -1f ? UnityEngine.Mathf.Max(currentMod, degs) % UnityEngine.Mathf.Min(currentMod, degs) : currentMod % degs;
        float neighborSide = 0f;
        float neighborBase = (currentMod - remainder) * UnityEngine.Mathf.Deg2Rad;
        float neighborTop = (currentMod + remainder) * UnityEngine.Mathf.Deg2Rad;
        if (remainder > 0f) {
            if (backConnection) {
                if (!isBaseAngle) {
                    // Scaling 0.1..0.2 by 10 and truncating gives 1, or 2 only when Range returns
                    // its upper bound. A value of 1 picks the lower neighbour.
                    int chance = (int)(UnityEngine.Random.Range(0.1f, 0.2f) * 10);
                    neighborSide = chance == 1 ? neighborBase : neighborTop;
                }
                else  {
                    neighborSide = currentMod > 180f ? ((currentMod + remainder) * UnityEngine.Mathf.Deg2Rad) : ((currentMod - remainder) * UnityEngine.Mathf.Deg2Rad);
                }
            }
            else  {
                neighborSide = UnityEngine.Mathf.Sign(currentMod - baseAngle) == -1f ? neighborTop : neighborBase;
            }
            orbitPoints.Add(new UnityEngine.Vector3(UnityEngine.Mathf.Sin(neighborSide) * distance, mainCamera.transform.position.y, UnityEngine.Mathf.Cos(neighborSide) * distance));
        }
        int chance2 = (int)(UnityEngine.Random.Range(0.1f, 0.2f) * 10);
        for (int i = 1; i <= cameraRotations; i++) {
            float realNeighbor;
            float neighborBottom = ((neighborSide * UnityEngine.Mathf.Rad2Deg) - (i * 45)) * UnityEngine.Mathf.Deg2Rad;
            float neighborTop2 = ((neighborSide * UnityEngine.Mathf.Rad2Deg) + (i * 45)) * UnityEngine.Mathf.Deg2Rad;
            if (backConnection) {
                if (!isBaseAngle) {
                    realNeighbor = chance2 == 1 ? neighborBottom : neighborTop2;
                }
                else  {
                    realNeighbor = currentMod > 180f ? neighborTop2 : neighborBottom;
                }
            }
            else  {
                realNeighbor = UnityEngine.Mathf.Sign(currentMod - baseAngle) == -1f ? neighborTop2 : neighborBottom;
            }
            orbitPoints.Add(new UnityEngine.Vector3(UnityEngine.Mathf.Sin(realNeighbor) * distance, mainCamera.transform.position.y, UnityEngine.Mathf.Cos(realNeighbor) * distance));
        }
        if (backConnection && !isBaseAngle) {
            orbitPoints.Reverse();
        }
        return orbitPoints;
    }
    /// <summary>
    /// Flies back to startPosition at the default radius around baseFocusPoint, then resets the
    /// angle and distance so Update holds the camera there.
    /// </summary>
    public System.Collections.IEnumerator ZoomDefault() {
        System.Collections.Generic.List<UnityEngine.Vector3> controlPoints = new System.Collections.Generic.List<UnityEngine.Vector3>();
        distance = defaultDistance;
        controlPoints.Add(mainCamera.transform.position);
        // First moves out to the default radius at the current angle and height.
        // CreateControlPoints then works with that restored distance.
        controlPoints.Add(new UnityEngine.Vector3(UnityEngine.Mathf.Sin(currentAngle * UnityEngine.Mathf.Deg2Rad) * distance, mainCamera.transform.position.y, UnityEngine.Mathf.Cos(currentAngle * UnityEngine.Mathf.Deg2Rad) * distance));
        controlPoints.AddRange(CreateControlPoints(180, 8, false));
        // The last node is forced to startPosition. If the orbit list is empty, this overwrites
        // the point added above instead.
        controlPoints[controlPoints.Count - 1] = startPosition;
        UnityEngine.Vector3 prevFocusPoint = focusPoint;
        UnityEngine.Vector3[] nodeArray = controlPoints.ToArray();
        splining = true;
        float elapsedTime = 0f;
        // focusPoint is changed before the loop, so the look-at blends from the old focus to
        // baseFocusPoint over 1.15 seconds.
        focusPoint = baseFocusPoint;
        System.Collections.Generic.IEnumerator<UnityEngine.Vector3> bezierPath = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutCubic), nodeArray, 1.5f).GetEnumerator();
        while (bezierPath.MoveNext()) {
            mainCamera.transform.position = bezierPath.Current;
            if (currentAngle != 180f) {
                if (currentAngle > 175f || currentAngle < 185f) {
                    mainCamera.transform.rotation = UnityEngine.Quaternion.LookRotation(UnityEngine.Vector3.Slerp(prevFocusPoint, focusPoint, elapsedTime / 1.15f) - mainCamera.transform.position);
                }
            }
            elapsedTime += UnityEngine.Time.deltaTime;
            yield return null;
        }
        currentAngle = 180f;
        distance = defaultDistance;
        splining = false;
    }
}
