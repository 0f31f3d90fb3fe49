// Stand-in for the game engine's built-in components and assets the scripts touch (Camera,
// Animator, AudioSource, ParticleSystem, renderers, Material, RectTransform, Font, Sprite,
// Texture2D) and its inspector attributes: plain data, or a record of what was asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>A trigger reads back through GetBool, as a trigger parameter does.</summary>
        public void SetTrigger(string name) => bools[name] = true;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true once set in this stub, unlike Unity, where it turns false when the
        /// clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// The name is ignored and one color stands for every property, unlike Unity, where each
        /// named shader property holds its own color.
        /// </summary>
        public Color GetColor(string name) => color;
        public void SetColor(string name, Color value) => color = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class RectTransform : Component
    {
        public Rect rect;
    }

    public class Font : Object { }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
