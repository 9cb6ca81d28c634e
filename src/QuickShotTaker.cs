/*
 * Renders a 512×512 thumbnail of each template object and keeps them by instance name. LoadObjects
 * places a copy of every template in a row at y = -50 and records each renderer's world bounds. It
 * then takes a temporary render texture and, for each copy, aims the camera at it, renders through
 * TakeShot, stores the image and destroys the copy. Finally it turns the light off and releases
 * the texture. GetSnapImage returns stored images afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickShotTaker
{
    private RenderTexture shotRenderTexture;
    private Camera shotCamera;
    private Dictionary<string, Texture2D> itemTextures;
    private Light shotLight;

    /// <summary>
    /// Copies sit 15 units apart along x, 50 units below the origin.
    /// </summary>
    private float modelXDiff = 15.0f;
    private float modelY = -50.0f;

    private int outputTextureWidth = 512;
    private int outputTextureHeight = 512;

    public QuickShotTaker(Camera shotCamera, GameObject directionalLightGo)
    {
        // The light is a copy, so the given object is never moved or toggled.
        GameObject go = GameObject.Instantiate(directionalLightGo) as GameObject;
        this.shotLight = go.GetComponent<Light>();
        this.itemTextures = new Dictionary<string, Texture2D>();
        this.shotCamera = shotCamera;
    }

    public Texture2D GetSnapImage(string name)
    {
        // Returns null for names that have not been shot.
        if (this.itemTextures.ContainsKey(name))
        {
            return this.itemTextures[name];
        }

        return null;
    }

    public void LoadRenderingContext()
    {
        // A 16-bit depth buffer is requested; every GetTemporary must be matched by
        // ReleaseTemporary.
        this.shotRenderTexture = RenderTexture.GetTemporary(outputTextureWidth, outputTextureHeight, 16, RenderTextureFormat.ARGB32);
        this.shotCamera.targetTexture = this.shotRenderTexture;
    }

    public void ReleaseRenderingContext()
    {
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(this.shotRenderTexture);
    }

    public void LoadObjects(List<GameObject> fullTemplateList)
    {
        this.shotLight.transform.position = Vector3.forward * 20 + new Vector3(0, this.modelY, 0);
        this.shotLight.gameObject.SetActiveRecursively(true);

        Dictionary<GameObject, Bounds> itemBounds = new Dictionary<GameObject, Bounds>();
        // The row starts at -count×15: three templates sit at x = -45, -30 and -15.
        float cameraXOffset = -fullTemplateList.Count * this.modelXDiff;

        foreach (GameObject fullTemplateGo in fullTemplateList)
        {
            // Unity names the copy after the template plus "(Clone)", and that name becomes the
            // key for GetSnapImage.
            GameObject instancedGo = GameObject.Instantiate(fullTemplateGo) as GameObject;

            instancedGo.transform.position = new Vector3(cameraXOffset, this.modelY, 0);
            MeshRenderer mr = instancedGo.GetComponent<MeshRenderer>();
            mr.material.color = Color.grey;

            // The renderer's bounds are in world space, around the instance's position; the camera
            // is placed at bounds centre plus distance along Z.
            itemBounds.Add(instancedGo, mr.bounds);

            cameraXOffset += this.modelXDiff;
        }

        // Set up rendering context
        this.LoadRenderingContext();

        foreach (KeyValuePair<GameObject, Bounds> entry in itemBounds)
        {
            float size = Mathf.Max(entry.Value.size.x, entry.Value.size.y);
            // Fits the larger of width and height into view: with a 60° field of view, sin 30° =
            // 0.5, so a size of 4 gives distance 8.
            float distance = size / Mathf.Sin(this.shotCamera.fieldOfView * Mathf.Deg2Rad * 0.5f);

            this.shotCamera.transform.position = Vector3.forward * distance + entry.Value.center;
            // Looks back along -Z at the model from its +Z side.
            this.shotCamera.transform.rotation = Quaternion.LookRotation(-Vector3.forward);

            // A later shot under the same name, from a second call or a template of the same
            // name, replaces the earlier one.
            this.itemTextures[(entry.Key).name] = this.TakeShot();
            // Destroy takes effect at the end of the frame, after the shot has been read.
            UnityEngine.GameObject.Destroy(entry.Key);
        }

        this.shotLight.gameObject.SetActiveRecursively(false);
        this.ReleaseRenderingContext();
    }

    private Texture2D TakeShot()
    {
        // RGB24 without mipmaps; ReadPixels copies from the active render texture and Apply
        // uploads the result.
        Texture2D ret = new Texture2D(this.outputTextureWidth, this.outputTextureHeight, TextureFormat.RGB24, false);
        RenderTexture.active = this.shotRenderTexture;

        shotCamera.Render();

        ret.ReadPixels(new Rect(0, 0, this.outputTextureWidth, this.outputTextureHeight), 0, 0, false);
        ret.Apply();

        return ret;
    }
}
