// Stand-in for the Unity engine (UnityEngine): the frame loop the host drives (PlayerLoop.Frame/Run/Reset), Time, Input and KeyCode.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in API: runs frames the way Unity's player loop does.</summary>
    public static class PlayerLoop
    {
        internal static bool s_InFrame;
        static double s_FixedAccumulator;

        /// <summary>One frame: scene load, time, fixed steps (Start, FixedUpdate), Start, Update, coroutines, LateUpdate,
        /// end-of-frame coroutines, pending destroys.</summary>
        public static void Frame(float dt)
        {
            s_InFrame = true;
            try
            {
                SceneManager.ProcessPendingLoad();
                Input.BeginFrame();
                Time.BeginFrame(dt);
                s_FixedAccumulator += Time.deltaTime;
                // Unlike Unity, which caps the time one frame may hand to fixed steps with
                // Time.maximumDeltaTime, this loop runs every fixed step that fits, so one large
                // dt can run many FixedUpdate passes.
                while (Time.fixedDeltaTime > 0f && s_FixedAccumulator + 1e-6 >= Time.fixedDeltaTime)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.BeginFixedStep();
                    foreach (MonoBehaviour mono in Lifecycle.s_Behaviours.ToArray())
                    {
                        StartIfNeeded(mono);
                        if (Runs(mono))
                            Lifecycle.Call(mono, Lifecycle.MessagesOf(mono.GetType()).FixedUpdate);
                    }
                    Time.EndFixedStep();
                }
                foreach (MonoBehaviour mono in Lifecycle.s_Behaviours.ToArray())
                    StartIfNeeded(mono);
                foreach (MonoBehaviour mono in Lifecycle.s_Behaviours.ToArray())
                    if (Runs(mono) && mono.m_Started)
                        Lifecycle.Call(mono, Lifecycle.MessagesOf(mono.GetType()).Update);
                Coroutines.Tick(false);
                foreach (MonoBehaviour mono in Lifecycle.s_Behaviours.ToArray())
                    if (Runs(mono) && mono.m_Started)
                        Lifecycle.Call(mono, Lifecycle.MessagesOf(mono.GetType()).LateUpdate);
                Coroutines.Tick(true);
                Lifecycle.ProcessDestroys();
                Lifecycle.Compact();
            }
            finally
            {
                s_InFrame = false;
                Input.EndFrame();
            }
        }

        /// <summary>Runs frames of dt (unscaled) seconds until the given time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++)
                Frame(dt);
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too), clears pending work, resets Time, Input and the scene.
        /// Resources cache, sceneLoaded handlers and static game state are kept.</summary>
        public static void Reset()
        {
            Lifecycle.s_Deferred.Clear();
            Lifecycle.s_DeferDepth = 0;
            // Repeated: objects made while others are destroyed (a singleton asked for in OnDisable) go too.
            while (Lifecycle.s_SceneObjects.Exists(go => !go.m_Destroyed && go.m_Transform.m_Parent == null))
                foreach (GameObject go in Lifecycle.s_SceneObjects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                        Lifecycle.DestroyNow(go);
            Lifecycle.s_PendingDestroy.Clear();
            Lifecycle.s_SceneObjects.Clear();
            Lifecycle.s_Behaviours.Clear();
            Coroutines.s_Running.Clear();
            s_FixedAccumulator = 0;
            s_InFrame = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
        }

        static bool Runs(MonoBehaviour mono)
        {
            return !mono.m_Destroyed && mono.m_EnableCalled;
        }

        static void StartIfNeeded(MonoBehaviour mono)
        {
            if (mono.m_Started || !Runs(mono))
                return;
            mono.m_Started = true;
            var routine = Lifecycle.Call(mono, Lifecycle.MessagesOf(mono.GetType()).Start) as System.Collections.IEnumerator;
            if (routine != null && !mono.m_Destroyed && mono.m_GameObject.activeInHierarchy)
                Coroutines.Start(mono, routine);
        }
    }

    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime, s_FrameTime;
        static float s_DeltaTime, s_FrameDeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
        static int s_FrameCount;

        /// <summary>Scaled seconds since the start (the fixed step's time inside FixedUpdate).</summary>
        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        /// <summary>
        /// Read-only here and always 0.02 seconds, while Unity lets a script set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void BeginFrame(float dt)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_FrameDeltaTime = dt * s_TimeScale;
            s_DeltaTime = s_FrameDeltaTime;
            s_UnscaledTime += dt;
            s_FrameTime += s_FrameDeltaTime;
            s_Time = s_FrameTime;
        }

        internal static void BeginFixedStep()
        {
            s_FixedTime += s_FixedDeltaTime;
            s_Time = s_FixedTime;
            s_DeltaTime = s_FixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            s_Time = s_FrameTime;
            s_DeltaTime = s_FrameDeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_FrameTime = 0;
            s_DeltaTime = s_FrameDeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
        }
    }

    /// <summary>
    /// Only None and Escape are defined, unlike Unity's KeyCode, which has a value for every key
    /// and button.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        /// <summary>
        /// True only for keys queued by PressKey before this frame began; unlike Unity, no keyboard
        /// or other device is read.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        /// <summary>Stand-in API: GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            s_Pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void Reset()
        {
            s_Pressed.Clear();
            s_Down.Clear();
        }
    }
}
