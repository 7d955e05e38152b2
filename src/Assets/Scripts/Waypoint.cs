using UnityEngine;

/// <summary>
/// isDialogue selects quoted text in the dialogue colour, otherwise plain text in the tutorial
/// colour.
/// </summary>
public struct Line {
    public string lineText;
    public bool isDialogue;
}
    public class Waypoint : MonoBehaviour {
    public Waypoint[] connected;
    public Vector2 position;

    // Use this for initialization
    void Start () {
        // The position is cached once. A waypoint moved later keeps its old position, and a read
        // before this Start returns zero.
        position = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
