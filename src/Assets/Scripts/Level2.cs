/*
 * Runs the second level as alternating dialogue and enemy waves, stepped by NextEvent. Start sets
 * GameController.levelCount to 2, so each enemy the player eats decrements enemyCount here; when
 * it reaches 0, Update runs the next event. Dialogue steps set enemyCount to -1 so Update cannot
 * advance while text is on screen. NextButton advances those steps instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level2 : MonoBehaviour {
    private int eventCount;
    public int enemyCount;
    public Waypoint[] waypoints;
    public Player player;
    public UIController UI;
    public GameController controller;
    // Use this for initialization
    void Start () {
        controller = FindObjectOfType<GameController>();
        UI = FindObjectOfType<UIController>();
        player = FindObjectOfType<Player>();
        controller.levelCount = 2;
        NextEvent();
    }
	
	// Update is called once per frame
	void Update () {
		// This is checked every frame, so each wave step must set enemyCount to exactly the number
		// it spawns: 4, then 2+4 = 6, 4+4+2 = 10, 2+4+4+2 = 12 and finally 1.
		if (enemyCount == 0) {
            NextEvent();
        }
    }

    public void NextEvent() {
        eventCount++;
        switch (eventCount) {
            case 1:
                // Without this, the default of 0 would make Update skip past the opening line on
                // the first frame.
                enemyCount = -1; // unused
                Line[] scene;
                scene = new Line[1];
                scene[0] = new Line();
                scene[0].isDialogue = true;
                scene[0].lineText = "Christ.This is like my thirtieth birthday party all over again.";
                UI.Scene(scene);
                break;
            case 2:
                player.moveEnabled = true;
                player.gunEnabled = true;
                enemyCount = 4;
                // The first wave uses fixed waypoints 0, 2, 22 and 26. Later waves pick their
                // positions through SpawnEnemies.
                controller.SpawnEnemy(1, waypoints[0], 0.3f, Quaternion.identity);
                controller.SpawnEnemy(1, waypoints[2], 0.3f, Quaternion.identity);
                controller.SpawnEnemy(1, waypoints[22], 0.3f, Quaternion.identity);
                controller.SpawnEnemy(1, waypoints[26], 0.3f, Quaternion.identity);
                break;
            case 3:
                enemyCount = 6;
                SpawnEnemies(1, 2);
                SpawnEnemies(2, 4);
                break;
            case 4:
                enemyCount = -1; // unused
                Line[] scene2;
                scene2 = new Line[2];
                scene2[0] = new Line();
                scene2[0].isDialogue = true;
                scene2[0].lineText = "Haha, look at me, haha, *brrp*, look at, look at all the zany creatures I’m horribly altering.";
                scene2[1] = new Line();
                scene2[1].isDialogue = false;
                scene2[1].lineText = "A stronger ray can take enemies back through more than one evolutionary stage";
                UI.Scene(scene2);
                break;
            case 5:
                enemyCount = 10;
                SpawnEnemies(1, 4);
                SpawnEnemies(2, 4);
                SpawnEnemies(3, 2);
                break;
            case 6:
                enemyCount = 12;
                SpawnEnemies(1, 2);
                SpawnEnemies(2, 4);
                SpawnEnemies(3, 4);
                SpawnEnemies(4, 2);
                break;
            case 7:
                enemyCount = -1; // unused
                Line[] scene7;
                scene7 = new Line[1];
                scene7[0] = new Line();
                scene7[0].isDialogue = true;
                scene7[0].lineText = "Oh, great. It’s the drama queen. I’m real -- *brrp* -- I’m really scared. ";
                UI.Scene(scene7);
                break;
            case 8:
                enemyCount = 1;
                SpawnEnemies(10, 1);
                break;
            case 9:
                enemyCount = -1; // unused
                Line[] scene9;
                scene9 = new Line[1];
                scene9[0] = new Line();
                scene9[0].isDialogue = true;
                scene9[0].lineText = "Ok Mum, let's get you back in your cage";
                UI.Scene(scene9);
                break;
            case 10:
                break;

        }
    }

    /// <summary>
    /// Each press either shows the next line or, once FinishedScene reports the end, hides the box
    /// and runs the next event.
    /// </summary>
    public void NextButton() {
        if (UI.FinishedScene()) {
            UI.HideTextBox();
            NextEvent();
        } else {
            UI.NextLine();
        }
    }

    public void SpawnEnemies(int level, int quantity) {
        int chosenNumber; // the number of the waypoint
        bool chosen = false; // whether a waypoint has been decided

        // For each enemy, a random start index from 0 to 26 is walked forward cyclically until a
        // waypoint more than 6 units from the player turns up. For example, if 25 and 26 are too
        // close, 0 is tried next. The loop ends only if such a waypoint exists among the first 27.
        for (int i = 0; i < quantity; i++) {

            chosen = false;

            chosenNumber = UnityEngine.Random.Range(0, 27);
            while(!chosen) { // find a waypoint
                if (Vector2.Distance(waypoints[chosenNumber].position, player.transform.position) > 6) { // make sure it's not too close
                    controller.SpawnEnemy(level, waypoints[chosenNumber], 0.3f, Quaternion.identity);
                    chosen = true;
                } else { // if it is too close, try a different waypoint
                    chosenNumber = (chosenNumber + 1) % 27;
                }
            }
        }
    }

    /// <summary>
    /// Reloading restarts at event 1 with a fresh enemy count.
    /// </summary>
    public void GameOver() {
        SceneManager.LoadScene("Level2");
    }
}
