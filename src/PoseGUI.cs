/*
 * Draws the pose panel in immediate-mode GUI: one button per hero pose plus two arrows that step
 * the pose, on a background that can slide off the right screen edge. UpdateGUI runs from the GUI
 * pass with the panel rect each time. It also registers that rect as a Picker dead zone, so clicks
 * on the panel do not pick items. FadeMainPanel is a coroutine that eases panelX toward an on- or
 * off-screen target. While it runs, the fade flag stops UpdateGUI from snapping panelX to its
 * resting place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoseGUI : MonoBehaviour
{
    public Texture2D poses_01_Hover;
    public Texture2D poses_01_Normal;
    public Texture2D poses_01_Selected;

    public Texture2D poses_02_Hover;
    public Texture2D poses_02_Normal;
    public Texture2D poses_02_Selected;

    public Texture2D poses_03_Hover;
    public Texture2D poses_03_Normal;
    public Texture2D poses_03_Selected;

    public Texture2D poses_ArrowUp_Hover;
    public Texture2D poses_ArrowUp_Normal;

    public Texture2D poses_ArrowDown_Hover;
    public Texture2D poses_ArrowDown_Normal;

    public Texture2D poses_Panel;

    public Picker picker;

    private Dictionary<int, GUIStyle> poses;
    private int currentPose;
    /// <summary>
    /// Left edge of the panel; UpdateGUI overwrites it on every call except during a fade.
    /// </summary>
    private float panelX = Screen.width - 135;
    private bool panelOut = true;
    private float targetX;
    private float  posePanelRectWidth;
    private bool fade;
    
    /// <summary>
    /// Textures are assigned in Awake; the arrow styles have no active state, so they keep their
    /// normal look while pressed.
    /// </summary>
    private GUIStyle pose01Style = new GUIStyle(), pose02Style = new GUIStyle(), pose03Style = new GUIStyle(), arrowUpStyle = new GUIStyle(), arrowDownStyle = new GUIStyle();

    private void Awake()
    {
        this.poses = new Dictionary<int, GUIStyle>();
        pose01Style.normal.background = this.poses_01_Normal;
        pose01Style.hover.background = this.poses_01_Hover;
        pose01Style.active.background = this.poses_01_Selected;
        
        pose02Style.normal.background = this.poses_02_Normal;
        pose02Style.hover.background = this.poses_02_Hover;
        pose02Style.active.background = this.poses_02_Selected;
        
        pose03Style.normal.background = this.poses_03_Normal;
        pose03Style.hover.background = this.poses_03_Hover;
        pose03Style.active.background = this.poses_03_Selected;
        
        arrowUpStyle.hover.background = poses_ArrowUp_Hover;
        arrowUpStyle.normal.background = poses_ArrowUp_Normal;

        arrowDownStyle.hover.background = poses_ArrowDown_Hover;
        arrowDownStyle.normal.background = poses_ArrowDown_Normal;

        // Only poses 0 to 2 have styles, so the button loop in UpdateGUI needs GetNumberOfPoses to
        // be at most three.
        this.poses[0] = pose01Style;
        this.poses[1] = pose02Style;
        this.poses[2] = pose03Style;
    }

    public IEnumerator FadeMainPanel(bool fadeout)
    {
        if (fadeout)
        {
            // The hidden position sits 30 px past the right screen edge.
            this.targetX = Screen.width + 30;
            panelOut = false;
        }
        else
        {
            // Uses the width recorded by the latest UpdateGUI call.
            this.targetX = Screen.width - posePanelRectWidth;
            panelOut = true;
        }


        fade = true;
        // Each frame closes deltaTime×8 of the remaining gap, about 13% at 60 fps. A 135 px slide
        // gets within 3 px in about 27 frames, after which UpdateGUI snaps the panel exactly.
        while (Mathf.Abs(this.panelX - this.targetX) > 3.0f)
        {
            this.panelX = Mathf.Lerp(this.panelX, this.targetX, Time.deltaTime * 8);
            yield return null;
        }
        fade = false;
    }

    public void UpdateGUI(HeroInstance currentHeroInstance, Rect posePanelRect, LxfmlImporter importer)
    {
        this.posePanelRectWidth = posePanelRect.width;
        // Outside a fade the panel is pinned to its resting place for the current panelOut state.
        if (!fade)
        {
            if (panelOut)
            {
                this.panelX = Screen.width - posePanelRectWidth;
            }
            else
            {
                this.panelX = Screen.width + 30;
            }
        }
        posePanelRect.x = panelX;

        // Registered again on every call under the same name, replacing the old rect, so the dead
        // zone follows the slide.
        this.picker.RegisterDeadZone("posepanel", posePanelRect);
        GUI.DrawTexture(posePanelRect, this.poses_Panel);

        int n = currentHeroInstance.GetNumberOfPoses();
        this.currentPose = currentHeroInstance.GetCurrentPose();

        bool oldEnabled = GUI.enabled;

        float sideCounter = 0;
        // Poses pan
        for (int i = 0; i < n; i++)
        {
            // Poses the hero reports as invalid are drawn disabled.
            GUI.enabled = currentHeroInstance.IsPoseValid(i);

            // Sizes are fractions of the panel. On a 135×400 panel each button is 100×105.3, the
            // first sits 43 px down, and each later one sits one button height below the last.
            Rect r = new Rect(posePanelRect.x + (posePanelRect.width / 5.2f), posePanelRect.y + (posePanelRect.height / 9.3f) + sideCounter, (posePanelRect.width / 1.35f), (posePanelRect.height / 3.8f));
            // The current pose is drawn as a plain texture, so clicking it does nothing.
            if (this.currentPose == i)
            {
                GUI.DrawTexture(r, this.poses[i].active.background);
            }
            else
            {
                if (GUI.Button(r, string.Empty, this.poses[i]))
                {
                    currentHeroInstance.SetPose(i, true);
                }
            }
            sideCounter += r.height;
        }

        // Poses down
        Rect poseNextR = new Rect(posePanelRect.x + (posePanelRect.width / 3.5f), posePanelRect.y + (posePanelRect.height / 38.0f), (posePanelRect.width / 1.75f), (posePanelRect.height / 12.0f));
        // The arrow on this top rect steps to the previous pose and is enabled only if that pose
        // is valid.
        GUI.enabled = currentHeroInstance.IsPoseValid(this.currentPose - 1);
        if (GUI.Button(poseNextR, string.Empty, this.arrowDownStyle))
        {
            // Pre-decrement changes the field first, so the up-arrow check below uses the new pose
            // in the same call.
            currentHeroInstance.SetPose(--this.currentPose, true);
        }

        // Poses up
        GUI.enabled = currentHeroInstance.IsPoseValid(this.currentPose + 1);
        // Sits at the bottom edge: y is the panel's height minus a tenth of that height.
        Rect poseUpR = new Rect(posePanelRect.x + (posePanelRect.width / 3.5f), posePanelRect.y + (posePanelRect.height) - (posePanelRect.height / 10.0f), (posePanelRect.width / 1.75f), (posePanelRect.height / 12.0f));
        if (GUI.Button(poseUpR, string.Empty, this.arrowUpStyle))
        {
            currentHeroInstance.SetPose(++this.currentPose, true);
        }

        // Restores the enabled state the caller had before this panel drew.
        GUI.enabled = oldEnabled;
    }
}
