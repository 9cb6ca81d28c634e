/*
 * Saves figures through a local HeroService and loads them back, checking that parts, colours and
 * pose survive. The round trip runs under a comma-decimal culture and reads the saved file by
 * decrypting it with Rijndael. It then loads a second file with an extra brick that fits nowhere.
 * Network work takes real time, so the waits sleep a little each frame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LEGO.HeroManager.Cryptography;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16 and 4: a figure saved with Complete through the service stand-in loads back the same.</summary>
public class RoundTripTests
{
    [Fact]
    public void FailedUploadOpensNoPageAndReturnsToTheBuildScreen()
    {
        Play.Build();
        Play.ClickOn("Button_Complete_Normal");
        Play.Frames(1);
        // Complete hides itself while the upload runs; with no service answering, it comes back
        // and no page opens.
        Assert.False(Play.Shows("Button_Complete_Normal"));
        Play.Until(() => { Thread.Sleep(2); return Play.Shows("Button_Complete_Normal"); });
        Assert.Empty(Engine.OpenedUrls);
        Assert.Empty(Engine.Errors);
    }

    static List<string> Figure(FigureScene scene)
    {
        return scene.Hero.GetItemList().Select(item =>
        {
            // The owner is the item that holds the part's base connection, or none for the master
            // part.
            EquipItem owner = item.GetBaseConnection().GetGameObject().transform.parent.GetComponent<EquipItem>();
            // Positions are rounded to tenths with floor(v*10+0.5): 1.26 gives 13 and -1.26 gives
            // floor(-12.1) = -13. Sorting the strings makes the comparison independent of item
            // order.
            Vector3 p = item.transform.position;
            return item.GetGameObject().name + " on " + (owner != null ? owner.GetGameObject().name : "master")
                + " colour " + ColorDatabase.Instance.GetIdFromColor(item.GetNormalMaterialColor())
                + " at " + Mathf.FloorToInt(p.x * 10 + 0.5f) + "," + Mathf.FloorToInt(p.y * 10 + 0.5f) + "," + Mathf.FloorToInt(p.z * 10 + 0.5f);
        }).OrderBy(s => s).ToList();
    }

    [Fact]
    public void SavedFigureLoadsBackByIdWithItsPartsColoursAndPose()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        // Port 0 lets the system pick a free port, which is released again so the service can bind
        // it.
        probe.Stop();
        string folder = Path.Combine(Path.GetTempPath(), "heroes-" + port);
        HeroService service = new HeroService(port, folder);
        service.Start();
        string root = "http://127.0.0.1:" + port + "/";
        // {0} takes the id of the hero to load; an empty id starts with no figure.
        string config = "<Config><Service>" + root + "</Service><Redirect>" + root + "gallery/hero/</Redirect><GalleryUrl>" + root
            + "gallery/</GalleryUrl><Hero>{0}</Hero></Config>";
        // A machine whose culture writes decimal commas saves and loads the same figure.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            FigureScene scene = Play.Start(string.Format(config, ""));
            Play.ClickOn("Button_Build_Normal");
            Play.Until(() => Play.Shows("Button_Complete_Normal"));
            Play.ClickOn("poses_03_Normal");
            Play.Frames(180);
            Play.ClickOn("torsoBone", "object");
            Play.Until(() => Play.Shows("armortorso1", "texture"));
            Play.Frames(60);
            Play.ClickOn("armortorso1", "texture");
            Play.Until(() => Play.Shows("cladding_Button_Selected"));
            Play.ClickOn("#b40000", "texture");
            Play.Frames(10);
            Play.ClickOn("Camera_ZoomOut_Normal");
            Play.Until(() => Play.Shows("Button_Complete_Normal"));
            List<string> saved = Figure(scene);

            // Saved as soon as Complete is back, while the other parts still fade in again.
            Play.ClickOn("Button_Complete_Normal");
            // Downloads take real time: each frame waits a little for them.
            Play.Until(() => { Thread.Sleep(2); return Engine.OpenedUrls.Count > 0; });
            // The opened page is the redirect address followed by the new figure's id, which also
            // names the saved file.
            string id = Engine.OpenedUrls[0].Substring((root + "gallery/hero/").Length);
            string model = Rijndael.Decrypt(Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(folder, id))));
            // The file stores pose 3, the third button, while GetCurrentPose reports 2 after
            // loading, which is its zero-based index.
            Assert.Contains("<HeroMeta baseRig=\"default\" pose=\"3\"/>", model);
            Assert.Contains("designID=\"90652\" materials=\"21\"", model);
            // Thirteen bricks: the twelve default parts plus the armour.
            Assert.Equal(13, model.Split("<Brick ").Length - 1);

            scene = Play.Start(string.Format(config, id));
            Assert.True(Play.Shows("loadBarPointer"));
            Play.Until(() => { Thread.Sleep(2); return Play.Shows("Button_Complete_Normal"); });
            Assert.Equal(2, scene.Hero.GetCurrentPose());
            Assert.Equal(saved, Figure(scene));
            Assert.Empty(Engine.Errors);

            // A second figure, with a brick that fits no connection, loads after the first.
            File.WriteAllBytes(Path.Combine(folder, "extra"), Rijndael.Encrypt(model.Replace("</Bricks>", "<Brick refID=\"99\" designID=\"90652\">"
                + "<Part refID=\"99\" designID=\"90652\" materials=\"21\" decoration=\"0\"><Bone refID=\"99\" transformation=\"1,0,0,0,1,0,0,0,1,500,500,500\"/></Part></Brick></Bricks>")));
            scene.Hero.Clear();
            scene.Recon.ResolveConfigFile(string.Format(config, "extra"));
            Play.Frames(1);
            // bar keeps the last width seen while the load bar was showing.
            float bar = 0;
            Play.Until(() =>
            {
                Thread.Sleep(2);
                if (Play.Shows("loadBarPointer")) bar = Play.Find("loadBarPointer").width;
                return Play.Shows("Button_Complete_Normal");
            });
            // The bar ends at 12 bricks placed (plus one) of this file's 14, with none left over
            // from the first import.
            Assert.Equal(System.MathF.Round((12 + 1) / 14f * 200), bar);
            // The extra brick is left out, so the figure matches the one saved before.
            Assert.Equal(saved, Figure(scene));
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            service.Stop();
            Directory.Delete(folder, true);
        }
    }
}
