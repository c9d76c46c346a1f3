/*
 * Moves between scenes through a static stack of entries that survives scene loads, routing each
 * move through a loader scene that shows download and load progress. LoadScene and
 * LoadSceneFromBundle push the target, and optionally the current scene as a return point, then
 * call Load. The loader's Start pops the top entry: plain names load directly, while
 * "scene~url~version" entries first download the bundle, retrying every five seconds on error.
 * Back reopens the loader to pop the previous entry, or quits when the stack is empty. An empty
 * stack at startup boots the configured main bundle scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ZenraNo
{
    public class SceneLoader : MonoBehaviour
    {
        /// <summary>
        /// Name of the loader scene itself. Load opens it when it is in the build; otherwise Load
        /// opens the popped entry directly.
        /// </summary>
        public const string SCENE_LOADER_NAME = "scene_loader";

        public const string PREF_CACHED_VERSION = "cached_version";

        /// <summary>
        /// Holds a bundle only for scenes opened with mayBeUnload true; the next loader's OnEnable
        /// unloads it together with everything loaded from it.
        /// </summary>
        static AssetBundle lastLoadedAssetBundle;

        // The "scene~url~version" entry of the bundle scene opened last. While that scene is open
        // it is the return point, since the loader unloads its bundle before the next scene.
        static string lastBundleScene;

        /// <summary>
        /// Each entry is a plain scene name or a "scene~url~version" string. The top entry is the
        /// next scene to open, and deeper entries are return points for Back.
        /// </summary>
        private static Stack<string> stack = new Stack<string>();

        /// <summary>
        /// Set by Back for whichever scene opens next to read; Back() with no argument stores an
        /// empty string.
        /// </summary>
        public static string returnValue;

        public string strMb = "Mb";
        public TextMesh labelProgress;
        public SpriteRenderer progressSpriteRenderer;
        public Sprite[] spritesForProgress;
        public TextMesh labelDownloaded;
        public TextMesh labelDownloadSize;
        public GameObject loadProgressPanel;
        public GameObject downloadProgressPanel;
        public Lang lang;
        public string bundleUrl;
        public string mainSceneNameInBundle;
        public int cacheVersion;
        public TextMeshSet labelError;
        public bool debugMode = false;

        /// <summary>
        /// Highest progress shown so far, so the bar never moves backwards.
        /// </summary>
        float prevProgress = 0;
        private string error;
        /// <summary>
        /// True while the download panel is shown; only then does Cancel act.
        /// </summary>
        private bool inDownload = false;

        void Start()
        {
            CheckCachedVersion();
         
            // An empty stack means the app has just started, so the main scene comes from the
            // configured bundle. That bundle is not kept for later unloading.
            if (stack.Count == 0)
            {
                Debug.Log("stack.Count == 0");

                if (debugMode)
                {
                    Debug.Log("debugMode");

                    StartCoroutine(Test());
                }
                else
                {
                    StartCoroutine(
                        LoadBundleAndOpenScene(mainSceneNameInBundle, bundleUrl,
                                               cacheVersion,
                                               mayBeUnload: false));   
                }
                
                return;
            }
 
            string sceneName = stack.Pop();

            // Splits a bundle entry into scene name, URL and version code and downloads the bundle
            // first; a plain name starts loading at once from 0 progress.
            if (IsBundleUrl(sceneName))
            {
                lastBundleScene = sceneName;
                string bundleUrl = ExtractBundleUrl(sceneName);
                string actualSceneName = ExtractSceneName(sceneName);
                int bundleVersionCode = ExtractBundleVersionCode(sceneName);

                Debug.Log(string.Format("bundleUrl = {0}", bundleUrl));

                StartCoroutine(LoadBundleAndOpenScene(actualSceneName, 
                                                      bundleUrl, 
                                                      bundleVersionCode,
                                                      mayBeUnload: true));   
            }
            else
            {
                TryLoadScene(sceneName, startedProgress: 0);
            }
        }

        /// <summary>
        /// When the stored version differs from cacheVersion, clears the whole bundle cache, so
        /// raising cacheVersion forces fresh downloads. The stored default of -1 marks a first run,
        /// which clears nothing.
        /// </summary>
        private void CheckCachedVersion()
        {
            var cachedVersion = SPlayerPrefs.GetInt(PREF_CACHED_VERSION, -1);

            if (cachedVersion != -1 && cacheVersion != cachedVersion)
            {
                Caching.CleanCache();

                Debug.Log("Cache cleared");
            }

            SPlayerPrefs.SetInt(PREF_CACHED_VERSION, cacheVersion);
            SPlayerPrefs.Save();
        }

        /// <summary>
        /// The loader scene is reopened for every move, so at this point the previous bundle scene
        /// is gone and its bundle can be unloaded with all its objects.
        /// </summary>
        private void OnEnable()
        {
            if (lastLoadedAssetBundle)
            {
                lastLoadedAssetBundle.Unload(true); 
                lastLoadedAssetBundle = null;
            }
            Clear();
        }

        private void OnDisable()
        {
            Clear();
        }

        private void Clear()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        IEnumerator LoadBundleAndOpenScene(string sceneName, string bundleUrl,
            int bundleVersionCode, bool mayBeUnload)
        {
            // A cached bundle needs no visible download, so loading fills the whole bar; otherwise
            // the download fills 0 to 0.5 and loading fills 0.5 to 1. For example, an uncached
            // bundle at load progress 0.4 shows 0.5 + 0.5·0.4 = 0.7.
            float startedProgress = SceneBundleIsCached(bundleUrl, bundleVersionCode) ? 0 : 0.5f;

            // Retries until a download finishes without error, showing the error text for five
            // seconds between tries.
            while (true)
            {
                yield return StartCoroutine(DownloadBundle(bundleUrl,
                    bundleVersionCode, mayBeUnload));

                if (string.IsNullOrEmpty(error))
                    break;

                Error(error);
                yield return new WaitForSeconds(5);
                Error(string.Empty);
            }

            TryLoadScene(sceneName, startedProgress);
        }

        /// <summary>
        /// A name missing from the build is logged and Back is called, which returns to the
        /// previous stack entry or quits.
        /// </summary>
        private void TryLoadScene(string sceneName, float startedProgress)
        {
            if (CanSceneBeLoaded(sceneName))
            {
                ShowPanelLoad();

                AsyncOperation loadLevelAsync = Application.LoadLevelAsync(sceneName);

                StartCoroutine(LoadSceneCoroutine(loadLevelAsync, startedProgress));
            }
            else
            {
                SceneNotFound(sceneName);
                Back();
            }
        }

        IEnumerator DownloadBundle(string bundleUrl, int bundleVersionCode,
                                   bool mayBeUnload)
        {
            // Reads from the cache when this URL and version code are stored there. A parallel
            // coroutine shows progress, and the caller reads error after this finishes.
            WWW downloadAsset = WWW.LoadFromCacheOrDownload(bundleUrl,
                                                            bundleVersionCode);
            StartCoroutine(ShowDownloadProgress(downloadAsset));

            yield return downloadAsset;

            if (mayBeUnload)
                lastLoadedAssetBundle = downloadAsset.assetBundle;

            error = downloadAsset.error;
        }

        void Error(string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError(error);
            }

            if (labelError)
            {
                // Any message shows the localized "error" text, and an empty message clears the
                // label.
                labelError.text = string.IsNullOrEmpty(error) ? string.Empty : lang.Get("error");
            }
        }

        IEnumerator ShowDownloadProgress(WWW downloadAsset)
        {
            ShowPanelDownload();

            while (!downloadAsset.isDone)
            {
                SetLoadProgress(downloadAsset.progress / 2);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Debug demo that fills the download display over ten seconds with a fixed size and loads
        /// nothing.
        /// </summary>
        IEnumerator Test()
        {
            ShowPanelDownload();

            int size = 63963136;

            float time = 10;
            float timeleft = 0;
            while (timeleft < time)
            {
                timeleft += Time.deltaTime;

                if (timeleft > time)
                    timeleft = time;

                float progress = timeleft / time;
                SetDownloadProgress(progress, size);

                yield return null;
            }
        }

        IEnumerator LoadSceneCoroutine(AsyncOperation loadLevelAsync, float startedProgress) 
        {
            while (!loadLevelAsync.isDone)
            {
                SetLoadProgress(startedProgress + (1 - startedProgress) * loadLevelAsync.progress);

                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// With both download labels present, a positive size shows megabytes done and the total:
        /// size 2097152 at progress 0.5 shows "1.0" and "2.0 Mb". A size of 0 or less shows percent
        /// out of 100. Without those labels, the single progress label shows a percentage.
        /// </summary>
        void SetDownloadProgress(float progress, int size)
        {
            if (labelDownloaded && labelDownloadSize)
            {
                if (size > 0)
                {
                    labelDownloaded.text = string.Format("{0:0.0}", size * progress / 1024 / 1024);
                    labelDownloadSize.text = string.Format("{0:0.0} {1}", size / 1024f / 1024f, strMb); //MB
                }
                else
                {
                    labelDownloaded.text = string.Format("{0:0}", progress * 100);
                    labelDownloadSize.text = string.Format("{0:0}", 100);
                }
            }
            else if (labelProgress)
            {
                labelProgress.text = string.Format("{0:0}%", progress * 100);
            }

            SetProgress(progress);
        }

        void SetLoadProgress(float progress)
        {
            // Ignores lower values, so a phase that starts below the current bar does not pull it
            // back.
            if (progress > prevProgress)
                prevProgress = progress;

            float normalized = prevProgress;

            if (labelProgress)
            {
                labelProgress.text = string.Format("{0:0}%", normalized * 100);
            }
            
            SetProgress(normalized);
        }

        void SetProgress(float progress)
        {
            if (progressSpriteRenderer && spritesForProgress != null && spritesForProgress.Length > 0)
            {
                // Maps progress from 0 to 1 onto the sprite list; for example, 11 sprites at 0.46
                // give index round(10·0.46) = 5.
                int index = Mathf.RoundToInt((spritesForProgress.Length - 1) * progress);
                progressSpriteRenderer.sprite = spritesForProgress[index];
            }
        }

        public float progress
        {
            get { return prevProgress; }
        }

        void ShowPanelLoad()
        {
            inDownload = false;

            if (downloadProgressPanel)
                downloadProgressPanel.SetActive(false);

            if (loadProgressPanel)
                loadProgressPanel.SetActive(true);
        }

        void ShowPanelDownload()
        {
            inDownload = true;

            if (downloadProgressPanel)
                downloadProgressPanel.SetActive(true);

            if (loadProgressPanel)
                loadProgressPanel.SetActive(false);
        }

        /// <summary>
        /// Acts only during the download phase, which the Escape key in Update also reaches. Back
        /// then opens the previous stack entry or quits.
        /// </summary>
        public void Cancel()
        {
            if (inDownload)
            {
                Debug.Log("downloading canceled");
                Back();
            }   
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Cancel();
            }
        }

        /// <summary>
        /// A name that is not in the build is only logged, and the stack is left unchanged.
        /// </summary>
        public static void LoadScene(string sceneName, bool addCurrentSceneInStack = true)
        {
            if (SceneLoader.CanSceneBeLoaded(sceneName))
            {
                Debug.Log(
                    string.Format(
                        "--LoadScene-- scene {0} can be loaded",
                        sceneName));

                if (addCurrentSceneInStack)
                    AddCurrentSceneToStack();

                stack.Push(sceneName);
                Load();
            }
            else
            {
                Debug.Log(
                    string.Format(
                        "--LoadScene-- scene {0} can NOT be loaded",
                        sceneName));

                SceneNotFound(sceneName);
            }
        }

        /// <summary>
        /// A scene opened from a bundle is pushed as its full "scene~url~version" entry, so
        /// returning to it fetches the bundle again before loading.
        /// </summary>
        public static void AddCurrentSceneToStack()
        {
            stack.Push(lastBundleScene != null && ExtractSceneName(lastBundleScene) == Application.loadedLevelName
                ? lastBundleScene : Application.loadedLevelName);
        }

        public static void LoadSceneFromBundle(string sceneName,
           string bundleUrl, int bundleVersionCode)
        {
            LoadSceneFromBundle(sceneName, bundleUrl, bundleVersionCode, true);
        }

        /// <param name="bundleVersionCode">
        /// Bundle version code has big role for caching. 
        /// You MUST increment bundle version code for resolving caching issue caused by asset modification. 
        /// </param>
        public static void LoadSceneFromBundle(string sceneName,
                                               string bundleUrl,
                                               int bundleVersionCode,
                                               bool addCurrentSceneInStack)
        {
            // A scene already in the build skips the bundle and goes through the plain LoadScene
            // path.
            if (SceneLoader.CanSceneBeLoaded(sceneName))
            {
                Debug.Log(
                        string.Format(
                            "CanSceneBeLoaded + sceneName = {0}",
                            sceneName));

                SceneLoader.LoadScene(sceneName, addCurrentSceneInStack);
                return;
            }

            if (addCurrentSceneInStack)
            {
                Debug.Log(
                        string.Format(
                            "addCurrentSceneInStack + sceneName = {0}",
                            sceneName));

                AddCurrentSceneToStack();
            }

            // For example, "Level", "url" and 3 become "Level~url~3".
            string unionSceneName = UnionSceneNameAndBundleUrl(sceneName,
                bundleUrl, bundleVersionCode);
            Debug.Log(string.Format("unionSceneName = {0}", unionSceneName));

            stack.Push(unionSceneName);
           
            Load(); 
        }

        static string UnionSceneNameAndBundleUrl(string sceneName, 
            string bundleUrl, int bundleVersionCode)
        {
            return string.Format("{0}~{1}~{2}", sceneName, bundleUrl, bundleVersionCode);
        }

        /// <summary>
        /// Any '~' marks a bundle entry. The Extract methods split on '~' and read fixed positions,
        /// so neither scene names nor URLs may contain '~'.
        /// </summary>
        static bool IsBundleUrl(string sceneName)
        {
            return sceneName.Contains("~");
        }

        static string ExtractBundleUrl(string sceneUnionName)
        {
            string[] a = sceneUnionName.Split('~');
            return a[1];
        }

        static string ExtractSceneName(string sceneUnionName)
        {
            string[] a = sceneUnionName.Split('~');
            return a[0];
        }

        static int ExtractBundleVersionCode(string sceneUnionName)
        {
            string[] a = sceneUnionName.Split('~');
            // int.Parse throws if the third field is not a number.
            return int.Parse(a[2]);
        }

        public static bool SceneBundleIsCached(string bundleUrl, int bundleVersionCode)
        {
            return Caching.IsVersionCached(bundleUrl, bundleVersionCode);
        }

        private static void SceneNotFound(string sceneName)
        {
            Debug.LogError(string.Format("scene {0} not found", sceneName));
        }

        public static bool CanSceneBeLoaded(string sceneName)
        {
            return Application.CanStreamedLevelBeLoaded(sceneName);
        }

        public static void Back()
        {
            Back(string.Empty);
        }

        /// <summary>
        /// An empty stack quits the application; otherwise returnValue is stored before the next
        /// scene opens.
        /// </summary>
        public static void Back(string returnValue)
        {
            if (stack.Count == 0)
            {
                Quit();
                return;
            }

            SaveReturnValue(returnValue);
            Load();
        }

        static void SaveReturnValue(string value)
        {
            returnValue = value;
        }

        /// <summary>
        /// Without a loader scene in the build, the top entry is popped and opened here by name.
        /// </summary>
        static void Load()
        {
            if (CanSceneBeLoaded(SCENE_LOADER_NAME))
            {
                Application.LoadLevel(SCENE_LOADER_NAME);
                return;
            }

            string sceneName = stack.Pop();
            Application.LoadLevel(sceneName);
        }

        private static void Quit()
        {
            Application.Quit();
        }
    }
}
