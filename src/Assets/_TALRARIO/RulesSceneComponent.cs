/*
 * Replaces the current scene with the one named CollectionScene, which Unity can load only if it
 * is in the build settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Talrario
{
    public class RulesSceneComponent : MonoBehaviour
    {
        public void LoadCollectionScene()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("CollectionScene");
        }
    }
}
