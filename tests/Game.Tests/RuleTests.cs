/*
 * Checks single rules of the game's classes directly: pose clamping on connections, colour easing
 * and lookup, LXFML parsing, the closeness test for connection points, the item database, the text
 * cipher and transform export. Most tests call Engine.Reset and build bare GameObjects. The
 * database test goes through Play.Start for a built scene instead, and the cipher test uses no
 * engine at all.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using LEGO.HeroManager.Cryptography;
using UnityEngine;
using Xunit;

/// <summary>Rules of the game's own code that the jobs rest on, run without the player loop.</summary>
public class RuleTests
{
    /// <summary>
    /// Compares the length of the difference, so small errors on several axes add up against the
    /// one tolerance.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void ConnectionClampsPoseNumbersToTheItemsPoses()
    {
        Engine.Reset();
        GameObject owner = new GameObject("owner");
        owner.transform.position = new Vector3(1, 2, 3);
        Dictionary<string, Dictionary<int, Vector3>> allowed = new Dictionary<string, Dictionary<int, Vector3>>
        {
            ["arm"] = new Dictionary<int, Vector3> { [0] = new Vector3(0, 90, 0), [1] = new Vector3(0, 180, 0) },
            ["shell"] = new Dictionary<int, Vector3> { [0] = new Vector3(10, 0, 0) },
        };
        Connection conn = new Connection(owner.transform, new Connection.ConnectionInstanceInfo(new Vector3(0, 1, 0), Vector3.zero, allowed));

        // Pose 5 exceeds both lists: arm falls back to its highest pose, 1 (180 about y), and
        // shell, having only pose 0, to that one; pose -1 gives arm's pose 0, so numbers are
        // clamped at both ends, per item.
        Dictionary<string, Vector3> late = conn.GetItemsForPose(5);
        Near(new Vector3(0, 180, 0), late["arm"]);
        Near(new Vector3(10, 0, 0), late["shell"]);
        Near(new Vector3(0, 90, 0), conn.GetItemsForPose(-1)["arm"]);

        // The dummy hangs under the owner, not under the connection, at the connection offset:
        // (1,2,3) + (0,1,0) = (1,3,3); pose 7 clamps to arm's pose 1.
        GameObject dummy = conn.CreateDummyConnection("arm", 7);
        Assert.Same(owner.transform, dummy.transform.parent);
        Near(new Vector3(1, 3, 3), dummy.transform.position);
        Near(new Vector3(0, 180, 0), dummy.transform.localEulerAngles);

        // Pose 9 clamps to 1 and turns the connection's own object; Reset brings it back to zero
        // angles, and an unknown item name leaves it untouched.
        conn.SetTransitRotation("arm", 9);
        Near(new Vector3(0, 180, 0), conn.GetGameObject().transform.localEulerAngles);
        conn.Reset();
        Near(Vector3.zero, conn.GetGameObject().transform.localEulerAngles);

        conn.SetTransitRotation("unknown", 0);
        Near(Vector3.zero, conn.GetGameObject().transform.localEulerAngles);
    }

    [Fact]
    public void ColorDatabaseFindsTheColourAnItemEasedTowards()
    {
        Engine.Reset();
        GameObject go = new GameObject("part");
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>();
        EquipItem item = go.AddComponent<EquipItem>();
        item.SetupMaterials(new Material(Shader.Find("Toon")), new Material(Shader.Find("Transparent")));
        item.SetItemColor(ColorDatabase.Instance.GetColorFromId(21));

        // One step into the colour change the colour has only started easing and matches no id,
        // giving -1; after 240 more steps it has arrived and maps back to 21.
        Engine.Step();
        Assert.Equal(-1, ColorDatabase.Instance.GetIdFromColor(item.GetItemColors()[0]));
        for (int i = 0; i < 240; i++) Engine.Step();
        Assert.Equal(21, ColorDatabase.Instance.GetIdFromColor(item.GetItemColors()[0]));

        // An unknown id falls back to white rather than throwing.
        Assert.Equal(Color.white, ColorDatabase.Instance.GetColorFromId(12345));
    }

    /// <summary>
    /// Two bricks whose bone transformations end in the translation; the first part has two
    /// materials and the second a negative one.
    /// </summary>
    const string BrickModel = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>\n"
        + "<LXFML versionMajor=\"5\" versionMinor=\"0\" name=\"2\">\n<Meta>\n<Application name=\"x\"/>\n<HeroMeta baseRig=\"villain1\" pose=\"2\"/>\n</Meta>\n"
        + "<Bricks cameraRef=\"0\">\n"
        + "<Brick refID=\"0\" designID=\"90625\">\n<Part refID=\"0\" designID=\"90625\" materials=\"21,316\" decoration=\"0\">\n"
        + "<Bone refID=\"0\" transformation=\"1, 0, 0, 0, 1, 0, 0, 0, 1, -1.5, 2, 3\"> </Bone>\n</Part>\n</Brick>\n"
        + "<Brick refID=\"1\" designID=\"92205\">\n<Part refID=\"1\" designID=\"92205\" materials=\"-24\" decoration=\"0\">\n"
        + "<Bone refID=\"1\" transformation=\"0, 0, 1, 0, 1, 0, -1, 0, 0, 4, 9, 0.5\"> </Bone>\n</Part>\n</Brick>\n"
        + "</Bricks>\n</LXFML>\n";

    [Fact]
    public void ImporterParsesRigPoseDesignIdsFirstMaterialAndPositions()
    {
        Engine.Reset();
        GameObject go = new GameObject("importer");
        LxfmlImporter importer = go.AddComponent<LxfmlImporter>();
        importer.ParseLxfml(BrickModel);

        // The parsed state sits in non-public instance fields read by reflection, so renaming
        // baseRig, importPoseNumber or itemInfos breaks this test.
        BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        Assert.Equal("villain1", typeof(LxfmlImporter).GetField("baseRig", hidden).GetValue(importer));
        Assert.Equal(2, typeof(LxfmlImporter).GetField("importPoseNumber", hidden).GetValue(importer));
        List<LxfmlImporter.ItemInfo> infos = (List<LxfmlImporter.ItemInfo>)typeof(LxfmlImporter).GetField("itemInfos", hidden).GetValue(importer);
        Assert.Equal(2, infos.Count);
        // Only the first of "21,316" is kept, -24 becomes 24, and x is negated: -1.5 becomes 1.5
        // and 4 becomes -4.
        Assert.Equal("90625", infos[0].designId);
        Assert.Equal(21, infos[0].materialId);
        Near(new Vector3(1.5f, 2, 3), infos[0].position);
        Assert.Equal("92205", infos[1].designId);
        Assert.Equal(24, infos[1].materialId);
        Near(new Vector3(-4, 9, 0.5f), infos[1].position);
    }

    [Fact]
    public void ApproximateVectorAcceptsTheProbePointsWithinTwoPercent()
    {
        Engine.Reset();
        Transform item = new GameObject("item").transform;
        Vector3 connection = new Vector3(10, 0, 0);
        // Accepted and rejected offsets differ by axis and sign: 0.55 on z and -0.3 on y pass,
        // while 0.3 on y and 0.3 on x fail.
        Assert.True(LxfmlImporter.ApproximateVector(item, connection, new Vector3(10.1f, 0, 0)));
        Assert.True(LxfmlImporter.ApproximateVector(item, connection, new Vector3(10, 0, 0.55f)));
        Assert.True(LxfmlImporter.ApproximateVector(item, connection, new Vector3(10, -0.3f, 0)));
        Assert.False(LxfmlImporter.ApproximateVector(item, connection, new Vector3(10.3f, 0, 0)));
        Assert.False(LxfmlImporter.ApproximateVector(item, connection, new Vector3(10, 0.3f, 0)));
    }

    [Fact]
    public void ItemDatabaseGivesRigPositionsMasterConnectionsAndParts()
    {
        // The database belongs to a built scene, hence Play.Start instead of a bare engine reset.
        FigureScene scene = Play.Start();
        ItemDatabase db = scene.ItemDb;

        Near(new Vector3(1.875068f, 6.590546f, -0.4380835f), db.GetHeroPosition("default", 2));
        Near(new Vector3(0.0f, 6.164714f, -2.238252f), db.GetHeroPosition("villain1", 1));
        // Pose numbers are not clamped here: default has no pose 3, and the lookup throws
        // KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => db.GetHeroPosition("default", 3));

        // The master connection is parented to the scene's master item; default has three
        // torsoBone poses and villain1 two.
        Connection master = db.CreateMasterConnection("default");
        Assert.Same(scene.MasterItem.transform, master.GetGameObject().transform.parent);
        Assert.True(master.IsBoneConnection());
        Assert.Equal(3, master.GetNumberOfPoses("torsoBone"));
        Assert.Equal(2, db.CreateMasterConnection("villain1").GetNumberOfPoses("torsoBone"));

        // torsoBone reports six connections in all and one when true is passed; with false as the
        // third argument the instance has none, weapon1 has none, and an unknown name gives null.
        EquipItem torso = db.GetEquipItemInstance("torsoBone", "default");
        Assert.Equal("torsoBone", torso.GetGameObject().name);
        Assert.Equal("90625", torso.DesignID);
        Assert.Equal(6, torso.GetAllConnections().Count);
        Assert.Single(torso.GetAllConnections(true));
        Assert.Empty(db.GetEquipItemInstance("torsoBone", "default", false).GetAllConnections());
        Assert.Empty(db.GetEquipItemInstance("weapon1", "default").GetAllConnections());
        Assert.Null(db.GetEquipItemInstance("nothing", "default"));
    }

    [Fact]
    public void CipherRoundTripsThroughBase64Text()
    {
        // Non-ASCII characters and a long body test both the UTF-8 handling and input longer than
        // one cipher block; Encrypt returns the UTF-8 bytes of Base64 text that must hide the
        // plain model.
        string model = "<LXFML name=\"ünïcode\">" + new string('x', 100) + "</LXFML>";
        byte[] sent = Rijndael.Encrypt(model);
        string text = Encoding.UTF8.GetString(sent);
        Assert.DoesNotContain("LXFML", text);
        Assert.NotEmpty(System.Convert.FromBase64String(text));
        Assert.Equal(model, Rijndael.Decrypt(text));
    }

    [Fact]
    public void GenerateTransformationMirrorsXAndPutsThePositionInRowThree()
    {
        Engine.Reset();
        GameObject go = new GameObject("part");
        EquipItem item = go.AddComponent<EquipItem>();
        go.transform.position = new Vector3(1, 2, 3);
        go.transform.eulerAngles = new Vector3(90, 0, 0);

        Matrix4x4 t = item.GenerateTransformation();
        // A 90-degree turn about x leaves the x axis alone, so the upper 3×3 equals the plain
        // rotation, and only the position shows the mirroring: x of 1 becomes -1, stored in row 3
        // rather than column 3.
        float[,] expected = { { 1, 0, 0, 0 }, { 0, 0, -1, 0 }, { 0, 1, 0, 0 }, { -1, 2, 3, 1 } };
        for (int r = 0; r < 4; r++)
            for (int c = 0; c < 4; c++)
                Assert.True(System.Math.Abs(expected[r, c] - t[r, c]) < 1e-5f, "t[" + r + "," + c + "] = " + t[r, c]);
    }
}
