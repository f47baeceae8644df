/*
 * Stand-in for Unity's built-in components (not the real engine): Animator with clips whose
 * events reach the object's scripts by method name, AudioSource that records what it plays,
 * Collider2D and Canvas; and the UnityEngine.SceneManagement, .Events and .EventSystems parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A clip that a trigger starts: after its length (divided by speed) its events are sent.</summary>
    [Serializable]
    public class AnimatorClip
    {
        public string trigger;
        public float length;
        public List<string> events = new List<string>();
        public List<GameObject> showAtStart = new List<GameObject>();
        public List<GameObject> showAtEnd = new List<GameObject>();
        public List<GameObject> hideAtEnd = new List<GameObject>();
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public List<AnimatorClip> clips = new List<AnimatorClip>();
        [NonSerialized] public readonly List<string> triggers = new List<string>();
        [NonSerialized] AnimatorClip playing;
        [NonSerialized] float playedTime;

        public bool isInitialized { get { return true; } }

        public AnimatorClip AddClip(string trigger, float length, params string[] events)
        {
            var clip = new AnimatorClip { trigger = trigger, length = length, events = events.ToList() };
            clips.Add(clip);
            return clip;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            var clip = clips.FirstOrDefault(c => c.trigger == name);
            if (clip == null) return;
            playing = clip;
            playedTime = 0;
            foreach (var go in clip.showAtStart) go.SetActive(true);
        }

        /// <summary>
        /// This stub's body is empty, so a clip that has already started still finishes and sends
        /// its events.
        /// </summary>
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = playing == null ? 0 : playing.length };
        }

        internal void Tick()
        {
            if (playing == null) return;
            playedTime += Time.deltaTime * speed;
            if (playedTime < playing.length) return;
            var clip = playing;
            playing = null;
            foreach (var go in clip.showAtEnd) go.SetActive(true);
            foreach (var go in clip.hideAtEnd) go.SetActive(false);
            // Unity fires each animation event at its own time in the clip, but here every event
            // goes out only when the clip ends, in list order.
            foreach (var e in clip.events)
                foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed) Engine.Call(mb, e);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true from here on, because nothing plays out or stops in this stub,
            // whereas Unity's turns false when the clip ends.
            isPlaying = true;
            Engine.Record("music: " + (clip == null ? "(none)" : clip.name) + (mute ? " (muted)" : ""));
        }

        public void PlayOneShot(AudioClip sound)
        {
            Engine.Record("sound: " + (sound == null ? "(none)" : sound.name) + (mute ? " (muted)" : ""));
        }
    }

    public class Collider2D : Behaviour { }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.SceneIndex(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); return new AsyncOperation(); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call kept with the event, as the inspector keeps it: copied and re-pointed by Instantiate.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;
    }

    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Adds a call to a method by name, as a listener set in the editor.</summary>
        public void AddPersistentListener(Object target, string method)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method });
        }

        /// <summary>A call with one argument (int, bool or string), given as text as the inspector keeps it.</summary>
        public void AddPersistentListener(Object target, string method, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = Convert.ToString(argument) });
        }

        protected void InvokePersistent()
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (!call.target) continue;
                if (call.argument == null) { Engine.Call(call.target, call.method); continue; }
                var m = Engine.FindMethod(call.target.GetType(), call.method, 1);
                Engine.Call(call.target, call.method, Convert.ChangeType(call.argument, m.GetParameters()[0].ParameterType));
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToList())
            {
                try { l(); }
                catch (Exception ex) { Engine.LogException(ex); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var l in listeners.ToList())
            {
                try { l(arg0); }
                catch (Exception ex) { Engine.LogException(ex); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
