/*
 * Plays each job of the game end to end by loading one of the example's scenes through
 * `Program.Load` and driving it with text commands through `Program.Do`, then asserting on what is
 * found in the scene. The static helpers re-query the scene on every access, so they see objects
 * created or destroyed by earlier commands. `PickUpAll` and `Wave` build on `Levels` to clear a
 * whole wave of enemies and report the enemy levels of the wave that follows. This lets the later
 * tests follow a level's waves and dialogue in order.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One test a job of the game, played through the example's scenes with its commands.
public class JobTests {
    static Player player => Object.FindObjectOfType<Player>();
    static Enemy[] enemies => Object.FindObjectsOfType<Enemy>();
    /// <summary>
    /// Null while the text box is hidden, so `Assert.Null(text)` checks that the box is closed
    /// rather than that it shows empty text.
    /// </summary>
    static string text => Program.ui.textBox.gameObject.activeSelf ? Program.ui.textObj.text : null;

    /// <summary>
    /// Runs the commands one at a time, in the given order.
    /// </summary>
    static void Play(params string[] commands) {
        foreach (string command in commands) {
            Program.Do(command);
        }
    }

    static float[] Levels() {
        // Sorted ascending, so that assertions compare the levels as a set of counts regardless of
        // the order in which Unity finds the enemies.
        return enemies.Select(e => e.enemyLevel).OrderBy(level => level).ToArray();
    }

    // Devolves every enemy and puts the player onto each in turn, as if he walked there.
    static void PickUpAll() {
        // Snapshots the enemies first; the `Where` below is evaluated lazily, so an enemy that is
        // already destroyed when its turn comes is skipped through Unity's destroyed-object check.
        Enemy[] all = enemies;
        foreach (Enemy enemy in all) {
            // Level 0 makes touching an enemy pick it up instead of ending the game, as the worm
            // test below shows.
            enemy.SetEnemyLevel(0);
        }
        foreach (Enemy enemy in all.Where(e => e)) {
            player.transform.position = enemy.transform.position;
            Play("wait 0.02");
        }
    }

    // Clears a wave; returns the levels of the next, each placed more than 6 units from the player.
    static float[] Wave() {
        PickUpAll();
        // Every enemy of the next wave must spawn more than 6 units from the player's last
        // position.
        Assert.All(enemies, e => Assert.True(Vector2.Distance(e.transform.position, player.transform.position) > 6));
        return Levels();
    }

    [Fact]
    public void StartLoadsLevel1AndItsIntro() {
        Program.Load("StartScreen");
        Play("start");
        Assert.NotNull(Object.FindObjectOfType<Level1>());
        // Starts with a quote mark because dialogue lines are shown wrapped in quotes.
        Assert.StartsWith("\"This is", text);
    }

    [Fact]
    public void NextOnTheLastLineHidesTheBoxAndRunsTheNextEvent() {
        Program.Load("Level1");
        Assert.Equal(Program.ui.dialogueColour, Program.ui.textObj.color);
        Play("next");
        Assert.Null(text);
        // The event after the last line leaves exactly one enemy, at level 4.
        Assert.Equal(4, enemies.Single().enemyLevel);
    }

    [Fact]
    public void ArrowKeysMoveThePlayerOnlyWhileEnabledAndTurnHim() {
        Program.Load("Level2");
        Play("move 1 0 0.2");
        // Movement is ignored until the intro is dismissed, so x stays at 0.
        Assert.Equal(0, player.transform.position.x);
        Play("next", "charge 0.64", "move -1 0 0.2");
        // Moving left for 0.2 seconds covers 1 unit, a speed of 5 units per second.
        Assert.Equal(-1, player.transform.position.x, 3);
        Assert.True(player.GetComponent<Animator>().GetBool("moving"));
        // Facing left gives direction 3 with the sprite flipped; facing up gives direction 1
        // unflipped, and the ray is moved to a different local offset for each facing.
        Assert.Equal(3, player.GetComponent<Animator>().GetInteger("direction"));
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(new Vector3(-2.04f, 1.9f), player.ray.transform.localPosition);
        Play("move 0 1 0.1");
        Assert.Equal(1, player.GetComponent<Animator>().GetInteger("direction"));
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(new Vector3(1.22f, 6.35f), player.ray.transform.localPosition);
    }

    [Fact]
    public void ChargingAndAmmoRaiseTheGunBelowFiveAndShowTheAimedRay() {
        Program.Load("Level2");
        Play("next");
        // Holding the right mouse button directly charges the gun for as long as it is held.
        Input.mouseHeld[1] = true;
        Play("wait 0.64");
        Assert.True(player.gunChargeSource.isPlaying);
        Input.mouseHeld[1] = false;
        Play("aim 0.408 0");
        Assert.False(player.gunChargeSource.isPlaying);
        // 0.64 seconds of charge gives gun level 1, which shows the first ray.
        Assert.Equal(1, player.gunLevel);
        Assert.True(player.rays[0].activeSelf);
        Bounds beam = player.rays[0].GetComponent<PolygonCollider2D>().bounds;
        Assert.Equal(-4.62f, beam.max.y, 2);
        Assert.True(beam.max.x < 0.7f);

        GameController controller = Object.FindObjectOfType<GameController>();
        controller.SpawnAmmo(player.transform.position);
        Play("wait 0.02");
        Assert.Equal(2, player.gunLevel);
        // Picking up the ammo removes its Ammo-tagged collider from the scene.
        Assert.DoesNotContain(Object.FindObjectsOfType<BoxCollider2D>(), c => c.gameObject.tag == "Ammo");
        Play("charge 3");
        // Three more seconds of charge takes the level from 2 only to 4.
        Assert.Equal(4, player.gunLevel);
        controller.SpawnAmmo(player.transform.position);
        Play("wait 0.02");
        // Ammo collected at level 4 leaves the gun at 4.99, below 5, and the fourth ray is shown.
        Assert.Equal(4.99f, player.gunLevel);
        Assert.True(player.rays[3].activeSelf);
    }

    [Fact]
    public void FiringDevolvesTheEnemiesInTheRayForASecond() {
        Program.Load("Level2");
        Play("next", "charge 0.64");
        Enemy target = enemies[0];
        // The target is moved onto the point that is aimed at, so it is certain to lie in the ray.
        target.transform.position = new Vector2(2.5f, -7.6f);
        Play("aim 2.5 -7.6", "fire");
        Assert.Equal(0, target.enemyLevel);
        Assert.Equal(0, target.GetComponent<Animator>().GetInteger("level"));
        // With gun level 1, the target drops from 1 to 0, while the enemies outside the ray keep
        // level 1.
        Assert.All(enemies.Skip(1), e => Assert.Equal(1, e.enemyLevel));
        Assert.True(player.gunShotSource.isPlaying);
        SpriteRenderer beam = player.ray.GetComponent<SpriteRenderer>();
        Assert.Equal(Color.red, beam.color);
        Play("wait 1");
        Assert.Equal(Color.white, beam.color);
        // After one second the beam is white again and the charge has been spent.
        Assert.Equal(0, player.gunLevel);
    }

    [Fact]
    public void AnEnemyWalksFromItsWaypointTowardAJoinedOneFacingItsWay() {
        Program.Load("Level2");
        Play("next", "wait 1");
        Enemy enemy = enemies[0]; // from waypoint 0 at (-12, -3), joined to (-9, -3) and (-12, 0)
        Vector3 walked = enemy.transform.position - new Vector3(-12, -3);
        // The enemy has walked 51 steps of 0.03 units, which is 1.53 units.
        Assert.Equal(51 * 0.03f, walked.magnitude, 3);
        Assert.True(walked.x == 0 || Math.Abs(walked.y) < 0.001f);
        // Walking east toward (-9, -3) must turn the enemy 90 degrees; walking north toward (-12,
        // 0) leaves it unrotated.
        Assert.Equal(Quaternion.AngleAxis(walked.x > 0 ? 90 : 0, Vector3.back), enemy.transform.rotation);
    }

    [Fact]
    public void TouchingAWormPicksItUpAndTouchingAnyOtherEndsTheGame() {
        Program.Load("Level2");
        Play("next");
        Enemy worm = enemies[0];
        worm.SetEnemyLevel(0);
        player.transform.position = worm.transform.position;
        Play("wait 0.02");
        // Uses Unity's destroyed-object check: the worm was removed when it was picked up.
        Assert.False(worm);
        Assert.True(player.enemyDeathSource.isPlaying);
        Assert.Equal(1, player.gunLevel);
        // One of the wave's four enemies is gone, so three remain.
        Assert.Equal(3, Object.FindObjectOfType<Level2>().enemyCount);

        player.transform.position = enemies[0].transform.position;
        Play("wait 0.02");
        // Touching an enemy that is still at level 1 destroys the player and every enemy, and
        // shows the game-over canvas.
        Assert.Null(player);
        Assert.Empty(enemies);
        Assert.True(Program.ui.gameOverCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void RetryLoadsTheLevelAgainFromItsStart() {
        Program.Load("Level1");
        Play("next", "wait 1", "next", "move 0 1 1"); // into Gary
        Assert.True(Program.ui.gameOverCanvas.gameObject.activeSelf);
        Play("retry");
        Assert.StartsWith("\"This is", text);
        // Retry puts the player back at the start position, and no enemy exists until the intro is
        // advanced.
        Assert.Equal(new Vector3(10, -0.8f), player.transform.position);
        Assert.Empty(enemies);
    }

    [Fact]
    public void Level1PlaysItsStoryFromPenToOfficeAndBackToTheDoorOfLevel2() {
        Program.Load("Level1");
        Level1 level1 = Object.FindObjectOfType<Level1>();
        Play("next");
        Enemy gary = enemies.Single();
        Assert.False(gary.enabled);
        // The next line appears only after a full second: it is not yet shown at 0.9 seconds.
        Play("wait 0.9");
        Assert.Null(text);
        Play("wait 0.1");
        Assert.StartsWith("\"Oh great, it's Gary", text);

        Play("next", "move -1 0 1");
        Assert.Equal(new Vector3(-4.6f, -0.8f), player.transform.position);
        Assert.False(gary);
        Enemy first = enemies.Single();
        Assert.Equal(1, first.enemyLevel);
        Assert.StartsWith("\"Note to self", text);
        Play("next");
        Assert.StartsWith("Pick up the ammo", text);
        Play("next", "charge 1.28");
        Vector3 at = first.transform.position;
        // Formatted invariantly so that the coordinates always use a dot as the decimal separator,
        // whatever the machine's culture.
        Play(FormattableString.Invariant($"aim {at.x} {at.y}"), "fire");
        Assert.StartsWith("Now that your subject is a worm", text);
        Play("next");
        Assert.StartsWith("\"Aha!", text);

        Play("next");
        player.transform.position = new Vector2(-4.2f, -0.8f); // beside the pen door
        Play("wait 0.02");
        // Touching the pen door moves the player to (6.6, -0.8).
        Assert.Equal(new Vector3(6.6f, -0.8f), player.transform.position);
        Enemy[] pen = enemies.Where(e => e.enemyLevel == 1).ToArray();
        // The pen enemies start at pen waypoints 0, 1, 4 and 6, in the order the scene finds them.
        Assert.Equal(new[] { 0, 1, 4, 6 }, pen.Select(e => Array.IndexOf(level1.penWaypoints, e.startWp)));
        Assert.Equal(new Vector3(5, 2), Object.FindObjectsOfType<BoxCollider2D>().Single(c => c.gameObject.tag == "Ammo").transform.position);
        PickUpAll();
        Assert.StartsWith("\"Haha, hah", text);

        Play("next");
        player.transform.position = level1.level2Door.transform.position;
        Play("wait 0.02");
        Assert.NotNull(Object.FindObjectOfType<Level2>());
    }

    [Fact]
    public void Level2SendsItsWavesEachWhenTheLastIsCleared() {
        Program.Load("Level2");
        Assert.StartsWith("\"Christ", text);
        Play("next");
        Level2 level2 = Object.FindObjectOfType<Level2>();
        // The first wave starts at waypoints 0, 2, 22 and 26.
        Assert.Equal(new[] { 0, 2, 22, 26 }, enemies.Select(e => Array.IndexOf(level2.waypoints, e.startWp)));
        Assert.Equal(new float[] { 1, 1, 1, 1 }, Levels());
        Assert.Equal(new float[] { 1, 1, 2, 2, 2, 2 }, Wave());
        // An empty result means no further wave was spawned, and dialogue follows instead.
        Assert.Empty(Wave());
        Assert.StartsWith("\"Haha, look at me", text);
        Play("next", "next");
        Assert.Equal(new float[] { 1, 1, 1, 1, 2, 2, 2, 2, 3, 3 }, Levels());
        Assert.Equal(new float[] { 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4 }, Wave());
        Assert.Empty(Wave());
        Assert.StartsWith("\"Oh, great", text);
        Play("next");
        // The last wave is a single enemy at level 10.
        Assert.Equal(new float[] { 10 }, Levels());
        Assert.Empty(Wave());
        Assert.Equal("\"Ok Mum, let's get you back in your cage\"", text);
    }

    [Fact]
    public void EscapeQuits() {
        Program.Load("Level1");
        Play("quit");
        Assert.True(Application.hasQuit);
        // Resets the flag so that later tests start with it false.
        Application.hasQuit = false;
    }
}
