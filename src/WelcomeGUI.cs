using UnityEngine;
using System.Collections;

/// <summary>
/// Draws the welcome panel with a button that builds a new figure, or goes back to the figure
/// that already exists, and a button that opens the gallery.
/// </summary>
public class WelcomeGUI : MonoBehaviour
{
    public Texture2D welcomePanel;
    public Texture2D Button_Build_Hover;
    public Texture2D Button_Build_Normal;
    public Texture2D Button_Gallery_Hover;
    public Texture2D Button_Gallery_Normal;

    /// <summary>
    /// True until a figure exists, either built here or loaded at start.
    /// </summary>
    public bool First = true;

    private GUIStyle buildButtonStyle = new GUIStyle();
    private GUIStyle galleryButtonStyle = new GUIStyle();
    private string galleryUrl = string.Empty;
    private ItemDatabase itemDb;
    private ItemGUI itemGUI;

    private void Awake()
    {
        buildButtonStyle.normal.background = Button_Build_Normal;
        buildButtonStyle.hover.background = Button_Build_Hover;

        galleryButtonStyle.normal.background = Button_Gallery_Normal;
        galleryButtonStyle.hover.background = Button_Gallery_Hover;

        itemDb = GetComponent<ItemDatabase>();
        itemGUI = GetComponent<ItemGUI>();
    }

    public void SetGalleryUrl(string url)
    {
        galleryUrl = url;
    }

    public void UpdateGUI(HeroInstance heroInstance, Rect panelRect, bool resetPose)
    {
        // The figure is shown in its first pose again after Home.
        if (resetPose)
        {
            heroInstance.SetPose(0, false);
        }

        GUI.DrawTexture(panelRect, welcomePanel);

        Rect buildButton = new Rect(panelRect.x + panelRect.width / 2 - panelRect.width / 6, panelRect.y + panelRect.height / 2.5f, panelRect.width / 3, panelRect.height / 6);
        if (GUI.Button(buildButton, string.Empty, buildButtonStyle))
        {
            if (First)
            {
                First = false;
                // Set up the way the loader does: the rig in its first pose, then the bones.
                EquipItem torso = heroInstance.Init("default", itemDb);
                heroInstance.SetPose(0, false);
                heroInstance.AddBoneRecursively(torso);
                StartCoroutine(NewHeroRoutine(heroInstance));
            }
            else
            {
                HeroReconMain.ChangeAppPhase(HeroReconMain.AppPhase.build);
            }
        }

        Rect galleryButton = new Rect(buildButton.x, buildButton.y + buildButton.height * 1.5f, buildButton.width, buildButton.height);
        if (GUI.Button(galleryButton, string.Empty, galleryButtonStyle))
        {
            Application.OpenURL(galleryUrl);
        }
    }

    /// <summary>
    /// The build screen opens once the collision check has given the part lists.
    /// </summary>
    private IEnumerator NewHeroRoutine(HeroInstance heroInstance)
    {
        yield return StartCoroutine(heroInstance.PostLoadHeroRoutine());
        itemGUI.UpdateItemData(heroInstance);
        HeroReconMain.ChangeAppPhase(HeroReconMain.AppPhase.build);
    }
}
