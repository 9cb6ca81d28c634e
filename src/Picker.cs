using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks the item under the mouse for hover highlighting and turns a click on it into a pick,
/// ignoring screen regions covered by registered GUI dead zones.
/// </summary>
public class Picker : MonoBehaviour
{
    private Dictionary<string, Rect[]> deadZoneRects;
    public CameraEngine cameraEngine = null;

    private EquipItem pickedEquipItem;
    private EquipItem pointedEquipItem;
    private EquipItem activeItem;
    private Vector3 oldMousePosition;

    // manipulations on active item will not be valid (these things will not block each other)
    private List<EquipItem> strictSelectionItems = null;

    private void Awake()
    {
        this.deadZoneRects = new Dictionary<string, Rect[]>();
    }

    /// <summary>
    /// Determines whenever the mouse position is on a registered "dead zone". Dead zones are mostly gui element.
    /// </summary>
    /// <param name="mousePosition">Position of the mouse in screen space.</param>
    /// <returns></returns>
    public bool IsOnDeadZone(Vector3 mousePosition)
    {
        // Input uses a bottom-left origin while GUI rects use top-left, so Y is flipped before
        // testing.
        mousePosition.y = Screen.height - mousePosition.y;
        bool retVal = false;

        foreach (KeyValuePair<string, Rect[]> deadZoneKeyVals in this.deadZoneRects)
        {
            foreach (Rect r in deadZoneKeyVals.Value)
            {
                if (r.Contains(mousePosition))
                {
                    retVal = true;
                    // Only leaves the inner loop; the remaining zones are still checked, with the
                    // same result.
                    break;
                }
            }
        }
        return retVal;
    }

    public void RegisterDeadZone(string name, params Rect[] rects)
    {
        // Registering again under the same name replaces the earlier rects, so per-frame calls do
        // not accumulate.
        this.deadZoneRects[name] = rects;
    }

    /// <summary>
    /// Sets the array of items that are treated accordingly by the picker (if not part of the list no manipulations will be possible.
    /// </summary>
    /// <param name="items"></param>
    public void SetStrictSelectionItems(List<EquipItem> items)
    {
        this.strictSelectionItems = items;
    }

    /// <summary>
    /// Removed the dead zone from the picker environment, this GUI item (for example) will not be treated as dead zone.
    /// </summary>
    /// <param name="names">Names of the dead zones to be removed.</param>
    public void UnregisterDeadZone(params string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (this.deadZoneRects.ContainsKey(names[i]))
            {
                this.deadZoneRects.Remove(names[i]);
            }
        }
    }
    public EquipItem PickedActiveItem
    {
        get
        {
            // Reading consumes the pick: a second read returns null until the next click. The
            // setter changes only the active item.
            EquipItem item = this.pickedEquipItem;
            this.pickedEquipItem = null;
            return item;
        }
        set
        {
            this.activeItem = value;
        }
    }


    /// <summary>
    /// Clears the currently pointed, picked and active items.
    /// </summary>
    public void Clear()
    {
        if (this.pointedEquipItem != null)
        {
            this.pointedEquipItem.Hover(false);
            this.pointedEquipItem = null;
        }
        if (this.pickedEquipItem != null)
        {
            this.pickedEquipItem.Hover(false);
            this.pickedEquipItem = null;
        }
        if (this.activeItem != null)
        {
            this.activeItem = null;
        }
    }

    /// <summary>
    /// Updates the picker stuff, MUST be called byt the GameManager because of the fixed update rate
    /// </summary>
    public void UpdatePicker()
    {
        if (Input.GetMouseButtonDown(0)) // Mouse button is down
        {
            // Clicking the already active item, or clicking while the camera is moving along its
            // spline, does not pick again.
            if ((this.pointedEquipItem != null) && (this.pointedEquipItem != this.activeItem) && !cameraEngine.Splining)
            {
                this.pickedEquipItem = this.pointedEquipItem;
                this.activeItem = this.pointedEquipItem;
                this.pickedEquipItem.Hover(false);
            }
        }
        else if ((Vector3.Distance(this.oldMousePosition, Input.mousePosition) > 1.0f))
        {
            oldMousePosition = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayhit;

            Vector3 mousePosition = oldMousePosition;
            mousePosition.y = Screen.height - mousePosition.y;

            if (!this.IsOnDeadZone(Input.mousePosition))
            {
                if (Physics.Raycast(ray, out rayhit))
                {
                    GameObject collidedGo = rayhit.transform.gameObject;
                    EquipItem item = collidedGo.GetComponent<EquipItem>();

                    if (item == null)
                    {
                        // Hits on a child collider fall back to the parent's item; a hit object
                        // with no parent throws here.
                        item = collidedGo.transform.parent.gameObject.GetComponent<EquipItem>();
                    }

                    if (item != null)
                    {
                        if ((item != this.activeItem) && !cameraEngine.Splining)
                        {
                            if (this.strictSelectionItems == null)
                            {
                                if (this.pointedEquipItem == null)
                                {
                                    this.pointedEquipItem = item;
                                    item.Hover(true);
                                }
                                else if (this.pointedEquipItem != item)
                                {
                                    this.pointedEquipItem.Hover(false);
                                    item.Hover(true);

                                    this.pointedEquipItem = item;
                                }
                            }
                            else if ((strictSelectionItems != null) && (this.strictSelectionItems.Contains(item)))
                            {
                                if (this.pointedEquipItem == null)
                                {
                                    this.pointedEquipItem = item;
                                    item.Hover(true);
                                }
                                else if (this.pointedEquipItem != item)
                                {
                                    this.pointedEquipItem.Hover(false);
                                    item.Hover(true);

                                    this.pointedEquipItem = item;
                                }
                            }
                        }
                    }
                }
                else if (this.pointedEquipItem != null)
                {
                    this.pointedEquipItem.Hover(false);
                    this.pointedEquipItem = null;
                }
            }
            else if (this.pointedEquipItem != null)
            {
                this.pointedEquipItem.Hover(false);
                this.pointedEquipItem = null;
            }
        }
    }
}
