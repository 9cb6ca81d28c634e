/*
 * Runs a Unity scene as a small state machine over AppPhase. Awake caches GUI styles and sibling
 * components, and Start builds the room, podium and lights, creates the HeroInstance and asks the
 * hosting page for its config through Application.ExternalCall. ResolveConfigFile parses that XML
 * config, creates the exporter, points the importer and welcome GUI at the configured endpoints,
 * and then either starts a hero import or shows the welcome screen. OnGUI draws the panels for the
 * current phase, and Update ticks the hero and picker only during the build phase. Because the
 * phase is static, any code can switch it through ChangeAppPhase.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;

public class HeroReconMain : MonoBehaviour {
    /// <summary>
    /// start is the default value of the static phase field, so until a config arrives OnGUI draws
    /// only the vignette; heroexport also has no case of its own in OnGUI.
    /// </summary>
    public enum AppPhase {start, welcome, heroimport, heroexport, build};
	public Texture2D whiteTex;
	private GUIStyle debugStyle = new GUIStyle();	
	public Texture2D Button_FullScreen_Hover;
	public Texture2D Button_FullScreen_Normal;	
	public Texture2D Button_Complete_Hover;
	public Texture2D Button_Complete_Normal;
	public Texture2D Button_Home_Hover;
	public Texture2D Button_Home_Normal;	
	private GUIStyle fullsreenButtonStyle = new GUIStyle();
	private GUIStyle buttonCompleteStyle = new GUIStyle();
	private GUIStyle buttonBackStyle = new GUIStyle();
	public Texture2D loadBarFrame;
	public Texture2D loadBarPointer;
	public Texture2D darkOverlay;
	public Texture2D vignetteFrame;
	private WelcomeGUI welGUI;
	private ItemGUI itemGUI;
	public Camera mainCamera;
	public GameObject masterItem;
	public GameObject roomPrefab;
	public GameObject projectorLightPrefab;
	private HeroInstance currentHeroInstance;
	private CameraEngine cameraEngine;
	private PoseGUI poseGUI;
	private Picker picker;
	private LxfmlImporter importer;
	private LxfmlExporter exporter;
	
	/// <summary>
	/// The exporter gets this delegate and calls it with the uploaded hero's URL, which is then
	/// opened in a browser.
	/// </summary>
	public delegate void FinishedUploadCallback(string url);
	private FinishedUploadCallback postHeroCallback;

    private static AppPhase currentPhase;	
    private bool resetPose;
	public static string DebugString = string.Empty;

    private static Dictionary<string, int> ao;

	/// <summary>
	/// Runs before Start, so the styles and cached components are ready before any phase draws. The
	/// GetComponent calls need these components on this GameObject, and the CameraEngine on the
	/// main camera's object.
	/// </summary>
	void Awake() {
		postHeroCallback = new FinishedUploadCallback(FinishedUploadCallbackImplementation);
		
		debugStyle.fontSize = 17;
		debugStyle.fontStyle = FontStyle.Bold;
		
		fullsreenButtonStyle.normal.background = Button_FullScreen_Normal; 
		fullsreenButtonStyle.hover.background = Button_FullScreen_Hover;              
		
		buttonCompleteStyle.normal.background = Button_Complete_Normal; 
		buttonCompleteStyle.hover.background = Button_Complete_Hover;  
		
		buttonBackStyle.normal.background = Button_Home_Normal; 
		buttonBackStyle.hover.background = Button_Home_Hover;  		
		
		welGUI = this.gameObject.GetComponent<WelcomeGUI>();	
		itemGUI = this.gameObject.GetComponent<ItemGUI>();
        poseGUI = this.gameObject.GetComponent<PoseGUI>();
        picker = this.gameObject.GetComponent<Picker>();
        importer = this.gameObject.GetComponent<LxfmlImporter>();
        cameraEngine = mainCamera.gameObject.GetComponent<CameraEngine>();
	}

	void Start() {
		GameObject roomItem = (GameObject)Instantiate(roomPrefab);
		roomItem.transform.position = new Vector3(0.0f, -9.740954f, -0.3808098f);
		roomItem.transform.eulerAngles = new Vector3(0.0f, 17.28928f, 0.0f);
		// GameObject.Find returns null when no active object has the name, so the scaling lines
		// below need the room prefab to contain these objects.
		GameObject legoPodium = GameObject.Find("podium_");
		legoPodium.transform.localScale = new Vector3(1.4f, 1.025103f, 1.4f);
		
		GameObject legoPodiumFrame = GameObject.Find("podium_floor");
		legoPodiumFrame.transform.localScale = new Vector3(1.4f, 1.025103f, 1.4f);
		
		GameObject badItem = GameObject.Find("Big_Arm_w_BigClamp");
		GameObject.Destroy(badItem);
		
		GameObject badItem_1 = GameObject.Find("Big_Arm_w_Clamp");
		GameObject.Destroy(badItem_1);
		
		GameObject badItem_2 = GameObject.Find("Big_Arm_with_paint");
		GameObject.Destroy(badItem_2);
		
		// Both lights share the same position and rotation and differ only in scale.
		GameObject topRoomLight = (GameObject)Instantiate(projectorLightPrefab);
		GameObject topLeftRoomLight = (GameObject)Instantiate(projectorLightPrefab);

		topRoomLight.transform.eulerAngles = new Vector3(90, 0, 0);
		topRoomLight.transform.position = new Vector3(0, 22.789736f, 0);
		topRoomLight.transform.localScale = new Vector3(6, 6, 12);
		
		topLeftRoomLight.transform.eulerAngles = new Vector3(90,0,0);
		topLeftRoomLight.transform.position = new Vector3(0, 22.789736f, 0);
		topLeftRoomLight.transform.localScale = new Vector3(6.5f, 6.5f, 11);		
		
		// The hero instance must exist before ResolveConfigFile hands it to the importer.
		currentHeroInstance = masterItem.AddComponent<HeroInstance>();
		Application.ExternalCall("GetConfigUrl", string.Empty);
	}
		
	public void FinishedUploadCallbackImplementation(string heroUrl) {
		Application.OpenURL(heroUrl);
	}

    void OnGUI() {		
		// The colour is restored after the tinted vignette so later GUI calls draw untinted.
		Color storeColor = GUI.color;
		GUI.color = new Color(0.13333334f, 0.43137255f, 1.0f, 0.39607844f);
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), vignetteFrame);
		GUI.color = storeColor;
		
		switch(currentPhase) {		
			case AppPhase.heroimport:							
				// The bar is centred horizontally and sits just above screen centre. At 1200x900
				// the frame is 200x50 at (500,400), and a progress of 0.5 fills 100 px of it.
				Rect loadingBarFrameRect = new Rect((Screen.width/2)-(Screen.width/6)/2, (Screen.height/2)-(Screen.height/18), (Screen.width/6), (Screen.height/18));
				GUI.DrawTexture(loadingBarFrameRect, loadBarFrame);
				Rect loadingBarRect = new Rect((Screen.width/2)-(Screen.width/6)/2, (Screen.height/2)-(Screen.height/18), (importer.GetImportProgress())*(Screen.width/6), (Screen.height/18));
				GUI.DrawTexture(loadingBarRect, loadBarPointer);
			break;
			
			case AppPhase.welcome:						
				GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), darkOverlay);				
				// The box is two thirds of the screen and centred. At a width of 1200 it is 800
				// wide at x = 1200 - 600 - 400 = 200.
				Rect connectBoxRect = new Rect(Screen.width - (Screen.width/2) - ((Screen.width/1.5f)/2), Screen.height - (Screen.height/2) - ((Screen.height/1.5f)/2), Screen.width/1.5f, Screen.height/1.5f);				
				welGUI.UpdateGUI(currentHeroInstance, connectBoxRect, resetPose);
			break;
			
			case AppPhase.build:				
				Rect backButton = new Rect(0, (Screen.height/30), Screen.width/9, Screen.height/11);
				// EnableAuxButtons gates each of the three corner buttons and is called again for
				// each one in every OnGUI pass.
				if(itemGUI.EnableAuxButtons(currentHeroInstance, cameraEngine) == true) {
					if(GUI.Button(backButton, "", buttonBackStyle)) {
						resetPose = true;
						currentPhase = AppPhase.welcome;
					}
				}

				Rect buttonPanel = new Rect(Screen.width - (Screen.width/9), (Screen.height/30), Screen.width/9, Screen.height/11);
				if(itemGUI.EnableAuxButtons(currentHeroInstance, cameraEngine) == true) {
					if(GUI.Button(buttonPanel, "", buttonCompleteStyle)) {	
						// heroexport has no drawing case and Update stops ticking the hero, so
						// only the vignette shows while the upload coroutine runs.
						currentPhase = AppPhase.heroexport;
						StartCoroutine(exporter.UploadLxfml(currentHeroInstance, mainCamera));																								
					}
				}
				
				Rect tabPanel = new Rect(Screen.width/2 - (Screen.width/2.2f)/2, Screen.height - (Screen.height/11), Screen.width/2.2f, Screen.height/11);
				cameraEngine.UpdateGUI(currentHeroInstance, picker, tabPanel);
				
				// The pose and item panels both start 15 px below the top buttons, at the left
				// edge.
				Rect posePanelL = new Rect(0, buttonPanel.y+buttonPanel.height+15, Screen.width/6.3f, Screen.height/1.8f);
				poseGUI.UpdateGUI(currentHeroInstance, posePanelL, importer);	

				Rect panel = new Rect(0, buttonPanel.y+buttonPanel.height+15, Screen.width/5, (Screen.height/1.6f));
				itemGUI.UpdateGUI (currentHeroInstance, cameraEngine, panel, tabPanel);

				// The fullscreen button is anchored bottom-right, with margins of width/80 and
				// height/20.
				Rect fullScreenButton = new Rect((Screen.width - (Screen.width/16.82f) - (Screen.width/80)), (Screen.height - (Screen.height/11.45f) - (Screen.height/20)), (Screen.width/16.82f), (Screen.height/11.45f));
				if(itemGUI.EnableAuxButtons(currentHeroInstance, cameraEngine) == true) {
					if(GUI.Button(fullScreenButton, "", fullsreenButtonStyle)) {
						Screen.fullScreen = !Screen.fullScreen;
					}
				}
			break;		
		} 
	}
	
	void Update() {
		if((currentPhase == AppPhase.build) && (currentHeroInstance != null)) {
			currentHeroInstance.UpdateHero();
			picker.UpdatePicker();
		}
	}	
	
	/// <summary>
	/// Reads only rawConfig[0] as XML. Inside a Config element the text of Service, Redirect,
	/// GalleryUrl and Hero is captured, and other element names are ignored. A repeated element
	/// overwrites the earlier value.
	/// </summary>
	public void ResolveConfigFile(params string[] rawConfig) {
		string service = string.Empty;
		string redirect = string.Empty;
		string hero = string.Empty;
		string galleryUrl = string.Empty;
		
		XmlReader doc = XmlReader.Create (new StringReader(rawConfig[0]));
		while (doc.Read ())	{
			if ( doc.Name.Equals ("Config") ) {
				XmlReader reader = doc.ReadSubtree ();				
				while (reader.Read ())
				{
					switch ( reader.Name )
					{
						case "Service":
							service = reader.ReadString ();
						break;
		
						case "Redirect":
							redirect = reader.ReadString ();
						break;		

						case "GalleryUrl":
							galleryUrl = reader.ReadString ();
						break;
						
						case "Hero":
							hero = reader.ReadString ();
						break;						
					}
				}
				// These calls run once the Config subtree has been consumed, so they see all of
				// its values.
				exporter = new LxfmlExporter(service, postHeroCallback, redirect);
				welGUI.SetGalleryUrl(galleryUrl);
				importer.SetEndPointRoot(service);
			}
		}
		
		// A non-empty Hero starts the import phase and its loading coroutine and marks the welcome
		// GUI as not first. Otherwise the welcome screen is shown.
		if(hero != string.Empty) {	
			currentPhase = AppPhase.heroimport;
			StartCoroutine(importer.LoadLxfml(hero, currentHeroInstance));
			welGUI.First = false;
		} else {
			currentPhase = AppPhase.welcome;
		}		
	}

    /// <summary>
    /// Static, so other components can change the phase without a reference to this object.
    /// </summary>
    public static void ChangeAppPhase(AppPhase newAppPhase) {
        currentPhase = newAppPhase;
    }	
}
