// Stand-in for the Unity 4 engine's player loop (not Unity API): the host loads the scene, runs frames and feeds input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static bool s_Loaded;

        public static bool QuitRequested { get; internal set; }

        // Exceptions thrown by scripts and coroutines: printed (Unity logs them and goes on) and kept here; Reset keeps them.
        public static readonly List<Exception> Errors = new List<Exception>();

        public static IList<GameObject> Objects { get { return s_Objects.AsReadOnly(); } }

        // Awake (+OnEnable) for the components of active objects, in creation order.
        public static void LoadScene()
        {
            s_Loaded = true;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                b.Refresh();
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            GUI.LabelsThisFrame.Clear();
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_Live && !b.m_Started)
                {
                    b.m_Started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_Live && b.m_Started)
                {
                    b.Send("Update");
                }
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.Ready)
                {
                    c.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live && b.m_Started)
                {
                    b.Send("OnGUI");
                }
            }
            Input.EndFrame();
        }

        public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focused) { SendToAll("OnApplicationFocus", focused); }
        public static void ApplicationQuit() { SendToAll("OnApplicationQuit"); }

        static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Awoken && b.gameObject.activeInHierarchy)
                {
                    b.Send(message, args);
                }
            }
        }

        // Screen pixels, origin bottom-left; the button state holds until changed.
        public static void SetMouse(Vector3 screenPosition, bool isDown)
        {
            Input.mousePosition = screenPosition;
            Input.s_WantDown = isDown;
        }

        // Down during the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.s_PendingKeys.Add(key);
        }

        // Destroys everything (destroyed objects == null) and resets the engine's and plugins' statics, for tests.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Object.Destroy(go);
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Loaded = false;
            Time.time = Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.Reset();
            GUI.LabelsThisFrame.Clear();
            QuitRequested = false;
            PlayerPrefs.s_Values = null;
            PluginState.Reset();
        }

        internal static void ReportError(Exception e)
        {
            Console.Error.WriteLine(e);
            Errors.Add(e);
        }
    }
}
