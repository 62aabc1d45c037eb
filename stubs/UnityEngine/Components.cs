// Stand-in for Unity's engine and TextMeshPro: the built-in components that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>
    /// The only shape the trigger pass knows: a sphere of radius around the transform's position.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float startDelay;
    }

    /// <summary>
    /// Play makes a state current for half a second, then the default state returns.
    /// </summary>
    public class Animator : Behaviour
    {
        private const string DefaultState = "Idle";
        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private string played;
        [NonSerialized] private float playedUntil;

        public string currentState => Time.now < playedUntil ? played : DefaultState;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;

        public void Play(string stateName)
        {
            played = stateName;
            playedUntil = Time.now + 0.5f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState);
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state) => this.state = state;

        public bool IsName(string name) => state == name;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
