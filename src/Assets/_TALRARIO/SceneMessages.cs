/*
 * Passes data from one scene to the next through a single GameObject found by name. Create builds
 * that object, adds a SceneMessageComponent and marks it DontDestroyOnLoad so it survives the next
 * LoadScene; ReadAndDelete then finds it in the new scene, returns its component and destroys the
 * carrier.
 */
using UnityEngine;

namespace Talrario
{
    /// <summary>
    /// Create messages carried between scenes
    /// </summary>
    public class SceneMessages
    {
        public static string NAME_SCENE_MESSAGE_OBJECT = "SceneMessage";

        public static SceneMessageComponent ReadAndDelete()
        {
            GameObject messageObject = GameObject.Find(NAME_SCENE_MESSAGE_OBJECT);

            // No carrier object exists, for example when the scene was opened without Create being
            // called first, so the caller gets null.
            if (messageObject != null)
            {
                var component = messageObject.GetComponent <SceneMessageComponent> ();

                // Unity defers Object.Destroy to the end of the frame, so the returned component
                // can still be read this frame.
                Object.Destroy(messageObject);

                return component;
            }

            return null;
        }

        public static SceneMessageComponent Create()
        {
            GameObject messageObject = Object.Instantiate<GameObject>(new GameObject());
            messageObject.name = NAME_SCENE_MESSAGE_OBJECT;

            SceneMessageComponent component = messageObject.AddComponent<SceneMessageComponent>();

            Object.DontDestroyOnLoad(messageObject);

            return component;
        }
    }
}
