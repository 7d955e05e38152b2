// A plain stand-in for the Unity engine, not Unity itself: time, input, quitting, scene loading and
// the frame loop. The host (the example) registers how each scene is built, sets the input for the
// next frame and calls Engine.Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Time {
        /// <summary>
        /// Frame length is fixed at 1/50 s, so Time.time grows by exactly 0.02 per Step. In Unity,
        /// frame length varies.
        /// </summary>
        public const int framesPerSecond = 50;
        public static int frameCount { get; internal set; }
        public static float time => (float)frameCount / framesPerSecond;
    }

    public static class Input {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<string> buttonsDown = new HashSet<string>();
        public static bool[] mouseHeld = new bool[3];
        public static Vector3 mousePosition;
        private static bool[] heldBefore = new bool[3];

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetMouseButton(int button) => mouseHeld[button];
        public static bool GetMouseButtonUp(int button) => heldBefore[button] && !mouseHeld[button];
        /// <summary>
        /// An axis that was never set reads as 0 here, whereas Unity throws for an axis not defined
        /// in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);

        internal static void EndFrame() {
            buttonsDown.Clear();
            heldBefore = (bool[])mouseHeld.Clone();
        }
    }

    public static class Application {
        public static bool hasQuit;

        /// <summary>
        /// Quit only sets a flag, which the host's loop reads. Unity closes the player.
        /// </summary>
        public static void Quit() {
            hasQuit = true;
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        private int resumeFrame;

        // Runs to the next yield; WaitForSeconds waits that long, anything else one frame.
        internal void Resume() {
            if (routine.MoveNext()) {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                resumeFrame = Time.frameCount + (wait == null ? 1 : (int)Math.Round(wait.seconds * Time.framesPerSecond));
            } else {
                Engine.coroutines.Remove(this);
            }
        }

        internal void Step() {
            if (!owner) {
                Engine.coroutines.Remove(this);
            } else if (Time.frameCount >= resumeFrame) {
                Resume();
            }
        }
    }

    public static class Engine {
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // One frame, in Unity's order: Start on new behaviours, collisions, Update, coroutines, then a scene load if asked.
        public static void Step() {
            Time.frameCount++;
            MonoBehaviour[] behaviours = GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours) {
                if (Runs(behaviour) && !behaviour.started) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            Collide();
            foreach (MonoBehaviour behaviour in behaviours) {
                if (Runs(behaviour) && behaviour.started) {
                    behaviour.Call("Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                coroutine.Step();
            }
            Input.EndFrame();
            if (SceneManager.pending != null) {
                foreach (GameObject gameObject in GameObject.scene.ToArray()) {
                    Object.Destroy(gameObject);
                }
                string sceneName = SceneManager.pending;
                SceneManager.pending = null;
                SceneManager.scenes[sceneName]();
            }
        }

        private static bool Runs(MonoBehaviour behaviour) {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        // Sends OnCollisionEnter2D to both objects once, when two colliders begin to overlap and either has a Rigidbody2D.
        private static void Collide() {
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (!a.GetComponent<Rigidbody2D>() && !b.GetComponent<Rigidbody2D>())) {
                        continue;
                    }
                    if (!boxes[i].Intersects(boxes[j])) {
                        touching.Remove((a, b));
                    } else if (a && b && touching.Add((a, b))) {
                        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        if (b) {
                            b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                        }
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        // The scene is built at the end of the frame, after every object is destroyed.
        public static void LoadScene(string sceneName) {
            if (!scenes.ContainsKey(sceneName)) {
                throw new ArgumentException("No scene is registered under the name " + sceneName);
            }
            pending = sceneName;
        }
    }
}
