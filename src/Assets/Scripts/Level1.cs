/*
 * Scripts the first level as a numbered chain of events. NextEvent increments eventCount and runs
 * that step: showing dialogue, spawning enemies, or unlocking movement and the gun. Steps advance
 * from several places: NextButton once a dialogue is finished, a one-second coroutine after the
 * first spawn, and checks in Update for door contacts, the office enemy reaching level 0, the four
 * pen enemies being gone, and the exit door. The player moves between the Pen and Office rooms by
 * switching which room object is active and teleporting to fixed coordinates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level1 : MonoBehaviour {
    public UIController UI;
    public GameObject Pen;
    public GameObject Office;
    public BoxCollider2D level2Door;
    public Waypoint monsterWaypoint1;
    public Waypoint[] officeWaypoints;
    public Waypoint[] penWaypoints;
    private GameController controller;
    private Player player;
    private BoxCollider2D officeDoor;
    private BoxCollider2D penDoor;
    private Enemy firstEnemy;
    /// <summary>
    /// Set once the office enemy is devolved. It decides which door is live: the office door
    /// before, the pen door after.
    /// </summary>
    private bool firstEncounterComplete;
    private int eventCount;
    private int enemyCount;
    /// <summary>
    /// Filled by event 9. Update advances once all four compare equal to null, which Unity's
    /// equality also reports for destroyed objects.
    /// </summary>
    private Enemy[] penEnemies = new Enemy[4];
    // Use this for initialization
    void Start () {
        UI = FindObjectOfType<UIController>();
        player = FindObjectOfType<Player>();
        controller = FindObjectOfType<GameController>();
        // Each door is looked up by name as a child of the room it leads out of, so both room
        // objects must hold those children.
        officeDoor = Pen.transform.FindChild("Door (Office)").GetComponent<BoxCollider2D>();
        penDoor = Office.transform.FindChild("Door (Pen)").GetComponent<BoxCollider2D>();
        NextEvent();
    }

	// Update is called once per frame
	void Update () {
        if (!UI.gameOverCanvas.gameObject.activeSelf) { // once the game over screen has been displayed, stop updating the level
            // Entering the office works only before the first encounter. At this point the only
            // enemy this script has spawned is the large one from event 2, and NextEvent then runs
            // event 5, which spawns the office enemy.
            if (player.GetComponent<BoxCollider2D>().bounds.Intersects(officeDoor.bounds) && !firstEncounterComplete) {
                player.transform.position = new Vector2(-4.6f, -0.8f);
                Pen.SetActive(false);
                Office.SetActive(true);

                Enemy firstMonster = FindObjectOfType<Enemy>(); //get rid of the first monster when entering office
                Destroy(firstMonster.gameObject);

                NextEvent();
            }

            // This runs once: setting the flag stops repeats and also switches the door rules, and
            // event 7 shows the follow-up dialogue.
            if (firstEnemy && (firstEnemy.enemyLevel == 0) && !firstEncounterComplete) {
                firstEncounterComplete = true;
                NextEvent();
            }

            if (player.GetComponent<BoxCollider2D>().bounds.Intersects(penDoor.bounds) && firstEncounterComplete) {
                UI.HideTextBox();
                // Office.activeSelf makes the return happen only once, since the pen is active
                // afterwards. It normally moves the chain from event 8 to event 9, which fills the
                // pen with four enemies and an ammo pickup.
                if (Office.activeSelf) {
                    if (firstEncounterComplete) { // if the new enemy has been killed, go back to the pen
                        player.transform.position = new Vector2(6.6f, -0.8f);
                        Office.SetActive(false);
                        Pen.SetActive(true);
                        NextEvent();
                    } else {
                        Line[] scene;
                        scene = new Line[1];
                        scene[0] = new Line();
                        scene[0].isDialogue = true;
                        scene[0].lineText = "<line about not going back into the room>";
                        UI.Scene(scene);
                    }
                }
            }

            // Event 10's dialogue follows once the pen is cleared.
            if ((eventCount == 9) && (penEnemies[0] == null) && (penEnemies[1] == null) && (penEnemies[2] == null) && (penEnemies[3] == null)) {
                NextEvent();
            }

            // The exit door loads Level2 only from event 11, which is reached by dismissing event
            // 10's line.
            if (eventCount == 11) {
                if (player.GetComponent<BoxCollider2D>().bounds.Intersects(level2Door.bounds)) {
                    SceneManager.LoadScene("Level2");
                }
            }
        }
    }

    /// <summary>
    /// Cases 8 and 11 do nothing; they are waiting states until a door contact in Update moves the
    /// chain on.
    /// </summary>
    public void NextEvent() {
        eventCount++;
        switch(eventCount) {
            case 1: // enter pen
                Line[] scene;
                scene = new Line[1];
                scene[0] = new Line();
                scene[0].isDialogue = true;
                scene[0].lineText = "This is – this is just, just absolute bullcrap. I mean.. I mean a guy, he can’t just leave his experiments for for, *brrp*, five minutes these days. They’re -- they’re ungrateful, that’s what, *brrp*…";
                UI.Scene(scene);
                
                break;
            case 2: // spawn the large enemy
                // The large enemy's component is disabled, so its Update never moves it. The
                // coroutine moves on to event 3 one second later.
                Enemy firstMonster = controller.SpawnEnemy(4, monsterWaypoint1, 0.4f, Quaternion.AngleAxis(0, Vector3.back));
                firstMonster.enabled = false;
                StartCoroutine(EventDelay(1));
                break;
            case 3:
                Line[] scene3;
                scene3 = new Line[1];
                scene3[0] = new Line();
                scene3[0].isDialogue = true;
                scene3[0].lineText = "Oh great, it's Gary. Excuse me a sec while I go to my office to get the world's smallest violin so you can try and mate with it or something.";
                UI.Scene(scene3);
                break;
            case 4: // the player can now leave the pen
                player.moveEnabled = true;
                break;
            case 5: // spawn the small enemy
                // Movement is locked while the two-line tutorial shows. Event 6 restores it, along
                // with the gun, after the player clicks through.
                player.moveEnabled = false;
                firstEnemy = controller.SpawnEnemy(1, officeWaypoints[0], 0.4f, Quaternion.AngleAxis(0, Vector3.back));
                Line[] scene4;
                scene4 = new Line[2];
                scene4[0] = new Line();
                scene4[0].isDialogue = true;
                scene4[0].lineText = "Note to self: always carry gun that devolves lame has-beens into actual evolutionary has-beens. Also: get more diet cokes.";
                scene4[1] = new Line();
                scene4[1].isDialogue = false;
                scene4[1].lineText = "Pick up the ammo or hold the right mouse button to charge your devolution ray. Hold the ray over the enemy and click to devolve them";
                UI.Scene(scene4);
                break;
            case 6:
                player.moveEnabled = true;
                player.gunEnabled = true;
                break;
            case 7:
                Line[] scene7;
                scene7 = new Line[2];
                scene7[0] = new Line();
                scene7[0].isDialogue = false;
                scene7[0].lineText = "Now that your subject is a worm, you can pick him up for extra charge.";
                scene7[1] = new Line();
                scene7[1].isDialogue = true;
                scene7[1].lineText = "Aha! Take that, Gary. OK. Got to find some more of my colleagues and get ‘em back in their cages.";
                UI.Scene(scene7);
                break;
            case 8:
                break;
            case 9: // spawn the small enemy
                // This uses penWaypoints indices 0, 1, 4 and 6, so the array needs at least seven
                // entries.
                penEnemies[0] = controller.SpawnEnemy(1, penWaypoints[0], 0.4f, Quaternion.AngleAxis(0, Vector3.back));
                penEnemies[1] = controller.SpawnEnemy(1, penWaypoints[1], 0.4f, Quaternion.AngleAxis(0, Vector3.back));
                penEnemies[2] = controller.SpawnEnemy(1, penWaypoints[4], 0.4f, Quaternion.AngleAxis(0, Vector3.back));
                penEnemies[3] = controller.SpawnEnemy(1, penWaypoints[6], 0.4f, Quaternion.AngleAxis(0, Vector3.back));
                controller.SpawnAmmo(new Vector2(5, 2));
                break;
            case 10:
                Line[] scene10;
                scene10 = new Line[1];
                scene10[0] = new Line();
                scene10[0].isDialogue = true;
                scene10[0].lineText = "Haha, hah -- I guess, I guess, *brrp*, you won’t be buying that condo after all, Professor Harris.";
                UI.Scene(scene10);
                break;
            case 11: // enter the next level
                break;
            case 12:
                break;
        }
    }

    /// <summary>
    /// FinishedScene advances the UI's line index itself. So each press either shows the next line
    /// or, after the last one, hides the box and runs the next event.
    /// </summary>
    public void NextButton() {
        if (UI.FinishedScene()) {
            UI.HideTextBox();
            NextEvent();
        } else {
            UI.NextLine();
        }
    }

    IEnumerator EventDelay(int seconds) {
        yield return new WaitForSeconds(seconds);
        NextEvent();
    }

    /// <summary>
    /// Reloading the scene runs Start again, so the chain restarts from event 1.
    /// </summary>
    public void GameOver() {
        SceneManager.LoadScene("Level1");
    }
}
