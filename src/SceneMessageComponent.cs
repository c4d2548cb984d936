/*
 * A MonoBehaviour with two public fields, a collection item and a game spec, and no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Talrario
{
    public class SceneMessageComponent : MonoBehaviour
    {
        public CardCollectionItem collectionChange;
        public GameSpec gameSpec;
    }
}
