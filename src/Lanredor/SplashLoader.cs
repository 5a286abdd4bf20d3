/*
 * Destroys any existing GeneralSettings object, then preloads build scene 1 additively with
 * activation held back. LoadNextScene, usable only after Start, waits until loading reaches
 * Unity's 0.9 hold point and then lets the scene activate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lanredor
{
    public class SplashLoader : MonoBehaviour
    {
        void Start()
        {
            if (GeneralSettings.Instance)
            {
                Destroy(GeneralSettings.Instance.gameObject);
            }
            asyncOperation = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
            asyncOperation.allowSceneActivation = false;
        }
        public void LoadNextScene()
        {
            StartCoroutine(LoadNextSceneCoroutine());
        }

        IEnumerator LoadNextSceneCoroutine()
        {
            while (asyncOperation.progress < 0.89f)
            {

                yield return null;
            }
            asyncOperation.allowSceneActivation = true;
        }

        AsyncOperation asyncOperation;
    }
}
