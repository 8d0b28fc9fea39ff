using System.Collections.Generic;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
    /// <summary>
    /// Keeps the stack of open scenes and popups with the data each was opened with. A scene whose
    /// prefab is found under Resources "Scenes/name" is instantiated and its controller set up; the
    /// back key goes to the top controller after the scene's own scripts have run.
    /// </summary>
    [DefaultExecutionOrder(1000)]
    public class SceneManager : SingletonMono<SceneManager>
    {
        public class OpenedScene
        {
            public ProjectConstants.Scenes scene;
            public object data;
            public GameObject root;
            public SSController controller;
        }

        private readonly List<OpenedScene> openScenes = new List<OpenedScene>();
        private bool loadingVisible;

        public List<OpenedScene> OpenScenes
        {
            get { return openScenes; }
        }

        public ProjectConstants.Scenes? CurrentScene
        {
            get { return openScenes.Count > 0 ? openScenes[openScenes.Count - 1].scene : (ProjectConstants.Scenes?)null; }
        }

        public object CurrentData
        {
            get { return openScenes.Count > 0 ? openScenes[openScenes.Count - 1].data : null; }
        }

        /// <summary>
        /// A scene replaces everything open; showLoading keeps the loading cover up while it opens.
        /// </summary>
        public void OpenScene(ProjectConstants.Scenes scene, object data, bool showLoading)
        {
            SetLoadingVisible(showLoading);
            while (openScenes.Count > 0)
            {
                CloseScene();
            }
            Open(scene, data);
            // The game scene has opened, so the next song may be requested.
            if (scene == ProjectConstants.Scenes.MainGame)
            {
                SongManager.Instance.LoadingSong = false;
            }
            SetLoadingVisible(false);
        }

        public void OpenPopup(ProjectConstants.Scenes scene, object data)
        {
            Open(scene, data);
        }

        public void CloseScene()
        {
            if (openScenes.Count == 0)
            {
                return;
            }
            OpenedScene top = openScenes[openScenes.Count - 1];
            openScenes.RemoveAt(openScenes.Count - 1);
            if (top.root != null)
            {
                Destroy(top.root);
            }
        }

        public void SetLoadingVisible(bool visible)
        {
            loadingVisible = visible;
        }

        private void Open(ProjectConstants.Scenes scene, object data)
        {
            OpenedScene opened = new OpenedScene { scene = scene, data = data };
            openScenes.Add(opened);
            GameObject prefab = Resources.Load("Scenes/" + scene) as GameObject;
            if (prefab != null)
            {
                opened.root = Instantiate(prefab);
                opened.controller = opened.root.GetComponentInChildren<SSController>();
                if (opened.controller != null)
                {
                    opened.controller.OnSet(data);
                }
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && openScenes.Count > 0)
            {
                SSController top = openScenes[openScenes.Count - 1].controller;
                if (top != null)
                {
                    top.OnKeyBack();
                }
            }
        }
    }
}
