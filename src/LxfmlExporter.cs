/*
 * Serialises a hero's equipped items into an LXFML document, encrypts it, posts it to the web
 * service, and hands the returned id, appended to a gallery URL, to a callback. UploadLxfml is a
 * coroutine that builds the XML with SaveLxfml, waits for the post, and on error sends the app
 * back to the build phase. SaveLxfml brackets its work with HeroRotationCorrection(true) and
 * (false). Between those calls it writes one Brick/Part/Bone group per item, all three sharing one
 * running refID. The importer reads this layout back.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using LEGO.HeroManager.Cryptography;

public class LxfmlExporter
{
    private string lxfmlRawString;
    private string cameraRawString;
    private string serviceEndPoint;

    private string galleryUrl;
    private HeroReconMain.FinishedUploadCallback uploadCb;

    public LxfmlExporter(string serviceEndPoint, HeroReconMain.FinishedUploadCallback cb, string galleryUrl)
    {
        // Fixed header copied verbatim into the Meta element by SaveLxfml.
        this.lxfmlRawString = "<Application name=\"HeroRecon\" versionMajor=\"4\" versionMinor=\"1\"/> "
                        + "<Brand name=\"HeroRecon\"/> "
                        + "<BrickSet version=\"546\"/>";

        // Single fixed camera; the Bricks element refers to it through cameraRef="0".
        this.cameraRawString = " <Camera refID=\"0\" fieldOfView=\"80\" distance=\"80\" "
                        + "transformation=\"0.91292625665664673,0,-0.40812435746192932,-0.1703135073184967,0.90876513719558716,-0.3809712827205658,0.37088924646377563,0.41730782389640808,0.8296356201171875,27.550600051879883,30.998689651489258,61.627452850341797\"/>";

        // The root is joined with no separator, so it must already end in one; the importer
        // fetches from root + "hero/" + id.
        this.serviceEndPoint = serviceEndPoint + "hero";
        this.uploadCb = cb;
        this.galleryUrl = galleryUrl;
    }

    public IEnumerator UploadLxfml(HeroInstance heroInstance, Camera mainCamera)
    {
		heroInstance.SetPose(heroInstance.GetCurrentPose(), false);
		// The importer reverses this with Rijndael.Decrypt on the downloaded text.
		byte[] encryptedData = Rijndael.Encrypt(this.SaveLxfml(heroInstance, mainCamera));
		// Supplying post data makes WWW send a POST.
		WWW webProcess = new WWW(serviceEndPoint, encryptedData);

        yield return webProcess;

        // A failed upload opens no page; the build screen comes back to try again.
        if (webProcess.error != null)
        {
            HeroReconMain.ChangeAppPhase(HeroReconMain.AppPhase.build);
            yield break;
        }

        byte[] data = webProcess.bytes;
        // The reply is read as UTF-8 XML; MoveToContent skips any declaration and stops on the
        // root element.
        XmlReader xmlReader = XmlReader.Create(new StringReader(Encoding.UTF8.GetString(data)));
        xmlReader.MoveToContent();

        string guid = String.Empty;
        // Runs at most once: Read steps to the root's first child and ReadString takes its text.
        // An empty root leaves guid empty, so the callback gets the bare gallery URL.
        while (xmlReader.Read())
        {
            guid = xmlReader.ReadString();
            break;
        }

        this.uploadCb(this.galleryUrl + guid);
        yield return null;
    }

    private string SaveLxfml(HeroInstance heroInstance, Camera mainCamera)
    {
        // Stays applied while item transforms are read and is switched off again just before
        // returning.
        heroInstance.HeroRotationCorrection(true);
        StringBuilder sb = new StringBuilder();
        int refCounter = 0;

        // Poses are written 1-based: pose 0 becomes "1". The importer subtracts one again before
        // calling SetPose.
        string heroPoseIndex = (heroInstance.GetCurrentPose() + 1).ToString();
        string lxfmlStartRaw = "<LXFML versionMajor=\"5\" versionMinor=\"0\" name=\"" + heroPoseIndex + "\">";
        sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>");
        sb.AppendLine(lxfmlStartRaw);
        sb.AppendLine("<Meta>");
        sb.AppendLine(this.lxfmlRawString);
        sb.AppendLine("<HeroMeta baseRig=\"" + heroInstance.GetBaseRigName() + "\" pose=\"" + heroPoseIndex + "\"/>");
        sb.AppendLine("</Meta>");
        sb.AppendLine("<Cameras>");
        sb.AppendLine(this.cameraRawString);
        sb.AppendLine("</Cameras>");
        sb.AppendLine("<Bricks cameraRef=\"0\">");
        foreach (EquipItem item in heroInstance.GetItemList().ToArray())
        {
            // Read back to front below; with ids 5, 21 and 26 in list order, samples becomes
            // "26,21,5".
            Vector4[] colors = item.GetItemColors().ToArray();
            string samples = string.Empty;
            for (int j = colors.Length - 1; j >= 0; j--)
            {
                samples += Convert.ToString(ColorDatabase.Instance.GetIdFromColor(colors[j]));
                if (j != 0)
                {
                    samples += ",";
                }
            }

            // Brick, Part and Bone all use the same refCounter value, giving 0, 1, 2… per item.
            string brickRaw = "<Brick refID=\"" + refCounter + "\" designID=\"" + item.DesignID + "\">";
            string partRaw = "<Part refID=\"" + refCounter + "\" designID=\"" + item.DesignID + "\" materials=\"" + samples + "\" decoration=\"0\">";

            // Writes rows 0 to 3, columns 0 to 2 of this matrix as twelve values, dropping column
            // 3. The importer rebuilds the rows from these triples and takes the last triple as
            // position.
            Matrix4x4 t = item.GenerateTransformation();
            // "F25" in the invariant culture writes '.' decimals and no group separators, so the
            // importer's comma-split reads the values back on any machine.
            string boneRaw = "<Bone refID=\"" + refCounter + "\" transformation=\"" +
                             t[0, 0].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[0, 1].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[0, 2].ToString("F25", CultureInfo.InvariantCulture) + ", " +
                             t[1, 0].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[1, 1].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[1, 2].ToString("F25", CultureInfo.InvariantCulture) + ", " +
                             t[2, 0].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[2, 1].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[2, 2].ToString("F25", CultureInfo.InvariantCulture) + ", " +
                             t[3, 0].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[3, 1].ToString("F25", CultureInfo.InvariantCulture) + ", " + t[3, 2].ToString("F25", CultureInfo.InvariantCulture) +
                             "\"> </Bone>";

            sb.AppendLine(brickRaw);
            sb.AppendLine(partRaw);
            sb.AppendLine(boneRaw);
            sb.AppendLine("</Part>");
            sb.AppendLine("</Brick>");

            refCounter++;
        }
        sb.AppendLine("</Bricks>");
        sb.AppendLine("</LXFML>");

        // Pairs with the call at the start so the hero's rotation is restored after serialising.
        heroInstance.HeroRotationCorrection(false);
        return sb.ToString();
    }
}
