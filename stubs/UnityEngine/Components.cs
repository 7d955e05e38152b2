// A plain stand-in for the Unity engine, not Unity itself: the components that the game's scripts
// call. Nothing is drawn or heard; each keeps the state that the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Sprite : Object {
    }

    public class Canvas : Behaviour {
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
        public bool flipX;
    }

    public class AudioSource : Behaviour {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetInteger(string name, int value) {
            parameters[name] = value;
        }

        public void SetBool(string name, bool value) {
            parameters[name] = value;
        }

        public int GetInteger(string name) {
            return (int)parameters.GetValueOrDefault(name, 0);
        }

        public bool GetBool(string name) {
            return (bool)parameters.GetValueOrDefault(name, false);
        }

        internal override Component Copy(GameObject owner) {
            Animator copy = (Animator)base.Copy(owner);
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }
    }

    // A plain orthographic camera: a screen point is that many world units from the camera.
    public class Camera : Behaviour {
        /// <summary>
        /// This treats a screen point as a world offset from the camera. Unity instead reads screen
        /// points in pixels and maps them through the camera's view size.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return new Vector3(transform.position.x + position.x, transform.position.y + position.y);
        }
    }

    public abstract class Collider2D : Behaviour {
        internal abstract Vector2[] Shape();

        // The axis-aligned box around the shape, after the object's place, turn and scale.
        public Bounds bounds {
            get {
                Vector3[] corners = Shape().Select(point => transform.TransformPoint(point)).ToArray();
                return new Bounds {
                    min = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z)),
                    max = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z))
                };
            }
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal override Vector2[] Shape() {
            Vector2 half = size * 0.5f;
            return new[] { offset - half, offset + half, new Vector2(offset.x - half.x, offset.y + half.y), new Vector2(offset.x + half.x, offset.y - half.y) };
        }
    }

    public class PolygonCollider2D : Collider2D {
        public Vector2[] points;

        internal override Vector2[] Shape() {
            return points;
        }
    }

    public class Rigidbody2D : Component {
        /// <summary>
        /// The body moves at once here, whereas Unity moves it on its next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) {
            transform.position = position;
        }
    }

    public class Collision2D {
        public GameObject gameObject;
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
    }

    public class Text : Behaviour {
        public string text;
        public Color color;
    }
}
