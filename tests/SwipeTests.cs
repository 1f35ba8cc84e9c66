/*
 * Drags the tile carousel of the one-person layout and the tile column of the three-person layout.
 * Each test checks that the panel follows the drag along its own axis only, that tiles wrap round,
 * and that the panel then snaps a tile to the centre. It also checks that a category with a single
 * tile does not move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SwipeTests : WallTest
{
    public SwipeTests(Broker broker) : base(broker)
    {
        Load("Science");
    }

    static void Drag(string name, float dx, float dy)
    {
        // The first word of an object's line in the show output is its handle for the host's drag
        // command.
        Program.Command("drag " + Line(name).Trim().Split(' ')[0] + " " + dx + " " + dy);
    }

    /// <summary>
    /// Gives the smallest distance between a tile and the centre along the given axis (0 for x, 1
    /// for y), adding the panel's offset to each tile's position.
    /// </summary>
    static float Centred(RectTransform panel, List<RectTransform> tiles, int axis)
    {
        return tiles.Min(tile => Math.Abs(panel.anchoredPosition[axis] + tile.anchoredPosition[axis]));
    }

    [Fact]
    public void CarouselFollowsTheDragWrapsAndSnaps()
    {
        Click("ChangeMod_One");
        RectTransform panel = (RectTransform)wall._MoviePos_One_Ctrl[0].MainButton_One.transform;
        List<RectTransform> tiles = wall._MoviePos_One_Ctrl[0].Video_One;
        Drag("MovieImage_One(Clone)", -600, 40);
        // The 40 units of vertical movement are dropped, because the carousel moves on x only.
        Assert.Equal(new Vector2(-600, 0), panel.anchoredPosition);
        Frames(() => Centred(panel, tiles, 0) < 1);
        // After the snap, the first tile has wrapped to x = 1820 and the panel rests near -910.
        Assert.Equal(1820, tiles[0].anchoredPosition.x);
        Assert.InRange(panel.anchoredPosition.x, -911, -909);

        Click("MainButton(Clone)", 1);
        Drag("MovieImage_One(Clone)", -600, 0);
        Run(0.2);
        Assert.Contains("at (-910, 2)", Line("MovieImage_One(Clone)"));
        Assert.Contains("MovieGroup_Pos at (910, 0)", Show());
    }

    [Fact]
    public void ColumnFollowsTheDragWrapsAndSnaps()
    {
        RectTransform panel = (RectTransform)wall.moviePos[0].Group_pos[0];
        List<RectTransform> tiles = wall.movieVidoe[0].MovieVidoe[0].MovieVidoe_Rect;
        Assert.Equal(290, panel.anchoredPosition.y);
        Drag("MovieImage(Clone)", 50, 400);
        // Starting from 290, a vertical drag of 400 leaves the panel at 690, and the 50 units
        // across are dropped.
        Assert.Equal(new Vector2(0, 690), panel.anchoredPosition);
        Frames(() => Centred(panel, tiles, 1) < 1);
        // After the snap, the first tile has wrapped to y = -870 and the panel rests near 580.
        Assert.Equal(-870, tiles[0].anchoredPosition.y);
        Assert.InRange(panel.anchoredPosition.y, 579, 581);

        Click("MainButton(Clone)", 1);
        Drag("MovieImage(Clone)", 0, 400);
        Run(0.2);
        // With one tile, the column has no position to move.
        Assert.DoesNotContain(" at ", Line("MovieImage(Clone)"));
    }
}
