/*
 * Unity component whose only method, UpdateTutorial, has an empty body.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

    public void UpdateTutorial()
    {

    }
}
