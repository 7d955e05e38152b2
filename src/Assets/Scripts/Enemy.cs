/*
 * Moves an enemy along a graph of Waypoint nodes, one connected node at a time, turns it to face
 * its travel direction, and holds the level that the player's ray lowers. GameController spawns
 * it, sets its start waypoint and level, and passes each shot to CheckHit, which lowers the level
 * and sends it to the Animator.
 */
using System;
using UnityEngine;

public class Enemy : MonoBehaviour {
    public GameController controller;
    public Player player;
    public Sprite[] sprites;
    public Waypoint startWp;

    public float rayDepleteSpeed;
    public float levelDepleteSpeed;
    public float moveSpeed;
    public float enemyLevel;
    private int inRayLevel;

    private Vector2 targetVect;

    private Waypoint endWp;
    private Waypoint lastWp;

    private BoxCollider2D coll;
    private Rigidbody2D body;
    private Animator animator;

    // Use this for initialization
    void Start () {
        coll = GetComponent<BoxCollider2D>();
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        if (controller == null) {
            controller = FindObjectOfType<GameController>();
        }
        if (player == null) {
            player = FindObjectOfType<Player>();
        }

        sprites = controller.enemySprites;
        inRayLevel = 0;

        transform.position = startWp.position;

        endWp = startWp;
    }
	
	// Update is called once per frame
	void Update () {
        // Once the enemy is within one step of its target, it advances one edge. A waypoint with
        // no connections ends the walk there. On the first frame endWp is still the spawn point,
        // so a first target is chosen at once.
        if ((Vector2.Distance(transform.position, endWp.position) < moveSpeed) && (endWp.connected.Length > 0)) {
            lastWp = startWp;
            startWp = endWp;
            endWp = ChooseNewWaypoint(startWp);
            targetVect = endWp.position - startWp.position;
        }
        transform.position = Vector2.MoveTowards(transform.position, endWp.position, moveSpeed);
        // Quarter turns about Vector3.back follow the larger component of targetVect. While
        // targetVect is still zero, the else branch gives 180.
        if (Mathf.Abs(targetVect.x) > Mathf.Abs(targetVect.y)) {
            if (targetVect.x > 0) {
                transform.rotation = Quaternion.AngleAxis(90, Vector3.back);
            } else {
                transform.rotation = Quaternion.AngleAxis(270, Vector3.back);
            }
        } else {
            if (targetVect.y > 0) {
                transform.rotation = Quaternion.AngleAxis(0, Vector3.back);
            } else {
                transform.rotation = Quaternion.AngleAxis(180, Vector3.back);
            }
        }
    }

    public void SetEnemyLevel(float level) {
        enemyLevel = level;
        // The Animator is fetched here because SpawnEnemy calls this right after Instantiate,
        // before Start has run.
        if (!animator) {
            animator = GetComponent<Animator>();
        }
        animator.SetInteger("level", (int)level);
    }

    Waypoint ChooseNewWaypoint(Waypoint start) {
        int random = UnityEngine.Random.Range(0, start.connected.Length);
        // This avoids walking straight back unless that is the only way. For example, with three
        // links, a roll of 2 that lands on lastWp becomes (2+1)%3 = 0.
        if ((start.connected[random] == lastWp) && (start.connected.Length > 1)) {
            random = (random + 1) % start.connected.Length;
        }
        return start.connected[random];
    }

    public void CheckHit(PolygonCollider2D rayCollider, int gunLevel) {
        // Bounds.Intersects compares axis-aligned boxes, so the ray polygon's shape is only
        // approximated. A level 4 enemy hit at gun level 3 drops to 1, and any excess clamps at 0.
        if (rayCollider.bounds.Intersects(coll.bounds)) {
            enemyLevel -= gunLevel;
            if (enemyLevel < 0) { enemyLevel = 0; }
            SetEnemyLevel(enemyLevel);
        }
    }
}
