using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scene as the host builds it: the main camera, one object holding the game's
/// behaviours, and the master item. Public fields are filled before Awake, as a scene's inspector
/// values are; art that isn't here is a blank placeholder named after its field.
/// </summary>
public class FigureScene
{
    public GameObject CameraObject, Main, MasterItem;
    public Camera Camera;
    public CameraEngine CameraEngine;
    public HeroReconMain Recon;
    public WelcomeGUI Welcome;
    public ItemGUI ItemGUI;
    public PoseGUI PoseGUI;
    public Picker Picker;
    public LxfmlImporter Importer;
    public ItemDatabase ItemDb;

    public HeroInstance Hero { get { return MasterItem.GetComponent<HeroInstance>(); } }

    static readonly Mesh cube = new Mesh { name = "cube", vertices = new Vector3[] {
        new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f),
        new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };

    /// <summary>
    /// Builds the scene on an empty engine; the page answers the game's request for its config
    /// with the given text.
    /// </summary>
    public static FigureScene Build(string configText)
    {
        Engine.Reset();
        Screen.SetResolution(1200, 720, false);
        // Probes (layer 9) don't collide with each other.
        Physics.IgnoreLayerCollision(9, 9);

        FigureScene scene = new FigureScene();
        scene.CameraObject = new GameObject("Main Camera");
        scene.CameraObject.active = false;
        scene.Camera = scene.CameraObject.AddComponent<Camera>();
        scene.CameraEngine = scene.CameraObject.AddComponent<CameraEngine>();

        scene.Main = new GameObject("HeroRecon");
        scene.Main.active = false;
        scene.Recon = scene.Main.AddComponent<HeroReconMain>();
        scene.Welcome = scene.Main.AddComponent<WelcomeGUI>();
        scene.ItemGUI = scene.Main.AddComponent<ItemGUI>();
        scene.PoseGUI = scene.Main.AddComponent<PoseGUI>();
        scene.Picker = scene.Main.AddComponent<Picker>();
        scene.Importer = scene.Main.AddComponent<LxfmlImporter>();
        scene.ItemDb = scene.Main.AddComponent<ItemDatabase>();
        scene.MasterItem = new GameObject("masterItem");

        foreach (Component c in new Component[] { scene.CameraEngine, scene.Recon, scene.Welcome, scene.ItemGUI, scene.PoseGUI, scene.Picker, scene.Importer, scene.ItemDb })
            scene.FillFields(c);

        Engine.ExternalCall = (name, args) =>
        {
            if (name == "GetConfigUrl") scene.Recon.ResolveConfigFile(configText);
        };
        scene.CameraObject.active = true;
        scene.Main.active = true;
        return scene;
    }

    void FillFields(Component component)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType;
            object value = null;
            if (type == typeof(Texture2D)) value = new Texture2D(1, 1) { name = field.Name };
            else if (type == typeof(Camera)) value = Camera;
            else if (type == typeof(Shader)) value = Shader.Find(field.Name);
            else if (type == typeof(Material)) value = new Material(Shader.Find(field.Name));
            else if (type == typeof(GameObject)) value = field.Name == "masterItem" ? MasterItem : MakePrefab(field.Name);
            else if (typeof(Component).IsAssignableFrom(type)) value = Main.GetComponent(type) ?? CameraObject.GetComponent(type);
            if (value != null) field.SetValue(component, value);
        }
    }

    static GameObject MakePrefab(string name)
    {
        GameObject prefab = new GameObject(name);
        switch (name)
        {
            case "roomPrefab":
                new GameObject("podium_").transform.parent = prefab.transform;
                new GameObject("podium_floor").transform.parent = prefab.transform;
                break;
            case "projectorLightPrefab":
                prefab.AddComponent<Light>();
                break;
            case "boxColliderPrefab":
                prefab.AddComponent<BoxCollider>();
                break;
            case "sphereColliderPrefab":
                prefab.AddComponent<SphereCollider>();
                break;
            default:
                prefab.AddComponent<MeshFilter>().mesh = cube;
                prefab.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
                // The real model carries a decoration that EquipItem removes.
                if (name == "armortorso1ext") new GameObject("Decoration_1").transform.parent = prefab.transform;
                break;
        }
        return Engine.Prefab(prefab);
    }
}
