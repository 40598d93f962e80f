// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager, Scene, LoadSceneMode; scenes are built by sceneLoaded handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name
        {
            get { return m_Name; }
        }

        public int buildIndex
        {
            get { return m_BuildIndex; }
        }
    }

    public static class SceneManager
    {
        static readonly List<string> s_BuildScenes = new List<string>();
        static Scene s_Active = new Scene { m_Name = "", m_BuildIndex = -1 };
        static Scene? s_Pending;

        /// <summary>Raised after a scene load, with Awake/OnEnable deferred until the handlers return.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in API: the build scene list (index = position).</summary>
        public static void SetBuildScenes(params string[] names)
        {
            s_BuildScenes.Clear();
            s_BuildScenes.AddRange(names);
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            int index = s_BuildScenes.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("LoadScene: no build scene named '" + sceneName + "'.");
                return;
            }
            Load(new Scene { m_Name = sceneName, m_BuildIndex = index });
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildScenes.Count)
            {
                Debug.LogError("LoadScene: no build scene with index " + sceneBuildIndex);
                return;
            }
            Load(new Scene { m_Name = s_BuildScenes[sceneBuildIndex], m_BuildIndex = sceneBuildIndex });
        }

        /// <summary>Stand-in API: while the scope is open, Awake/OnEnable are queued; on dispose they run in creation order.</summary>
        public static IDisposable DeferAwake()
        {
            Lifecycle.s_DeferDepth++;
            return new DeferScope();
        }

        sealed class DeferScope : IDisposable
        {
            bool m_Disposed;

            public void Dispose()
            {
                if (m_Disposed)
                    return;
                m_Disposed = true;
                if (Lifecycle.s_DeferDepth > 0)
                    Lifecycle.s_DeferDepth--;
                Lifecycle.FlushDeferred();
            }
        }

        static void Load(Scene scene)
        {
            s_Pending = scene;
            // Outside a frame the load happens at once; inside one it waits until the next Frame
            // begins, as Unity's LoadScene completes in the following frame.
            if (!PlayerLoop.s_InFrame)
                ProcessPendingLoad();
        }

        internal static void ProcessPendingLoad()
        {
            if (s_Pending == null)
                return;
            Scene scene = s_Pending.Value;
            s_Pending = null;
            // Destroys asked for before the load are done by then in Unity (they end their frame).
            Lifecycle.ProcessDestroys();
            foreach (GameObject go in Lifecycle.s_SceneObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    Lifecycle.DestroyNow(go);
            Lifecycle.s_PendingDestroy.RemoveAll(obj => obj.m_Destroyed);
            Lifecycle.Compact();
            s_Active = scene;
            using (DeferAwake())
            {
                UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
                if (handlers != null)
                    handlers(scene, LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            s_Active = new Scene { m_Name = "", m_BuildIndex = -1 };
            s_Pending = null;
        }
    }
}
