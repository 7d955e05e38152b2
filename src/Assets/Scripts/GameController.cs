/*
 * Spawns enemies and ammo from prefabs and turns a fire click into hit checks on every active
 * enemy. It also forwards enemy kills to Level2's counter when levelCount is 2.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
    public Sprite[] enemySprites;
    public GameObject enemyPrefab;
    public GameObject ammoPrefab;
    private float lastSpawn;
    public float spawnGap;
    public Waypoint[] waypoints;
    public Player player;
    public Enemy[] enemies;
    public int levelCount; // used to keep track of the enemy counter on level2
    public AudioSource source;

    // Use this for initialization
    void Start () {
        lastSpawn = Time.time;
        enemies = FindObjectsOfType<Enemy>();
    }
	
	// Update is called once per frame
	void Update () {

        // Firing needs at least one whole charge level. The list is refreshed because enemies are
        // spawned and destroyed after Start. The float gunLevel is truncated, so a charge of 3.6
        // lowers each hit enemy by 3.
        if (Input.GetButtonDown("Fire1") && (player.gunLevel >= 1)) {
            PolygonCollider2D ray = player.FireGun();
            enemies = FindObjectsOfType<Enemy>();
            foreach (Enemy enemy in enemies) {
                if (enemy.gameObject.activeSelf) { 
                    enemy.CheckHit(ray, (int)player.gunLevel);
                }
            }
        }

        if (Input.GetButtonDown("Cancel")) { // quit the game on pressing escape
            Application.Quit();
        }
    }

    public Enemy SpawnEnemy(int level, Waypoint spawnPoint, float scale, Quaternion rotation) {
        GameObject enemy = Instantiate(enemyPrefab, spawnPoint.position, rotation);
        enemy.transform.localScale = Vector2.one * scale;

        // startWp must be set before the Enemy's Start runs, because Start moves the enemy to that
        // waypoint.
        enemy.GetComponent<Enemy>().startWp = spawnPoint;
        enemy.GetComponent<Enemy>().SetEnemyLevel(level);

        return enemy.GetComponent<Enemy>();
    }

    public GameObject SpawnAmmo(Vector2 spawnPoint) {
        GameObject ammo = Instantiate(ammoPrefab, spawnPoint, Quaternion.identity);
        return ammo;
    }

    public void decrementEnemyCount() {
        // levelCount is set to 2 by Level2.Start. In any other level, kills are not counted.
        if (levelCount == 2) { FindObjectOfType<Level2>().enemyCount--; }
    }
}
