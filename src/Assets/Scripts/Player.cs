/*
 * Controls the player. Each frame it reads movement and aim, charges a gun level with the right
 * mouse button, and keeps one of four ray child objects active to match that level. GameController
 * calls FireGun on a click and tests the returned collider against enemies; one second later the
 * ray is reset and the charge drops to 0. Touching an enemy ends the game if its level is 1 or
 * more, and otherwise eats it for extra charge. Ammo pickups add one level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    private Vector3 moveVect;
    public Vector3 mousePos;
    public float moveSpeed;
    public GameObject[] rays;
    /// <summary>
    /// Fractional charge. Its whole part picks the ray and the damage, and below 1 no ray is shown.
    /// </summary>
    public float gunLevel;
    public float chargeBoost;
    public float chargeSpeed;
    public GameObject ray;
    private Vector2 direction;
    private float angle;
    public Camera cam;
    private Animator animator;
    private SpriteRenderer render;
    private Vector2 rayPosition;
    public bool moveEnabled;
    public bool gunEnabled;
    private UIController UI;
    private GameController controller;
    public AudioSource gunShotSource;
    public AudioSource gunChargeSource;
    public AudioSource enemyDeathSource;

    // Use this for initialization
    void Start () {
        animator = GetComponent<Animator>();
        render = GetComponent<SpriteRenderer>();
        UI = FindObjectOfType<UIController>();
        controller = FindObjectOfType<GameController>();

        rays = new GameObject[4];
        // Child order matters: rays[n] is shown for whole gun level n+1.
        rays[0] = transform.FindChild("ray1").gameObject;
        rays[1] = transform.FindChild("ray2").gameObject;
        rays[2] = transform.FindChild("ray3").gameObject;
        rays[3] = transform.FindChild("ray4").gameObject;

        foreach (GameObject ray in rays) {
            ray.SetActive(false);
        }

        SetRayLevel(0);
    }
	
	// Update is called once per frame
	void Update () {
        // Charging adds chargeSpeed each frame only while the charge is below 4. Pickups can push
        // it higher, and values of 5 or more are pulled back to 4.99, so the whole part still
        // indexes rays[3].
        if (Input.GetMouseButton(1) && (gunLevel < 4) && gunEnabled) {
            // charge gun
            if (!gunChargeSource.isPlaying) {
                gunChargeSource.Play();
            }

            gunLevel += chargeSpeed;
        }

        if (Input.GetMouseButtonUp(1)) {
            if (gunChargeSource.isPlaying) {
                gunChargeSource.Stop();
            }
        }

        if (gunLevel >= 5) { // just to make sure that the gun level stays in the correct range
            gunLevel = 4.99f;
        }

        SetRayLevel(gunLevel);

        if (moveEnabled) {
            moveVect = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0) * moveSpeed;
            GetComponent<Rigidbody2D>().MovePosition(transform.position + moveVect);

            if (gunLevel >= 1) {
                mousePos = cam.ScreenToWorldPoint(Input.mousePosition);

                direction = (mousePos - ray.transform.position).normalized;
                // Vector2.Angle is unsigned, so the left half is mirrored. Aiming right gives
                // 90-90 = 0, aiming left gives 180-0 = 180, and aiming straight up gives -90.
                angle = Vector2.Angle(Vector2.up, direction) - 90;
                if (mousePos.x < ray.transform.position.x) {
                    angle = 180 - angle;
                }
                ray.transform.rotation = Quaternion.AngleAxis(angle, -Vector3.forward);

            }

        }
        // Facing uses the last movement vector. When the vertical part is larger, the direction is
        // 1 for up or 2 for down. Otherwise 3 covers both sideways cases, with flipX mirroring for
        // left. Each facing moves the ray to its own local offset.
        if (Mathf.Abs((moveVect).magnitude) > 0) {
            animator.SetBool("moving", true);
            if (Mathf.Abs(moveVect.y) > Mathf.Abs(moveVect.x)) {
                if (render.flipX) {
                    render.flipX = false;
                }
                if (moveVect.y > 0) {
                    if (ray) {
                        ray.transform.localPosition = new Vector2(1.22f, 6.35f);
                    }
                    animator.SetInteger("direction", 1);
                } else {
                    if (ray) {
                        ray.transform.localPosition = new Vector2(-1.36f, 0.56f);
                    }
                    animator.SetInteger("direction", 2);
                }
            } else {
                animator.SetInteger("direction", 3);
                if (moveVect.x > 0) {
                    if (ray) {
                        ray.transform.localPosition = new Vector2(2.04f, 1.9f);
                    }
                    if (render.flipX) {
                        render.flipX = false;
                    }
                } else if (moveVect.x < 0) {
                    if (ray) {
                        ray.transform.localPosition = new Vector2(-2.04f, 1.9f);
                    }
                    if (!render.flipX) {
                        render.flipX = true;
                    }
                }
            }

        } else {
            animator.SetBool("moving", false);

        }
    }

    /// <summary>
    /// The previous ray is deactivated first, so at most one ray is active. For example, level 2.7
    /// selects rays[1].
    /// </summary>
    void SetRayLevel(float level) {
        gunLevel = level;
        if (ray) {
            ray.gameObject.SetActive(false);
        }
        if (gunLevel >= 1) {
            ray = rays[(int)level - 1];
            ray.gameObject.SetActive(true);
        } else {
            ray = null;
        }
    }

    /// <summary>
    /// Clearing the tint and calling SetRayLevel(0) spends the whole charge.
    /// </summary>
    void ResetRay() {
        if (ray) {
            ray.GetComponent<SpriteRenderer>().color = Color.white;
        }
        SetRayLevel(0);
    }

    /// <summary>
    /// Returns null with no charge, but GameController calls this only at level 1 or more. The red
    /// tint marks the shot until Wait resets it.
    /// </summary>
    public PolygonCollider2D FireGun() {
        if (ray) {
            gunShotSource.Play();
            ray.GetComponent<SpriteRenderer>().color = Color.red;
            StartCoroutine(Wait(1));
            return ray.GetComponent<PolygonCollider2D>();
        } else {
            return null;
        }
    }

    IEnumerator Wait(int time) {
        yield return new WaitForSeconds(time);
        ResetRay();
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.tag == "Enemy") {
            if (coll.gameObject.GetComponent<Enemy>().enemyLevel >= 1) { // if the enemy hasn't been devolved, respawn the player
                // Disabling this component stops its Update, and GameOverScreen then destroys the
                // player and every enemy.
                this.enabled = false;
                UI.GameOverScreen();
            } else {
                enemyDeathSource.Play();
                // Eating a devolved enemy adds chargeBoost and, in level 2, lowers that level's
                // enemy count.
                gunLevel += chargeBoost;
                Destroy(coll.gameObject);
                controller.decrementEnemyCount();
            }
        } else if (coll.gameObject.tag == "Ammo") {
            gunLevel++;
            Destroy(coll.gameObject);
        }
    }
}
