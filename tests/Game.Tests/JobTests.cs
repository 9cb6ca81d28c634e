/*
 * Drives the figure builder through its jobs the way a user does. Play moves and clicks the mouse
 * on named objects, textures and buttons and steps frames until a condition holds. Each test
 * builds or starts a fresh scene and then checks the hero's item list, the camera, the materials
 * and the panels. Most tests end by asserting that Engine recorded no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs, each run from the host's scene with the mouse, as a user runs them.</summary>
public class JobTests
{
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-2f)
    {
        // Compares by the length of the difference vector, so the default tolerance of 0.01 bounds
        // the distance, not each axis separately.
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
    }

    static List<string> Names(FigureScene scene)
    {
        return scene.Hero.GetItemList().Select(item => item.GetGameObject().name).ToList();
    }

    static EquipItem Item(FigureScene scene, string name)
    {
        // Gives null when no item of the figure has that object name.
        return scene.Hero.GetItemList().FirstOrDefault(item => item.GetGameObject().name == name);
    }

    /// <summary>Picks a part of the figure and waits for the panel of parts.</summary>
    static void Pick(string part, string listedPart)
    {
        Play.ClickOn(part, "object");
        Play.Until(() => Play.Shows(listedPart, "texture"));
        // The panel slides in first.
        Play.Frames(60);
    }

    [Fact]
    public void StartShowsTheWelcomeScreenWithoutAHeroId()
    {
        FigureScene scene = Play.Start();
        Assert.True(Play.Shows("welcomePanel"));
        Assert.True(Play.Shows("Button_Build_Normal", "button"));
        Assert.Empty(scene.Hero.GetItemList());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuildStandsTheDefaultSkeletonAndShowsTheBuildScreen()
    {
        FigureScene scene = Play.Build();
        // Ordinal order puts capitals before lower case, so leftLegConstraintBone sorts ahead of
        // leftfoot, and the list must hold exactly these twelve parts.
        Assert.Equal(new[] { "leftArmBone", "leftArmConstraintBone", "leftLegBone", "leftLegConstraintBone", "leftfoot", "lowerhead",
            "rightArmBone", "rightArmConstraintBone", "rightLegBone", "rightLegConstraintBone", "rightfoot", "torsoBone" }, Names(scene).OrderBy(n => n, System.StringComparer.Ordinal));
        // The torso stands where the item database puts the default rig in pose 0.
        Near(scene.ItemDb.GetHeroPosition("default", 0), Item(scene, "torsoBone").transform.position);
        Assert.True(Play.Shows("torsoBone", "object"));
        Assert.True(Play.Shows("poses_Panel"));
        Assert.False(Play.Shows("welcomePanel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GalleryButtonOpensTheConfiguredAddress()
    {
        Play.Start();
        Play.ClickOn("Button_Gallery_Normal");
        // Exactly one page is opened: the gallery address from the config that Play.Start uses.
        Assert.Equal(new[] { "http://127.0.0.1:9/gallery/" }, Engine.OpenedUrls);
    }

    [Fact]
    public void PickingHighlightsOnHoverThenZoomsInAndSlidesInThePanel()
    {
        FigureScene scene = Play.Build();
        EquipItem torso = Item(scene, "torsoBone");
        Play.MoveOn("torsoBone", "object");
        // Hovering adds a second material to the torso's renderer for the highlight.
        Assert.Equal(2, torso.GetComponent<MeshRenderer>().materials.Length);

        Play.ClickOn("torsoBone", "object");
        Play.Until(() => Play.Shows("armortorso3", "texture"));
        Assert.True(Play.Shows("armortorso1", "texture") && Play.Shows("armortorso2", "texture"));
        // Zooming in brings the camera within 10 units of the torso's focus point.
        Assert.True(Vector3.Distance(scene.Camera.transform.position, torso.FocusPosition) < 10);
        // A pose panel whose left edge is at or beyond the screen width has slid off to the right.
        Assert.True(Play.Find("poses_Panel").x >= Screen.width);
        Assert.False(Play.Shows("Button_Complete_Normal"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FocusFadesOtherPartsInOneMaterialEachAndRestoresPartsFocusedAgain()
    {
        FigureScene scene = Play.Build();
        EquipItem torso = Item(scene, "torsoBone"), head = Item(scene, "lowerhead");
        MeshRenderer headRenderer = head.GetComponent<MeshRenderer>();
        scene.Hero.SetSmoothFocusOnItems(new List<EquipItem> { torso });
        Play.Frames(2);
        // Two frames in, the head fades through one material, and a further frame must not swap it
        // for a new one.
        Material fading = headRenderer.sharedMaterial;
        Play.Frames(1);
        Assert.Same(fading, headRenderer.sharedMaterial);
        Play.Frames(130);
        // After 130 frames the unfocused head is more than half transparent.
        Assert.True(headRenderer.sharedMaterial.color.a < 0.5f);

        scene.Hero.SetSmoothFocusOnItems(new List<EquipItem> { head });
        Play.Frames(130);
        // Focusing the head brings its alpha back to 1, to three decimals, and the torso fades
        // instead.
        Assert.Equal(1, headRenderer.sharedMaterial.color.a, 3);
        Assert.True(torso.GetComponent<MeshRenderer>().sharedMaterial.color.a < 0.5f);
    }

    [Fact]
    public void PartsArePreviewedThenAttachedByClickOrByDragging()
    {
        FigureScene scene = Play.Build();
        Pick("torsoBone", "armortorso1");

        Play.MoveOn("armortorso1", "texture");
        Play.Frames(40);
        // Hovering for 40 frames puts a preview object in the scene without adding it to the
        // figure.
        Assert.NotNull(GameObject.Find("armortorso1"));
        Assert.DoesNotContain("armortorso1", Names(scene));
        Play.ClickOn("armortorso1", "texture");
        Play.Until(() => Play.Shows("cladding_Button_Selected"));
        Assert.Contains("armortorso1", Names(scene));
        // The selected-part button sits on the same rect as the list entry that was clicked.
        Assert.Equal(Play.Find("armortorso1", "texture"), Play.Find("cladding_Button_Selected"));

        Play.MoveOn("armortorso2", "texture");
        Play.Frames(40);
        Engine.PressMouse();
        // One step lets the press register before the pointer moves, so the move becomes a drag.
        Engine.Step();
        Play.Move(800, 400);
        Play.MoveOn("buttonConnectionPointSelected");
        Engine.ReleaseMouse();
        Play.Until(() => Names(scene).Contains("armortorso2"));
        // Dropping on the selected connection point replaces the part fitted there, so armortorso1
        // is gone.
        Assert.DoesNotContain("armortorso1", Names(scene));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ColourButtonRecoloursTheActivePart()
    {
        FigureScene scene = Play.Build();
        Pick("torsoBone", "armortorso1");
        Play.ClickOn("#b40000", "texture");
        Play.Frames(240);
        // The colour database maps this button's colour to id 21, the same id the round-trip test
        // finds in the saved file.
        Assert.Equal(21, ColorDatabase.Instance.GetIdFromColor(Item(scene, "torsoBone").GetItemColors()[0]));
    }

    [Fact]
    public void DeleteRemovesThePartAndAllPartsFittedOntoIt()
    {
        FigureScene scene = Play.Build();
        Play.ClickOn("Button_Randomize_Normal");
        // Randomizing first fills the torso's armour connection with a part that carries others,
        // so the delete has several items to remove.
        Play.Until(() => Play.Shows("Button_Randomize_Normal"));
        Pick("torsoBone", "armortorso1");
        Connection armour = Item(scene, "torsoBone").GetAllConnections(true)[0];
        EquipItem[] fitted = armour.GetGameObject().GetComponentsInChildren<EquipItem>();
        Assert.True(fitted.Length >= 2);

        Play.ClickOn("deleteCladding_Normal");
        // Each fitted item must compare equal to null, meaning it was destroyed and not just
        // detached.
        Assert.All(fitted, item => Assert.True(item == null));
        Assert.False(armour.Occupied());
        Assert.Empty(scene.Hero.GetItemList().Intersect(fitted));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ConnectionButtonSwitchesThePanelToThatConnectionsParts()
    {
        Play.Build();
        Pick("leftArmBone", "armorshell1");
        Assert.False(Play.Shows("lefthand", "texture"));
        // The normal-state connection button is the arm's other connection, whose list shows
        // lefthand and weaponbone instead of armorshell1.
        Play.ClickOn("buttonConnectionPointNormal");
        Play.Until(() => Play.Shows("lefthand", "texture"));
        Assert.True(Play.Shows("weaponbone", "texture"));
        Assert.False(Play.Shows("armorshell1", "texture"));
    }

    [Fact]
    public void ZoomOutSlidesThePanelAwayAndReturnsTheCamera()
    {
        FigureScene scene = Play.Build();
        Vector3 start = scene.Camera.transform.position;
        Pick("torsoBone", "armortorso1");
        Play.ClickOn("Camera_ZoomOut_Normal");
        Play.Until(() => Play.Shows("Button_Randomize_Normal"));
        Assert.False(Play.Shows("armortorso1"));
        Assert.False(Play.Shows("rightPanel") || Play.Shows("leftPanel"));
        Assert.True(Play.Shows("Button_Complete_Normal") && Play.Shows("Button_Home_Normal"));
        Play.Frames(2);
        // Two more frames let the camera settle back at its starting point.
        Near(start, scene.Camera.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RandomizeFillsFreeConnectionsInRandomColoursAndAClickCancels()
    {
        FigureScene scene = Play.Build();
        Play.ClickOn("Button_Randomize_Normal");
        Play.Frames(1);
        // One frame after the click the load bar shows, and the Randomize button returns when
        // filling ends.
        Assert.True(Play.Shows("loadBarPointer"));
        Play.Until(() => Play.Shows("Button_Randomize_Normal"));
        foreach (EquipItem item in scene.Hero.GetItemList())
        {
            // Every part's colour must map to a database id rather than -1.
            Assert.NotEqual(-1, ColorDatabase.Instance.GetIdFromColor(item.GetNormalMaterialColor()));
            // Armour shells are never picked for arm bones.
            foreach (Connection conn in item.GetAllConnections(true))
                Assert.True(conn.Occupied() || item.GetGameObject().name.EndsWith("ArmBone"), item.GetGameObject().name);
        }

        Play.ClickOn("Button_Randomize_Normal");
        Play.Frames(1);
        // While randomizing, the button under the pointer is in its hover state, and clicking it
        // cancels.
        Play.ClickOn("Button_Randomize_Hover");
        Play.Until(() => Play.Shows("Button_Randomize_Normal"));
        int count = scene.Hero.GetItemList().Count;
        Play.Frames(60);
        // The count must not grow after the cancel, and it stays under 20.
        Assert.Equal(count, scene.Hero.GetItemList().Count);
        Assert.True(count < 20);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PoseButtonsAndArrowsMoveTheFigureToThePose()
    {
        FigureScene scene = Play.Build();
        Play.ClickOn("poses_02_Normal");
        // Button numbers start at 1 and pose indices at 0, so poses_02 selects pose 1.
        Assert.Equal(1, scene.Hero.GetCurrentPose());
        Play.Frames(150);
        Connection master = Item(scene, "torsoBone").GetBaseConnection();
        Near(scene.ItemDb.GetHeroPosition("default", 1), master.GetGameObject().transform.localPosition);
        // Rotations are compared by where they send the forward axis, which avoids the sign
        // ambiguity of quaternions (q and -q are the same rotation) but also ignores any roll
        // about that axis.
        Near(Quaternion.Euler(11.36994f, 192.6296f, 7.636196f) * Vector3.forward, master.GetGameObject().transform.localRotation * Vector3.forward);

        Play.ClickOn("poses_ArrowUp_Normal");
        Assert.Equal(2, scene.Hero.GetCurrentPose());
        Play.Frames(1);
        // At pose 2 the up arrow can go no further, which the next frame shows by disabling it.
        Assert.False(Play.Enabled("poses_ArrowUp_Normal"));
        Play.ClickOn("poses_ArrowDown_Normal");
        Assert.Equal(1, scene.Hero.GetCurrentPose());
    }

    [Fact]
    public void CameraArrowsOrbitWhileHeld()
    {
        FigureScene scene = Play.Build();
        // The point the camera is expected to orbit around.
        Vector3 focus = new Vector3(0, 9.6f, 0);
        Play.MoveOn("camera_ArrowLeft_Normal");
        Engine.PressMouse();
        Play.Frames(30);
        Engine.ReleaseMouse();
        Play.Frames(2);
        Vector3 camera = scene.Camera.transform.position;
        Assert.True(camera.x < -10, camera.ToString());
        // Orbiting keeps the distance to the focus near 24.85 while the camera swings past x =
        // -10.
        Assert.InRange(Vector3.Distance(camera, focus), 24.8f, 24.9f);
        Play.Frames(30);
        // With the button released, thirty more frames must leave the camera where it stopped.
        Near(camera, scene.Camera.transform.position);
    }

    [Fact]
    public void FullScreenButtonFlipsFullScreen()
    {
        Play.Build();
        Play.ClickOn("Button_FullScreen_Normal");
        Assert.True(Screen.fullScreen);
        Play.ClickOn("Button_FullScreen_Normal");
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void HomeShowsTheWelcomeScreenWithTheFigureInItsFirstPose()
    {
        FigureScene scene = Play.Build();
        Play.ClickOn("poses_03_Normal");
        Play.Frames(60);
        Play.ClickOn("Button_Home_Normal");
        Play.Frames(1);
        Assert.True(Play.Shows("welcomePanel"));
        // Home resets the figure to pose 0 even from pose 2, and the torso is back at its
        // first-pose place and facing.
        Assert.Equal(0, scene.Hero.GetCurrentPose());
        Connection master = Item(scene, "torsoBone").GetBaseConnection();
        Near(scene.ItemDb.GetHeroPosition("default", 0), master.GetGameObject().transform.localPosition);
        Near(Quaternion.Euler(356.9611f, 187.8135f, 1.093901f) * Vector3.forward, master.GetGameObject().transform.localRotation * Vector3.forward);

        Play.ClickOn("Button_Build_Normal");
        Play.Frames(1);
        Assert.True(Play.Shows("Button_Complete_Normal"));
        // Building again gives the twelve default parts, as after the first Build.
        Assert.Equal(12, scene.Hero.GetItemList().Count);
    }

    [Fact]
    public void QuickShotsGiveOne512TexturePerTemplate()
    {
        FigureScene scene = Play.Start();
        QuickShotTaker taker = new QuickShotTaker(scene.Camera, scene.Recon.projectorLightPrefab);
        taker.LoadObjects(new List<GameObject> { scene.ItemDb.weapon1, scene.ItemDb.weapon2 });
        // Shots are looked up by the name of the template's clone.
        Texture2D shot = taker.GetSnapImage("weapon1(Clone)");
        Assert.Equal(512, shot.width);
        Assert.Equal(512, shot.height);
        Assert.NotSame(shot, taker.GetSnapImage("weapon2(Clone)"));
        // A name with no loaded template gives null.
        Assert.Null(taker.GetSnapImage("weapon3(Clone)"));
        // The last shot was taken facing the second template, placed at x -15 and y -50.
        Vector3 camera = scene.Camera.transform.position;
        Near(new Vector3(-15, -50, 0), new Vector3(camera.x, camera.y, 0));

        taker.LoadObjects(new List<GameObject> { scene.ItemDb.weapon1, scene.ItemDb.weapon2 });
        // Loading the templates again takes new shots rather than reusing the old textures.
        Assert.NotSame(shot, taker.GetSnapImage("weapon1(Clone)"));
    }
}
