/*
 * Runs the item-editing interface for a hero using Unity's immediate-mode GUI. UpdateGUI is called
 * every frame: when the Picker reports a picked item it starts ZoomIn, which zooms the camera on
 * that item's bone chain and slides a side panel in. While an item is active, the panel draws
 * connection buttons at projected 3D positions, a color palette, and the item names allowed on the
 * active connection; these names are read from allAvailableItems, which is keyed by connection,
 * then item name, then pose index. Hovering a name attaches a preview item. Clicking a name, or
 * dragging it onto the active connection marker, sets targetItem, which AddItem applies through
 * HeroInstance. ZoomOut slides the panel away and resets the shared state, and RandomizeRoutine
 * swaps the UI for a progress bar until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ItemGUI : MonoBehaviour
{

	// Public GUI Textures
	public Texture2D accessory3;
	public Texture2D armoracc1;
	public Texture2D armoracc2;
	public Texture2D armoracc3;
	public Texture2D armoracc4;
	public Texture2D armoracc5;
	public Texture2D armorshell1;
	public Texture2D armorshell2;
	public Texture2D armorshell3;
	public Texture2D armortorso1;
	public Texture2D armortorso1ext;
	public Texture2D armortorso2;
	public Texture2D armortorso3;
	public Texture2D heroemblem;
	public Texture2D lefthand;
	public Texture2D lowerhead;
	public Texture2D middlehead1;
	public Texture2D middlehead2;
	public Texture2D middlehead3;
	public Texture2D middlehead4;
	public Texture2D middlehead5;
	public Texture2D middlehead6;
	public Texture2D righthand;
	public Texture2D upperhead;
	public Texture2D weapon1;
	public Texture2D weapon2;
	public Texture2D weapon3;
	public Texture2D weapon4;
	public Texture2D weapon5;
	public Texture2D weapon6;
	public Texture2D weapon7;
	public Texture2D weaponbone;
	public Texture2D armorshell4;
	public Texture2D connector1;
	public Texture2D connector2;
	public Texture2D connector3;
    public Texture2D connector4;
	public Texture2D foot2;
	public Texture2D fullhead1;
	public Texture2D fullhead2;
	public Texture2D shellacc2;
	public Texture2D shellacc1;
	public Texture2D weapon8;
	public Texture2D weapon9;
	public Texture2D weaponcrossflames;
	public Texture2D weaponflames;
	public Texture2D weaponshredder;

	public Texture2D whiteTex;
	/// <summary>
	/// Hover background for the color swatches, drawn over each swatch's own texture.
	/// </summary>
	public Texture2D transparentColorOverlay;

	/// <summary>
	/// States of the connection point buttons. The selected texture is also drawn on its own as the
	/// marker for the active connection.
	/// </summary>
	public Texture2D buttonConnectionPointHover;
	public Texture2D buttonConnectionPointNormal;
	public Texture2D buttonConnectionPointSelected;

	/// <summary>
	/// ZoomIn picks one of these by screen side. UpdateGUI then compares itemPanelTexture with
	/// rightPanel to choose the item grid layout.
	/// </summary>
	public Texture2D leftPanel;
	public Texture2D rightPanel;

	public Texture2D Camera_ZoomOut_Hover;
	public Texture2D Camera_ZoomOut_Normal;

	public Texture2D cladding_Button_Hover;
	public Texture2D cladding_Button_Normal;
	public Texture2D cladding_Button_Selected;

	public Texture2D deleteCladding_Hover;
	public Texture2D deleteCladding_Normal;

	public Texture2D Button_Randomize_Hover;
	public Texture2D Button_Randomize_Normal;

	public Texture2D Button_FullScreen_Hover;
	public Texture2D Button_FullScreen_Normal;

	public Texture2D Button_ResetHero_Hover;
	public Texture2D Button_ResetHero_Normal;

	/// <summary>
	/// Frame and fill of the progress bar shown while randomizing.
	/// </summary>
	public Texture2D loadBarFrame;
	public Texture2D loadBarPointer;

	public Texture2D darkOverlay;

	private ColorDatabase colorDb;

	public ItemDatabase itemDb;
	public Camera mainCamera;
	public Picker picker;
	public PoseGUI poseGUI;
    public LxfmlImporter importer;

    private GUIStyle itemSelectionStyle = new GUIStyle();
    private GUIStyle connectionButtonStyle = new GUIStyle();
    private GUIStyle zoomOutButtonStyle = new GUIStyle();
    private GUIStyle randomizeButtonStyle = new GUIStyle();
    private GUIStyle resetHeroButtonStyle = new GUIStyle();
    private GUIStyle deleteCladdingStyle = new GUIStyle();
    private GUIStyle colorStyle = new GUIStyle();

    private EquipItem currentActiveItem;
    private EquipItem currentPreviewItem;

	private List<string> currentAllowedItems;
	private List<Connection> currentConnections;

    /// <summary>
    /// Connection, then item name, then pose index, then the items of that name. UpdateItemData
    /// replaces the whole map. The keys of a connection's inner map become currentAllowedItems, and
    /// the pose lists are the items flashed red when an invalid slot is clicked.
    /// </summary>
    private Dictionary<Connection, Dictionary<string, Dictionary<int, List<EquipItem>>>> allAvailableItems;
	/// <summary>
	/// Item name to icon. A name with no entry still gets a slot in the grid but draws no icon.
	/// </summary>
	private Dictionary<string, Texture2D> itemTextures;

	private Texture2D itemPanelTexture;

    /// <summary>
    /// The connection whose allowed items are listed. ZoomOut sets it to null, which stops the item
    /// grid from being drawn while the panel slides out.
    /// </summary>
    private Connection currentActiveConnection;
    /// <summary>
    /// The items the camera focuses on. It is filled from GetBoneHierarchyRecursively on zoom-in,
    /// edited by RemoveItem and AddItem, and set to null by ZoomOut.
    /// </summary>
    private List<EquipItem> currentItemChain;
    /// <summary>
    /// Items returned by ConnectPreviewItem for the current preview. UnhideItems hands them back to
    /// the hero and clears the list.
    /// </summary>
    private List<EquipItem> hiddenChildItems;

    /// <summary>
    /// An empty string means none. dragItem is set on mouse-down over a slot; on release over the
    /// active connection marker it becomes targetItem, which UpdateGUI consumes through AddItem.
    /// </summary>
    private string dragItem = string.Empty;
    private string targetItem = string.Empty;
    private string attachedItemName = string.Empty;

    /// <summary>
    /// mainX is the panel's current x. Coroutines lerp it toward targetX, and UpdateGUI pins it to
    /// a fixed position whenever fadePanel is false.
    /// </summary>
    private float mainX;
    private float targetX;
	/// <summary>
	/// Cached by UpdateGUI every frame so ZoomIn can compute the off-screen start and end x of the
	/// panel.
	/// </summary>
	private float itemPanelRectWidth;

    private bool randomizing;
    /// <summary>
    /// Set when the mouse is over an unattached item slot. It is reset only when the item grid is
    /// drawn, after the connection buttons, so those buttons read the previous frame's value.
    /// </summary>
    private bool itemScope;
    /// <summary>
    /// True while a coroutine animates mainX. While it is set, UpdateGUI neither pins the panel nor
    /// accepts the delete or zoom-out buttons.
    /// </summary>
    private bool fadePanel;
    private bool panelOut;
    private bool panelLeft;

    /// <summary>
    /// Color ids from the color database, drawn as two rows of swatches.
    /// </summary>
    private int[] colorSelection;

    /// <summary>
    /// Must run before UpdateGUI, because the styles, collections and icon map built here are read
    /// every frame.
    /// </summary>
    void Awake ()
	{
		colorDb            = ColorDatabase.Instance;
		importer           = GetComponent<LxfmlImporter>();

		itemTextures            = new Dictionary<string, Texture2D>();
		currentAllowedItems     = new List<string>();
        currentConnections      = new List<Connection>();
        allAvailableItems       = new Dictionary<Connection, Dictionary<string, Dictionary<int, List<EquipItem>>>>();
        currentItemChain        = new List<EquipItem>();

        // The palette is fetched once; later changes in the database are not picked up.
        colorSelection = colorDb.GetAllItemColors();

        itemSelectionStyle.normal.background     = cladding_Button_Normal;
		itemSelectionStyle.hover.background      = cladding_Button_Hover;
		itemSelectionStyle.active.background     = cladding_Button_Selected;
        
		connectionButtonStyle.normal.background  = buttonConnectionPointNormal;
        connectionButtonStyle.hover.background   = buttonConnectionPointHover;
        connectionButtonStyle.active.background  = buttonConnectionPointSelected;
        
		zoomOutButtonStyle.normal.background     = Camera_ZoomOut_Normal;
        zoomOutButtonStyle.hover.background      = Camera_ZoomOut_Hover;

		randomizeButtonStyle.normal.background   = Button_Randomize_Normal;
		randomizeButtonStyle.hover.background    = Button_Randomize_Hover;

		resetHeroButtonStyle.normal.background   = Button_ResetHero_Normal;
		resetHeroButtonStyle.hover.background    = Button_ResetHero_Hover;
        
		deleteCladdingStyle.normal.background    = deleteCladding_Normal;
        deleteCladdingStyle.hover.background     = deleteCladding_Hover;

        colorStyle.hover.background              = transparentColorOverlay;

        itemTextures["accessory3"]       = accessory3;
        itemTextures["armoracc1"]        = armoracc1;
        itemTextures["armoracc2"]        = armoracc2;
        itemTextures["armoracc3"]        = armoracc3;
        itemTextures["armoracc4"]        = armoracc4;
        itemTextures["armoracc5"]        = armoracc5;
        itemTextures["armorshell1"]      = armorshell1;
        itemTextures["armorshell2"]      = armorshell2;
        itemTextures["armorshell3"]      = armorshell3;
        // Several item names share the armorshell3 icon.
        itemTextures["weaponshell1"]     = armorshell3;
        itemTextures["extarmorshell3"]   = armorshell3;
        itemTextures["singleshell"]      = armorshell3;
        itemTextures["armortorso1"]      = armortorso1;
        itemTextures["armortorso1ext"]   = armortorso1ext;
        itemTextures["armortorso2"]      = armortorso2;
        itemTextures["armortorso3"]      = armortorso3;
        itemTextures["heroemblem"]       = heroemblem;
        itemTextures["lefthand"]         = lefthand;
        itemTextures["lowerhead"]        = lowerhead;
        itemTextures["middlehead1"]      = middlehead1;
        itemTextures["middlehead2"]      = middlehead2;
        itemTextures["middlehead3"]      = middlehead3;
        itemTextures["middlehead4"]      = middlehead4;
        itemTextures["middlehead5"]      = middlehead5;
        itemTextures["middlehead6"]      = middlehead6;
        itemTextures["righthand"]        = righthand;
        itemTextures["upperhead"]        = upperhead;
        itemTextures["weapon1"]          = weapon1;
        itemTextures["weapon2"]          = weapon2;
        itemTextures["weapon3"]          = weapon3;
        itemTextures["weapon4"]          = weapon4;
        itemTextures["weapon5"]          = weapon5;
        itemTextures["weapon6"]          = weapon6;
        itemTextures["weapon7"]          = weapon7;
        itemTextures["weaponbone"]       = weaponbone;
        itemTextures["armorshell4"]      = armorshell4;
        itemTextures["connector1"]       = connector1;
        itemTextures["connector2"]       = connector2;
        itemTextures["connector3"]       = connector3;
        // Two extra connector names reuse the connector3 and connector4 icons.
        itemTextures["headConnector3"]   = connector3;
        itemTextures["connector4"]       = connector4;
        itemTextures["shredderconnector"]= connector4;
        itemTextures["foot2"]            = foot2;
        itemTextures["fullhead1"]        = fullhead1;
        itemTextures["fullhead2"]        = fullhead2;
        itemTextures["shellacc2"]        = shellacc2;
        itemTextures["shellacc1"]        = shellacc1;
        itemTextures["weapon8"]          = weapon8;
        itemTextures["weapon9"]          = weapon9;
        itemTextures["weaponcrossflames"]= weaponcrossflames;
        itemTextures["weaponflames"]     = weaponflames;
        itemTextures["weaponshredder"]   = weaponshredder;
	}

	/// <summary>
	/// Waits for the hero's collision check to finish before rebuilding allAvailableItems, so the
	/// lists reflect its results.
	/// </summary>
	public IEnumerator ItemValidation(HeroInstance currentHeroInstance)
	{
		yield return StartCoroutine(currentHeroInstance.CollisionCheckRoutine());
        UpdateItemData(currentHeroInstance);
	}

    public void UpdateItemData(HeroInstance currentHeroInstance)
    {
        allAvailableItems = currentHeroInstance.GetFullItemReport();
    }

	/// <summary>
	/// Stops any running zoom before starting a new one on focusItems, then waits for the new zoom
	/// to complete.
	/// </summary>
	public IEnumerator RelocateCamera(CameraEngine cameraEngine, HeroInstance currentHeroInstance, List<EquipItem> focusItems)
	{
		cameraEngine.StopZoomOnItem();
		yield return StartCoroutine(cameraEngine.StartZoomOnItem(focusItems, false, true));
	}

	/// <summary>
	/// Validation runs first, so ActivateNewItem reads keys from the refreshed allAvailableItems.
	/// The camera zoom on currentItemChain is optional.
	/// </summary>
	public IEnumerator NewItem(EquipItem newItem, CameraEngine cameraEngine, HeroInstance currentHeroInstance, bool activateCamera)
	{
        yield return StartCoroutine(ItemValidation(currentHeroInstance));

        if (activateCamera)
        {
            yield return StartCoroutine(cameraEngine.StartZoomOnItem(currentItemChain, false, true));
        }

        ActivateNewItem(newItem);
	}

	/// <summary>
	/// Fades the main panel, focuses the hero and camera on currentItemChain, activates the item,
	/// then slides the item panel in from the side where the item sits. Example with a panel 300
	/// wide and a screen 1920 wide: the right panel moves from x 2250 to 1620.
	/// </summary>
	public IEnumerator ZoomIn(EquipItem newItem, CameraEngine cameraEngine, HeroInstance currentHeroInstance)
	{
        yield return StartCoroutine(poseGUI.FadeMainPanel(true));

        currentHeroInstance.SetSmoothFocusOnItems(currentItemChain);
        yield return StartCoroutine(cameraEngine.StartZoomOnItem(currentItemChain, true, false));

        ActivateNewItem(newItem);
        
		// Mathf.Sign returns 1 for zero, so an item exactly at x 0 uses the right panel.
		if (Mathf.Sign(currentActiveItem.GetGameObject().transform.position.x) == -1)
		{
			panelLeft = true;
			itemPanelTexture = leftPanel;
			mainX = (-itemPanelRectWidth - 30);
            targetX = 0;
        }
		else
		{
			panelLeft = false;
			itemPanelTexture = rightPanel;
            mainX = (Screen.width + itemPanelRectWidth + 30);
            targetX = (Screen.width - itemPanelRectWidth);
        }

        panelOut = true;
        fadePanel = true;

		// Each frame closes the gap by deltaTime times 8; at 60 fps that is about 13 percent. The
		// loop ends within 1 pixel, and clearing fadePanel afterwards lets UpdateGUI pin the panel
		// exactly.
		while (Mathf.Abs(mainX - targetX) > 1)
		{
			mainX = Mathf.Lerp(mainX, targetX, Time.deltaTime * 8);
			yield return null;
		}

        fadePanel = false;
	}

    /// <summary>
    /// Makes newItem the active item and chooses which connections, active connection, allowed
    /// names and attached name the panel shows, based on whether the item hangs on a bone
    /// connection.
    /// </summary>
    private void ActivateNewItem(EquipItem newItem)
    {
        currentActiveItem  = newItem;

        Connection baseConnection = currentActiveItem.GetBaseConnection();

		// The second argument is true only when the base connection is not a bone connection.
		currentConnections  = currentActiveItem.GetAllConnections(true, !baseConnection.IsBoneConnection());

        if (!baseConnection.IsBoneConnection())
		{
            // When the item itself offers only one connection, the parent item's connections are
            // shown instead. The parent is the EquipItem on the transform parent of the base
            // connection's object, so that object needs such a parent.
            if (currentConnections.Count == 1)
            {
                EquipItem parentItem = baseConnection.GetGameObject().transform.parent.gameObject.GetComponent<EquipItem>();
                currentConnections = parentItem.GetAllConnections(true, !parentItem.GetBaseConnection().IsBoneConnection());
            }

            // For an item on a non-bone connection, the item's own base connection is active, and
            // the item's name marks its slot as attached.
            currentActiveConnection = baseConnection;
            currentAllowedItems = new List<string>(allAvailableItems[currentActiveConnection].Keys);
            attachedItemName = currentActiveItem.GetGameObject().name;
		}
        else if (currentConnections.Count > 0)
        {
            // For an item on a bone connection, the first connection becomes active, and the first
            // EquipItem below it, if any, names the attached slot. With no connections, the
            // previous active connection and allowed items stay as they were.
            currentActiveConnection = currentConnections[0];
            currentAllowedItems = new List<string>(allAvailableItems[currentActiveConnection].Keys);

            EquipItem item = currentActiveConnection.GetGameObject().GetComponentInChildren<EquipItem>();

            if (item != null)
            {
                attachedItemName = item.GetGameObject().name;
            }
            else
            {
                attachedItemName = string.Empty;
            }
        }
    }

	/// <summary>
	/// Clears the selection state at once so the item grid stops drawing, then slides the panel
	/// toward targetX, which UpdateGUI sets before starting this routine.
	/// </summary>
	public IEnumerator ZoomOut(CameraEngine cameraEngine, HeroInstance currentHeroInstance)
	{
		currentConnections.Clear();
        currentActiveConnection   = null;

        attachedItemName = string.Empty;
        dragItem = string.Empty;
        targetItem = string.Empty;

		cameraEngine.StopZoomOnItem();

        panelOut = false;
        fadePanel = true;

		// The tolerance here is 3 pixels, not the 1 pixel used in ZoomIn.
		while (Mathf.Abs(mainX - targetX) > 3)
		{
			mainX = Mathf.Lerp(mainX, targetX, Time.deltaTime * 8);
			yield return null;
		}

        fadePanel = false;

        currentHeroInstance.SetSmoothFocusOnItems(null);

        currentAllowedItems.Clear();

        yield return StartCoroutine(cameraEngine.ZoomDefault());

        // currentActiveItem is cleared only after the default zoom, so until then UpdateGUI keeps
        // drawing the panel and hides the randomize button.
        currentActiveItem		  = null;
        currentItemChain          = null;

        picker.SetStrictSelectionItems(null);

        currentHeroInstance.SwitchNextValidPose(true);

		yield return StartCoroutine(poseGUI.FadeMainPanel(false));

		picker.Clear();
		// Removes the dead zones that UpdateGUI registered under these two names.
		picker.UnregisterDeadZone(new string[] { "itempanel", "connections" });
    }
    
    /// <summary>
    /// True only with no active item and no camera spline or collision test running. This gates the
    /// randomize button.
    /// </summary>
    public bool EnableAuxButtons(HeroInstance currentHeroInstance, CameraEngine cameraEngine)
	{
		return (currentActiveItem == null && ProcessRequest(currentHeroInstance, cameraEngine));
    }

    /// <summary>
    /// Edits are allowed only while the camera is not splining and the hero is not collision
    /// testing.
    /// </summary>
    private bool ProcessRequest(HeroInstance currentHeroInstance, CameraEngine cameraEngine)
    {
        return !cameraEngine.Splining && !currentHeroInstance.IsCollisionTesting();
    }

	public void DebugStuff()
	{
		foreach (EquipItem item in currentItemChain) {
			Debug.Log (item.GetGameObject().name);
		}
	}

	public bool InItemScope()
	{
		return (currentActiveItem != null);
	}
    
	/// <summary>
	/// Draws with GUI.Button and GUI.DrawTexture, which work only inside OnGUI, so this must be
	/// called from there every frame. itemPanelRect gets its x from mainX; its other values are
	/// used as given.
	/// </summary>
	public void UpdateGUI(HeroInstance currentHeroInstance, CameraEngine cameraEngine, Rect itemPanelRect, Rect cameraPanelRect)
	{
		Vector3 p = Input.mousePosition;
        // Input.mousePosition has its origin at the bottom left, while GUI rects start at the top
        // left. With a screen height of 1080, a mouse y of 100 becomes 980.
        p.y = Screen.height - p.y;
		itemPanelRectWidth = itemPanelRect.width;

        bool request = ProcessRequest(currentHeroInstance, cameraEngine);

        // Sized from screen fractions. At 1920 by 1080 the button is about 114 by 94, at x 50.5
        // and y about 932.
        Rect randomizeButtonRect = new Rect(
            ((Screen.width) / 38),
            (Screen.height - (Screen.height) / 11.45f - (Screen.height) / 20),
            (Screen.width) / 16.82f,
            (Screen.height) / 11.45f
        );

		// When no slide is running, the panel is pinned: at 0 on the left, at Screen.width minus
		// its width on the right, or just off screen when hidden.
		if (!fadePanel)
		{
			if (panelOut)
			{
				if (panelLeft)
				{
					mainX = 0;
				}
				else
				{
					mainX = Screen.width - itemPanelRect.width;
				}
			}
			else
			{
				mainX = (Screen.width + 30);
			}
		}

		if (!randomizing)
		{
            // The first pick while no item is active starts ZoomIn on the picked item's bone
            // chain. A later pick of a different item switches the active item without moving the
            // camera.
            EquipItem pickedItem = picker.PickedActiveItem;

			if (pickedItem != null)
			{
                if (currentActiveItem == null)
                {
                    currentItemChain = currentHeroInstance.GetBoneHierarchyRecursively(pickedItem);
                    picker.SetStrictSelectionItems(currentItemChain);
                    StartCoroutine(ZoomIn(pickedItem, cameraEngine, currentHeroInstance));
                }
				else if (pickedItem != currentActiveItem)
				{
                    ActivateNewItem(pickedItem);
				}
			}
			
			if (currentActiveItem != null) 
			{
				itemPanelRect.x = mainX;

                GUI.DrawTexture(itemPanelRect, itemPanelTexture);
                // The panel rectangle is registered with the picker as the dead zone named
                // "itempanel", which ZoomOut unregisters.
                picker.RegisterDeadZone("itempanel", new Rect[] {itemPanelRect});

                // The array has one more slot than there are connections, and slots for hidden
                // buttons stay as default rects.
                Rect[] connectionRects = new Rect[currentConnections.Count + 1];

                if (dragItem != string.Empty && !itemScope && Input.GetMouseButton(0))
                {
                    // The dragged icon is drawn at 150 by 150, centered on the cursor, while the
                    // left button is held.
                    Rect draggedItemRect = new Rect(p.x - 75, p.y - 75, 150, 150);

                    if (itemTextures.ContainsKey(dragItem))
                    {
                        GUI.DrawTexture(draggedItemRect, itemTextures[dragItem]);
                    }
                }

                // Set only when the mouse is over the active connection marker. It decides whether
                // releasing a drag queues the item.
                bool hoveringConnection = false;

                for (int i = 0; i < currentConnections.Count; i++)
                {
                    Connection c = currentConnections[i];

                    Vector3 vec = c.GetButtonLocation();
                    // WorldToScreenPoint also uses a bottom-up y, hence Screen.height minus
                    // position.y below.
                    Vector3 position = mainCamera.WorldToScreenPoint(vec);

                    if (currentActiveConnection != c)
                    {
                        // Buttons for inactive connections are hidden while dragging, or while the
                        // mouse was over an item slot in the previous frame.
                        if (!itemScope && dragItem == string.Empty)
                        {
                            Rect connectionRect = new Rect(position.x - 20, Screen.height - position.y - 20, 40, 40);
                            // Clicking an occupied connection activates its item, which resets the
                            // active connection to that item's base. Clicking an empty one lists
                            // its allowed names with nothing marked as attached.
                            if (GUI.Button(connectionRect, string.Empty, connectionButtonStyle))
                            {
                                currentActiveConnection = c;

                                EquipItem item = currentActiveConnection.GetGameObject().GetComponentInChildren<EquipItem>();

                                if (item != null)
                                {
                                    ActivateNewItem(item);
                                }
                                else
                                {
                                    currentAllowedItems = new List<string>(allAvailableItems[c].Keys);
                                    attachedItemName = string.Empty;
                                }
                            }

                            if (i <= connectionRects.Length - 1)
                            {
                                connectionRects[i] = connectionRect;
                            }
                        }
                    }
                    else
                    {
                        // The active connection is drawn larger, 48 instead of 40, and as a plain
                        // texture, so it cannot be clicked.
                        Rect connectionRect = new Rect(position.x - 24, Screen.height - position.y - 24, 48, 48);

                        if (connectionRect.Contains(p))
                        {
                            hoveringConnection = true;
                        }

                        GUI.DrawTexture(connectionRect, connectionButtonStyle.active.background);

                        if (i <= connectionRects.Length - 1)
                        {
                            connectionRects[i] = connectionRect;
                        }
                    }
                }

                picker.RegisterDeadZone("connections", connectionRects);

                float xOffset = 0;
                float yColorOffset = 0;

                // Each swatch draws its texture, then a transparent button over the same rect to
                // catch clicks and show the hover overlay.
                for (int i = 0; i < colorSelection.Length; i++)
                {
                    Rect colorPos = new Rect(
                        0,
                        itemPanelRect.y + (itemPanelRect.height) - (itemPanelRect.height) / 4.5f + yColorOffset,
                        (itemPanelRect.width) / 8.5f, (itemPanelRect.height) / 13
                    );

                    if (panelLeft)
                    {
                        colorPos.x = itemPanelRect.x + (itemPanelRect.width) / 8 + xOffset;
                    }
                    else
                    {
                        colorPos.x = itemPanelRect.x + (itemPanelRect.width) / 3.5f + xOffset;
                    }

                    Texture2D colorIcon = colorDb.GetTextureFromId(colorSelection[i]);

                    GUI.DrawTexture(colorPos, colorIcon);

                    if (GUI.Button(colorPos, string.Empty, colorStyle))
                    {
                        currentActiveItem.SetItemColor(colorDb.GetColorFromId(colorSelection[i]));
                    }

                    // The row breaks after index Length/2 minus 1, using integer division. With 12
                    // colors, that gives 6 per row. With 11 colors, the rows hold 5 and 6.
                    if (i + 1 == colorSelection.Length / 2)
                    {
                        xOffset = 0;
                        yColorOffset += (itemPanelRect.height) / 11.8f;
                    }
                    else
                    {
                        xOffset += (itemPanelRect.width) / 7.7f;
                    }
                }

				float yOffset = 0;
                float xOffset2 = 0;
                
				// Item names are laid out in two columns. For example, j 0 sits at offset 0, j 1
				// at width/2.55, and j 2 starts the next row down by height/5.38.
				if (currentActiveConnection != null)
				{
					itemScope = false;

					for (int j = 0; j < currentAllowedItems.Count; j++)
					{
						string itemName = currentAllowedItems[j];

						Rect itemPos;

                        if (itemPanelTexture == rightPanel)
						{
							itemPos = new Rect(
								itemPanelRect.x + (itemPanelRect.width) / 6.5f + xOffset2,
                                itemPanelRect.y + (itemPanelRect.height/13.85f) + yOffset,
                                (itemPanelRect.width) / 2.55f,
								(itemPanelRect.height) / 5.38f
							);
						}
						else
						{
							itemPos = new Rect(
								itemPanelRect.x + 15 + xOffset2,
                                itemPanelRect.y + (itemPanelRect.height/12.5f) + yOffset,
                                (itemPanelRect.width) / 2.55f,
								(itemPanelRect.height) / 5.38f
							);
						}

						if (itemTextures.ContainsKey(itemName))
                        {
							GUI.DrawTexture(itemPos, itemTextures[itemName]);
						}

						// The attached item gets the selected overlay and no button, so it cannot
						// be previewed or picked again.
						if (attachedItemName.Equals(itemName))
                        {
                            if (itemTextures.ContainsKey(itemName))
                            {
                                GUI.DrawTexture(itemPos, itemSelectionStyle.active.background);
                            }
						}
						else
						{
                            bool isClickable = true;

                            int currentPose = currentHeroInstance.GetCurrentPose();

							// An invalid name cannot be picked. Clicking it flashes red every item
							// of that name at this connection for the current pose.
							if (currentHeroInstance.IsInvalidItem(currentActiveConnection, itemName))
                            {
                                isClickable = false;

                                if (GUI.Button(itemPos, string.Empty, itemSelectionStyle))
                                {
                                    foreach (EquipItem item in allAvailableItems[currentActiveConnection][itemName][currentPose])
                                    {
                                        StartCoroutine(item.StartRedFlash());
                                    }
                                }
                            }

							if (itemPos.Contains(p))
							{
								// The preview changes only while nothing is being dragged and no
								// addition is pending.
								if (dragItem == string.Empty && targetItem == string.Empty)
								{
                                    // Moving onto a different name tears down the old preview,
                                    // restores the hidden items, and refocuses the camera on the
                                    // chain.
                                    if (currentPreviewItem != null && !currentPreviewItem.GetGameObject().name.Equals(itemName))
                                    {
										DestroyPreviewItem();
										UnhideItems(cameraEngine, currentHeroInstance);

                                        StartCoroutine(RelocateCamera(cameraEngine, currentHeroInstance, currentItemChain));
                                    }                                                  

                                    if (currentPreviewItem == null)
                                    {
                                        hiddenChildItems = currentHeroInstance.ConnectPreviewItem(itemName, currentActiveConnection, out currentPreviewItem, isClickable);

                                        // The camera frames the chain without the items the
                                        // preview hid, plus the preview itself.
                                        List<EquipItem> filteredCurrentItemChain = new List<EquipItem>(currentItemChain);

                                        if (hiddenChildItems != null)
                                        {
                                            foreach (EquipItem item in hiddenChildItems)
                                            {
                                                filteredCurrentItemChain.Remove(item);
                                            }
                                        }

                                        filteredCurrentItemChain.Add(currentPreviewItem);

                                        StartCoroutine(RelocateCamera(cameraEngine, currentHeroInstance, filteredCurrentItemChain));
                                    }

                                    if (isClickable && Input.GetMouseButtonDown(0))
                                    {
                                        dragItem = itemName;
                                    }

                                }

                                itemScope = true;
                            }

                            // A click queues this name unless another one is already pending. It
                            // is applied at the end of this same call once request is true.
                            if (isClickable && GUI.Button(itemPos, string.Empty, itemSelectionStyle) && targetItem == string.Empty)
                            {
                                targetItem = itemName;
                            }
						}

                        if ((j + 1) % 2 == 0)
                        {
	                        yOffset += (itemPanelRect.height) / 5.38f;
	                        xOffset2 = 0;
                        }
                        else
                        {
	                        xOffset2 += (itemPanelRect.width) / 2.55f;
                        }
                    }

                    Rect buttonDeleteCladding = new Rect(
                        itemPanelRect.x + (itemPanelRect.width) / 1.85f - (itemPanelRect.width / 1.6f) / 2,
                        itemPanelRect.y + (itemPanelRect.height) / 1.5f,
                        (itemPanelRect.width) / 1.6f,
                        (itemPanelRect.height) / 12.5f
                    );

					// Removes whatever occupies the active connection. The parent item that owns
					// the connection then becomes both the picked and the active item, and NewItem
					// revalidates and zooms on the chain.
					if (GUI.Button(buttonDeleteCladding, string.Empty, deleteCladdingStyle) && request && !fadePanel && currentActiveConnection != null && currentActiveConnection.Occupied ())
                    {
						EquipItem parent = (currentActiveConnection.GetGameObject().transform.parent.gameObject.GetComponent<EquipItem>());

						RemoveItem(cameraEngine, currentHeroInstance);

						picker.PickedActiveItem = parent;

						dragItem = string.Empty;
						targetItem = string.Empty;

						ActivateNewItem(parent);

						StartCoroutine(NewItem(parent, cameraEngine, currentHeroInstance, true));
					}

					// When the mouse left every slot this frame and nothing is dragged or pending,
					// the preview is removed and the camera returns to the chain.
					if (!itemScope && dragItem == string.Empty && targetItem == string.Empty && currentPreviewItem != null)
					{
						DestroyPreviewItem();
						UnhideItems(cameraEngine, currentHeroInstance);

						StartCoroutine(RelocateCamera(cameraEngine, currentHeroInstance, currentItemChain));
					}
				}

				if (dragItem != string.Empty)
				{
					// Releasing over the active connection marker queues the dragged item.
					// Releasing anywhere else just cancels the drag.
					if (Input.GetMouseButtonUp(0))
					{
						if (hoveringConnection)
						{
							targetItem = dragItem;
						}
						
						dragItem = string.Empty;
					}
				}
                
                Rect buttonZoomOut = new Rect(
                    cameraPanelRect.x + (cameraPanelRect.width) / 2 - (cameraPanelRect.width / 6) / 2.1f,
                    cameraPanelRect.y + (cameraPanelRect.height) / 6.8f,
                    (cameraPanelRect.width) / 6,
                    (cameraPanelRect.height) / 2.6f
                );

                if (request && currentActiveItem != null && !fadePanel)
                {
                    if (GUI.Button(buttonZoomOut, string.Empty, zoomOutButtonStyle))
                    {
                        // A panel on the left half slides to -300, otherwise off the right edge.
                        // ZoomOut then lerps toward this target.
                        targetX = (mainX < Screen.width / 2) ? -300 : Screen.width + 30;
                        StartCoroutine(ZoomOut(cameraEngine, currentHeroInstance));
                    }
                }
			}
			else if (EnableAuxButtons(currentHeroInstance, cameraEngine))
            {
                if (GUI.Button(randomizeButtonRect, string.Empty, randomizeButtonStyle))
                {
                    randomizing = true;
                    StartCoroutine(RandomizeRoutine(currentHeroInstance));
                }
            }

            if (request && targetItem != string.Empty)
            {
                // The preview object and the object it hangs on are destroyed before the real item
                // replaces the connection's contents.
                DestroyPreviewItem();
                AddItem(cameraEngine, currentHeroInstance);
            }
        }
		else
		{
			// While randomizing, only a stop button, drawn in its hover state, and a progress bar
			// are shown.
			GUI.DrawTexture(randomizeButtonRect, Button_Randomize_Hover);

			if (randomizeButtonRect.Contains(p) && Input.GetMouseButtonDown(0))
			{
				randomizing = false;
				currentHeroInstance.StopRandomizing ();
			}
			
			int counter = currentHeroInstance.GetProgressCounter();

			Rect loadBarFrameRect = new Rect(
				((Screen.width)/2 - (Screen.width/6)/2),
				((Screen.height)/2 - (Screen.height/18)),
				(Screen.width)/6,
				(Screen.height)/18
			);

			GUI.DrawTexture(loadBarFrameRect, loadBarFrame);

			// The fill width is counter/400 of the frame width. At a screen width of 1920, a
			// counter of 200 fills 160 of 320 pixels.
			Rect loadBarPointerRect = new Rect(
				((Screen.width)/2 - (Screen.width/6)/2),
				((Screen.height)/2 - (Screen.height/18)),
				(counter/400f)*(Screen.width/6),
				(Screen.height)/18
			);

			GUI.DrawTexture(loadBarPointerRect, loadBarPointer);

		}
	}

    /// <summary>
    /// Passes the hidden items back to the hero with false, then forgets them so they are handed
    /// back only once.
    /// </summary>
    private void UnhideItems(CameraEngine cameraEngine, HeroInstance currentHeroInstance)
    {
		if (hiddenChildItems != null)
		{
			currentHeroInstance.SetCutFocusOnItems(hiddenChildItems, false);
			hiddenChildItems = null;
		}
    }

	private IEnumerator PostRandomizeRoutine(HeroInstance currentHeroInstance)
	{
        yield return StartCoroutine(currentHeroInstance.PostLoadHeroRoutine());
        UpdateItemData(currentHeroInstance);
    }

	/// <summary>
	/// Does nothing without a preview. Otherwise it detaches the preview from its parent, destroys
	/// it through its own Destroy, and then destroys that former parent object.
	/// </summary>
	private void DestroyPreviewItem()
	{
		if (currentPreviewItem != null)
		{
			Transform    pTransform = currentPreviewItem.GetGameObject().transform;
			Transform parentConnTransform = currentPreviewItem.GetGameObject ().transform.parent;

			pTransform.parent = null;
			
			currentPreviewItem.Destroy();

			Destroy(parentConnTransform.gameObject);

			currentPreviewItem	= null;
		}
	}

    /// <summary>
    /// Drops every EquipItem under the active connection from currentItemChain so the camera stops
    /// framing removed items, then has the hero remove the connection's contents. Needs a non-null
    /// active connection and chain.
    /// </summary>
    private void RemoveItem(CameraEngine cameraEngine, HeroInstance currentHeroInstance)
    {
        foreach (Transform child in currentActiveConnection.GetGameObject().transform)
        {
			EquipItem[] items = child.GetComponentsInChildren<EquipItem>();

			foreach (EquipItem item in items)
			{
				if (currentItemChain.Contains(item))
				{
					currentItemChain.Remove(item);
				}
			}
        }

		if (hiddenChildItems != null)
		{
			hiddenChildItems = null;
		}

        currentHeroInstance.RemoveItem(currentActiveConnection);
    }

	/// <summary>
	/// Replaces the connection's occupant with targetItem. targetItem is cleared right away so the
	/// addition runs only once, and NewItem revalidates without moving the camera.
	/// </summary>
	private void AddItem(CameraEngine cameraEngine, HeroInstance currentHeroInstance)
	{
        RemoveItem(cameraEngine, currentHeroInstance);

        EquipItem newItem = currentHeroInstance.AddItem(targetItem, currentActiveConnection);

        targetItem = string.Empty;

        currentItemChain.Add(newItem);

        picker.PickedActiveItem = newItem;

        StartCoroutine(NewItem(newItem, cameraEngine, currentHeroInstance, false));
	}

	/// <summary>
	/// randomizing stays true until both the randomize and validation routines finish, unless the
	/// stop button clears it earlier.
	/// </summary>
	private IEnumerator RandomizeRoutine(HeroInstance currentHeroInstance)
	{
		yield return StartCoroutine(currentHeroInstance.Randomize());
        yield return StartCoroutine(ItemValidation(currentHeroInstance));
        
        randomizing			= false;
	}
}
