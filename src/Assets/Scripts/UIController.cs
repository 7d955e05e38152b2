/*
 * Shows scenes made of Line entries in one text box. Scene shows the first line, then the level's
 * NextButton calls FinishedScene and NextLine to step through the rest. It also runs the game over
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    public Image textBox;
    public Text textObj;
    public Canvas gameOverCanvas;
    public Color dialogueColour;
    public Color tutorialColour;

    private Line[] currentScene;
    private int lineCount;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

    }

    public void Scene(Line[] scene) {
        lineCount = 0;
        currentScene = scene;
        // The scene needs at least one line, since index 0 is shown at once.
        ShowLine(currentScene[0]);
    }

    public void ShowLine(Line line) {
        if (line.isDialogue) {
            ShowDialogue(line);
        } else {
            ShowTutorial(currentScene[lineCount]);
        }
    }

    public void ShowDialogue(Line dialogueLine) {
        textBox.gameObject.SetActive(true);
        textObj.color = dialogueColour;
        // Dialogue is wrapped in quote marks and shown in a different colour from tutorial text.
        textObj.text = '"' + dialogueLine.lineText + '"';
    }

    public void ShowTutorial(Line tutorialLine) {
        textBox.gameObject.SetActive(true);
        textObj.color = tutorialColour;
        textObj.text = tutorialLine.lineText;
    }

    public bool FinishedScene() {
        // This advances the index itself, so call it once per step. For two lines, the first call
        // gives 1 < 2 and returns false; the second gives 2 and returns true.
        lineCount++;
        if (lineCount < currentScene.Length) {
            return false;
        } else {
            return true;
        }
    }

    public void HideTextBox() {
        textBox.gameObject.SetActive(false);
    }

    public void NextLine() {
        ShowLine(currentScene[lineCount]);
    }

    public void GameOverScreen() {
        Player player = FindObjectOfType<Player>();
        Destroy(player.gameObject); // destroy everything
        Enemy[] enemies = FindObjectsOfType<Enemy>();
        foreach (Enemy enemy in enemies) {
            Destroy(enemy.gameObject);
        }

        // Level1.Update checks this active canvas to stop its event chain.
        gameOverCanvas.gameObject.SetActive(true); // show the game over screen
    }
}
