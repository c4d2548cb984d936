/*
 * Animator state behaviour with no overrides, so entering its state runs no code.
 */
using UnityEngine;
using UnityEngine.UI;

using Talrario;
using UnityEngine.SceneManagement;

public class BackToMenuBehaviour : StateMachineBehaviour {

}
