/*
 * Checks that XML collision volumes stop parts that collide. A part that hits the torso in every
 * pose is refused and flashes its host red. One that hits only in the second pose is fitted, and
 * that pose's button stays disabled until the part is deleted. The volume files go into a fresh
 * temp folder, which is made the current directory while a comma-decimal culture is current, and
 * the finally block puts everything back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 17: collision volumes from Resources/CollisionVolumes, run through the trigger step.</summary>
public class CollisionTests
{
    [Fact]
    public void PartsCollidingInEveryPoseCannotBeAttachedAndCollidingPosesAreDisabled()
    {
        string previous = Environment.CurrentDirectory;
        string folder = Path.Combine(Path.GetTempPath(), "volumes-" + Guid.NewGuid().ToString("N"));
        string volumes = Path.Combine(folder, "Resources", "CollisionVolumes");
        Directory.CreateDirectory(volumes);
        // The torso (90625) and the arm bones (90609) get boxes; armortorso2 (90650) a sphere that
        // reaches into the torso in every pose; armortorso3 (92215) a sphere where the left arm
        // bone is in the second pose only.
        File.WriteAllText(Path.Combine(volumes, "90625.xml"), "<Volumes><Box sX=\"1.5\" sY=\"1.5\" sZ=\"1.5\"/></Volumes>");
        File.WriteAllText(Path.Combine(volumes, "90609.xml"), "<Volumes><Box sX=\"0.5\" sY=\"0.5\" sZ=\"0.5\"/></Volumes>");
        File.WriteAllText(Path.Combine(volumes, "90650.xml"), "<Volumes><Sphere radius=\"1.5\"/></Volumes>");
        File.WriteAllText(Path.Combine(volumes, "92215.xml"), "<Volumes><Sphere radius=\"0.5\" tx=\"-1.3\" ty=\"6.2\" tz=\"0.4\"/></Volumes>");
        // From here the relative path Resources/CollisionVolumes resolves to the files just
        // written.
        Environment.CurrentDirectory = folder;
        // Volume files are written with '.' decimals whatever the machine's culture.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            FigureScene scene = Play.Build();
            EquipItem torso = scene.Hero.GetItemList()[0];
            Connection armour = torso.GetAllConnections(true)[0];
            Play.ClickOn("torsoBone", "object");
            Play.Until(() => Play.Shows("armortorso2", "texture"));
            // Sixty frames let the panel finish sliding in before its entries are clicked.
            Play.Frames(60);

            Assert.True(scene.Hero.IsInvalidItem(armour, "armortorso2"));
            Assert.False(scene.Hero.IsInvalidItem(armour, "armortorso3"));
            Play.ClickOn("armortorso2", "texture");
            Play.Frames(10);
            Assert.False(armour.Occupied());
            Vector4 flash = torso.GetItemColors()[0];
            // After the refused click the torso's first item colour must read as red, with red
            // above 0.6 and green below 0.1.
            Assert.True(flash.x > 0.6f && flash.y < 0.1f, "not red: " + flash.x + " " + flash.y);

            Assert.True(Play.Enabled("poses_02_Normal"));
            Play.ClickOn("armortorso3", "texture");
            Play.Until(() => armour.Occupied());
            Play.Frames(1);
            // Pose index 1 is the second pose, shown by poses_02; the third pose stays available.
            Assert.False(scene.Hero.IsPoseValid(1));
            Assert.False(Play.Enabled("poses_02_Normal"));
            Assert.True(Play.Enabled("poses_03_Normal"));

            Play.ClickOn("deleteCladding_Normal");
            Play.Frames(1);
            Assert.False(armour.Occupied());
            Assert.True(scene.Hero.IsPoseValid(1));
            Assert.True(Play.Enabled("poses_02_Normal"));
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            // The old directory comes back before the delete, since Windows will not remove a
            // folder that is a process's current directory.
            Environment.CurrentDirectory = previous;
            Directory.Delete(folder, true);
        }
    }
}
