/*
 * Checks that a new 12 by 10 by 8 design places its walls, floor, ceiling, camera, light and data
 * folder as expected and renders a first frame. It also checks that the wall facing the camera is
 * hatched and loses its collider.
 */
using System.IO;
using cakeslice;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewDesignBuildsTheRoomToSize()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // 12 by 10 by 8 feet is 150 by 125 by 100 units, with 4 unit walls outside that.
        Run.Near(new Vector3(0, 0, 77), Run.Find("Room/northWall").transform.position);
        Run.Near(new Vector3(64.5f, 0, 0), Run.Find("Room/eastWall").transform.position);
        Run.Near(new Vector3(0, 0, -77), Run.Find("Room/southWall").transform.position);
        Run.Near(new Vector3(-64.5f, 0, 0), Run.Find("Room/westWall").transform.position);
        Run.Near(new Vector3(0, -52, 0), Run.Find("Room/floor").transform.position);
        Run.Near(new Vector3(0, 52, 0), Run.Find("Room/ceiling").transform.position);
        Run.Near(new Vector3(133, 158, 4), Run.Find("Room/floor").transform.localScale);
        foreach (string wall in new[] { "northWall", "eastWall", "southWall", "westWall" })
        {
            Mesh mesh = Run.Get<MeshFilter>("Room/" + wall).sharedMesh;
            // Each wall's collider shares the rendered mesh of 12 triangles. The mesh bounds match
            // the scale of the traget object named by capitalising the wall, so northWall is
            // checked against tragetNorthWall.
            Assert.Same(mesh, Run.Get<MeshCollider>("Room/" + wall).sharedMesh);
            Assert.Equal(12, mesh.triangles.Length / 3);
            Run.Near(Run.Find("tragetWalls/traget" + char.ToUpper(wall[0]) + wall.Substring(1)).transform.localScale, mesh.bounds.size);
        }
        Assert.Empty(Run.Get<OutlineEffect>("Main Camera").outlined);
        Assert.True(Run.Find("Directional Light").activeSelf);
        // The camera starts at the same position the side view returns to.
        Run.Near(new Vector3(0, 0, -172.53f), Camera.main.transform.position);
        Assert.True(Directory.Exists(Path.Combine(run.data, "room")));

        // The shot command writes a PNG. The 2 by 2 texture only holds it, since LoadImage resizes
        // the texture to fit the image.
        run.Type("shot " + Path.Combine(run.data, "room.png"));
        Texture2D shot = new Texture2D(2, 2);
        shot.LoadImage(File.ReadAllBytes(Path.Combine(run.data, "room.png")));
        Assert.Equal(Color.white, shot.GetPixel(640, 400));
        Assert.Equal(0.5f, shot.GetPixel(640, 10).r, 2);
        Assert.Equal(Color.black, shot.GetPixel(10, 360));
    }

    [Fact]
    public void WallBetweenCameraAndRoomIsHidden()
    {
        Run.Start("New", "room", "12", "10", "8");
        // The south wall lies between the camera at z -172.53 and the room, so it gets the hatch
        // shader and no collider. The other three walls stay specular with their colliders on.
        Assert.Equal("Custom/hatch", Run.Get<MeshRenderer>("Room/southWall").sharedMaterial.shader.name);
        Assert.False(Run.Get<MeshCollider>("Room/southWall").enabled);
        foreach (string wall in new[] { "northWall", "eastWall", "westWall" })
        {
            Assert.Equal("Legacy Shaders/Specular", Run.Get<MeshRenderer>("Room/" + wall).sharedMaterial.shader.name);
            Assert.True(Run.Get<MeshCollider>("Room/" + wall).enabled);
        }
    }
}
