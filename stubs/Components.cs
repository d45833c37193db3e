// Stand-in for the Unity engine (no renderer): the camera, sound, sprites, 2D lights, UI and
// TextMeshPro components, as plain values. The screen is 960x640 pixels and the camera orthographic
// with size 8; AudioSource.Play prints "sound: NAME" (its object's name) instead of playing.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float width = 960f, height = 640f, orthographicSize = 8f, pixelsPerUnit = height / 2f / orthographicSize;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * new Vector3((position.x - width / 2f) / pixelsPerUnit, (position.y - height / 2f) / pixelsPerUnit, position.z);
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + gameObject.name);
        }

        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Material material;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : MonoBehaviour
    {
        public float intensity = 1f;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;

        public void AddListener(Action call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        public Sprite sprite;
    }

    public class Button : UIBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UIBehaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : UIBehaviour
    {
        public int value;
    }
}
