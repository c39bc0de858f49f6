// Stand-in for Unity's engine (UnityEngine): the built-in components and assets the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The rect, pivot and pixelsPerUnit arguments are ignored in this stub. Unity uses
            // them to cut the sprite from the texture and to place and scale it.
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.name = texture == null ? string.Empty : texture.name;
            return sprite;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    /// <summary>A sound device is not there: a played source only reports that it played.</summary>
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Debug.Log("Sound: " + name);
        }
    }

    public class Animator : Behaviour { }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length;
        internal bool playing;
    }

    /// <summary>Named states; a playing state's time moves by speed each frame, held within 0..length.</summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.TryGetValue(name, out AnimationState s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, length = clip.length };
        }

        public bool Play(string animation)
        {
            if (!states.TryGetValue(animation, out AnimationState state)) return false;
            foreach (AnimationState s in states.Values) s.playing = false;
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) s.playing = false;
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in states.Values)
            {
                if (!s.playing) continue;
                s.time = Mathf.Clamp(s.time + s.speed * deltaTime, 0f, s.length);
                if ((s.speed > 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) s.playing = false;
            }
        }

        internal override void CopyTo(Component copy, Func<object, object> map)
        {
            Animation a = (Animation)copy;
            foreach (AnimationState s in states.Values)
                a.states[s.name] = new AnimationState { name = s.name, length = s.length, speed = s.speed, time = s.time };
        }
    }
}

namespace UnityEngine
{
    /// <summary>A handheld device is not there: a vibration only reports that it happened.</summary>
    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }
}
