/*
 * Shows or hides a character's mesh and selection icon together; the icon starts hidden at Awake
 * until SetEquiped(true) shows both.
 */
using UnityEngine;

public class CharacterDisplay : MonoBehaviour
{
    public CharacterList.Type id;
    public MeshRenderer characterMesh;
    public UnityEngine.UI.Image selectedIcon;

    void Awake(){
        selectedIcon.gameObject.SetActive(false);
    }

    public void SetEquiped(bool equiped){
        characterMesh.gameObject.SetActive(equiped);
        selectedIcon.gameObject.SetActive(equiped);
    }
}
