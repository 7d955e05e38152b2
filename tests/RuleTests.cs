/*
 * Checks single rules on objects that the test builds itself inside a loaded scene: an enemy's
 * level drops only when it lies in the ray, an enemy keeps going past a waypoint rather than
 * turning back, and a scene shows its lines in turn. Each test drives a rule directly through its
 * method instead of playing a whole job.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules the jobs rest on, on objects made here in a scene of the example.
public class RuleTests {
    [Fact]
    public void CheckHitTakesTheGunLevelOffAnEnemyInTheRayDownToZeroAndSparesOneOutside() {
        Program.Load("Level2");
        Program.Do("next");
        Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
        PolygonCollider2D ray = new GameObject("ray").AddComponent<PolygonCollider2D>();
        ray.transform.position = enemies[0].transform.position;
        // A triangle around the first enemy's position, which serves as the ray.
        ray.points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(0, 1) };
        enemies[0].SetEnemyLevel(4);

        enemies[0].CheckHit(ray, 3);
        // Gun level 3 takes level 4 down to 1; a second hit stops at 0 instead of going negative.
        Assert.Equal(1, enemies[0].enemyLevel);
        enemies[0].CheckHit(ray, 3);
        Assert.Equal(0, enemies[0].enemyLevel);
        enemies[1].CheckHit(ray, 3);
        // The second enemy lies outside the triangle, so it keeps level 1.
        Assert.Equal(1, enemies[1].enemyLevel);
    }

    [Fact]
    public void AnEnemyPatrolsOnAndNeverStraightBackWhileThereIsAnotherWay() {
        Program.Load("Level2");
        // Three waypoints, A, B and C, three units apart on y = 20; the numbers only set the
        // count, and their positions are assigned in the loop.
        Waypoint[] line = new[] { 20, 23, 26 }.Select(x => new GameObject("Waypoint").AddComponent<Waypoint>()).ToArray();
        for (int i = 0; i < 3; i++) {
            line[i].transform.position = new Vector2(20 + 3 * i, 20);
        }
        line[0].connected = new[] { line[1] };
        line[1].connected = new[] { line[0], line[2] };
        line[2].connected = new[] { line[1] };
        // Lets the new objects start before the enemy is spawned on A.
        Program.Do("wait 0.02");
        Enemy enemy = Object.FindObjectOfType<GameController>().SpawnEnemy(1, line[0], 0.3f, Quaternion.identity);

        Program.Do("wait 2.5"); // 125 frames of 0.03: B passed at 100, on towards C
        Assert.InRange(enemy.transform.position.x, 23.5f, 24);
        // 90 degrees is facing east, toward C; after turning back at C the enemy faces west, at
        // 270 degrees.
        Assert.Equal(Quaternion.AngleAxis(90, Vector3.back), enemy.transform.rotation);
        Program.Do("wait 2.5"); // C reached at 200, back towards B, its only way
        Assert.InRange(enemy.transform.position.x, 24.3f, 24.7f);
        Assert.Equal(Quaternion.AngleAxis(270, Vector3.back), enemy.transform.rotation);
    }

    [Fact]
    public void ASceneShowsADialogueLineQuotedThenATutorialLinePlainAndHides() {
        Program.Load("Level1");
        UIController ui = Program.ui;
        ui.Scene(new[] { new Line { lineText = "Hi", isDialogue = true }, new Line { lineText = "Press", isDialogue = false } });
        Assert.Equal("\"Hi\"", ui.textObj.text);
        Assert.Equal(ui.dialogueColour, ui.textObj.color);
        // The scene is not finished while a later line remains, and it becomes finished on its
        // last line.
        Assert.False(ui.FinishedScene());

        ui.NextLine();
        Assert.Equal("Press", ui.textObj.text);
        Assert.Equal(ui.tutorialColour, ui.textObj.color);
        Assert.True(ui.FinishedScene());
        ui.HideTextBox();
        Assert.False(ui.textBox.gameObject.activeSelf);
    }
}
