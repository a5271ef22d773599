/*
 * Runs console commands through a fresh editorHost and checks the scene position, scene count,
 * icons, thumbnails, marker and placeable positions that follow. Expected positions rest on the
 * second placeable starting at (5, 2, 5).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class editorTests
{
    editorHost h = new editorHost();

    float scene => h.gui.getCurrentScene();
    int count => sceneManager.getInstance().getSceneCount();
    Vector3 placeable1 => h.placeables[1].transform.position;

    void run(params string[] lines)
    {
        foreach (string line in lines) h.run(line);
    }

    [Fact]
    public void startShowsOneIconForTheOneSceneAndClosesTheEditor()
    {
        SceneIcon icon = Assert.Single(h.icons());
        Assert.NotSame(icon.materialBase, icon.iconImage.material);
        Assert.IsType<RenderTexture>(icon.iconImage.material.mainTexture);
        Assert.False(editObjectGUI.GetInstance().gameObject.activeSelf);
        Assert.Equal(0, scene);
        Assert.Equal(new Vector3(5, 2, 5), placeable1);
    }

    [Fact]
    public void dragIsClampedToTheIconsAndAReleaseEasesToTheNearestScene()
    {
        // Added scene 1 is the last, so dragging left holds the view there.
        run("add", "wait 20", "press 1", "drag -50");
        Assert.Equal(1, scene);
        run("drag 500");
        Assert.Equal(0, scene);
        // Sixty units back from the clamped end is half the 120 icon spacing, so the view is half
        // way.
        run("drag -60");
        Assert.Equal(0.5f, scene);
        run("release", "wait 20");
        Assert.Equal(1, scene);
    }

    [Fact]
    public void clickJumpsToTheIconButAMovedPressDoesNot()
    {
        run("add", "wait 20", "press 0", "release", "wait 20");
        Assert.Equal(0, scene);
        // The 30-unit drag stops the release from jumping to icon 1.
        run("press 1", "drag -30", "release", "wait 20");
        Assert.Equal(0, scene);
    }

    [Fact]
    public void addCopiesTheWorldRendersBothThumbnailsAndIsRefusedWhileMoving()
    {
        // The second add comes while the first is still moving and is refused, so only one scene
        // is added.
        run("move 1 9 3 9", "add", "add", "wait 20");
        Assert.Equal(2, count);
        Assert.Equal(1, scene);
        Assert.Equal(new Vector3(9, 3, 9), placeable1);
        SceneIcon[] icons = h.icons();
        Assert.Equal(new[] { 0f, 120f }, icons.Select(i => i.gameObject.GetComponent<RectTransform>().anchoredPosition.x));
        Assert.NotSame(icons[0].iconImage.material, icons[1].iconImage.material);
        Assert.Equal(new[] { 1, 1 }, icons.Select(i => i.iconImage.material.mainTexture.updateCount));
    }

    [Fact]
    public void removeEasesToTheSceneBeforeOrStaysAtZeroAndIsRefusedWhileDragging()
    {
        run("add", "wait 20", "press 1", "remove", "release", "wait 20");
        Assert.Equal(2, count);
        run("remove", "wait 20");
        Assert.Equal(1, count);
        Assert.Equal(0, scene);
        // Scene 1 kept the move made while it rested, so after removing at scene 0 the one
        // remaining scene, now 0, holds (9, 3, 9).
        run("add", "wait 20", "move 1 9 3 9", "goto 0", "wait 20", "remove", "wait 20");
        Assert.Equal(0, scene);
        Assert.Equal(new Vector3(9, 3, 9), placeable1);
    }

    [Fact]
    public void clearLeavesOneSceneHoldingTheWorldAtZero()
    {
        run("add", "wait 20", "add", "wait 20", "move 1 9 3 9", "key C");
        Assert.Equal(1, count);
        Assert.Equal(0, scene);
        Assert.Equal(1, Assert.Single(h.icons()).iconImage.material.mainTexture.updateCount);
        Assert.Equal(new Vector3(9, 3, 9), placeable1);
    }

    [Fact]
    public void arrowsSetTheTransitionTimeWhichSlowTransitionsScaleByDistance()
    {
        // Seven presses are expected to reach the 0.1 floor; one DownArrow then adds 0.1.
        for (int i = 0; i < 7; i++) run("key UpArrow");
        Assert.Equal(0.1f, h.gui.lerpTime);
        run("key DownArrow");
        Assert.Equal(0.2f, h.gui.lerpTime, 0.0001f);
        // A slow trip from scene 2 to 0 at 0.2 per scene lasts 0.4 s, 24 frames, so it is still
        // moving after 18 and done after 28.
        run("add", "wait 20", "add", "wait 20", "goto 0 slow", "wait 18");
        Assert.True(h.gui.getIsLerping());
        run("wait 10");
        Assert.Equal(0, scene);
        // A normal transition takes lerpTime alone, 0.2 s or 12 frames, even across two scenes.
        run("goto 2", "wait 12");
        Assert.Equal(2, scene);
        Assert.False(h.gui.getIsLerping());
    }

    [Fact]
    public void stoppingATransitionEasesToTheNearestSceneNeverPastTheLast()
    {
        run("add", "wait 20", "goto 0 slow", "wait 10", "stop", "wait 20");
        Assert.Equal(1, scene);
        run("remove", "stop", "wait 20");
        Assert.Equal(0, scene);
    }

    [Fact]
    public void theMarkerStandsUnderTheSelectedPlaceableAndFollowsIt()
    {
        placeableSelector s = placeableSelector.get;
        run("select 1");
        // The marker stands at the placeable's x and z on the ground, and its line rises by the
        // height, 2.
        Assert.Equal(new Vector3(5, 0, 5), s.transform.position);
        Assert.Equal(new Vector3(0, 2, 0), s.line.GetPosition(0));
        run("move 1 7 4 2");
        Assert.Equal(new Vector3(7, 0, 2), s.transform.position);
        Assert.Equal(new Vector3(0, 4, 0), s.line.GetPosition(0));
        run("select none");
        Assert.False(s.gameObject.activeSelf);
    }

    [Fact]
    public void eachSceneKeepsWhereThePlaceablesStandAndTheWorldFollowsTheTimeline()
    {
        run("add", "wait 20", "move 1 9 3 9", "press 1", "drag 60");
        // Dragging 60 from scene 1 gives time 0.5, and Vector3.Lerp puts the placeable half way
        // between (5, 2, 5) and the (9, 3, 9) kept by scene 1.
        Assert.Equal(new Vector3(7, 2.5f, 7), placeable1);
        run("release", "wait 20");
        Assert.Equal(new Vector3(9, 3, 9), placeable1);
        run("goto 0", "wait 20");
        Assert.Equal(new Vector3(5, 2, 5), placeable1);
    }
}
