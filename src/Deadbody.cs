/*
 * On enable, pushes the body upward and shows the selected character's dead sprite taken from
 * CharacterManager.
 */
using UnityEngine;

public class Deadbody : MonoBehaviour {

    void OnEnable()
    {
        GetComponent<Rigidbody2D>().AddForce(Vector3.up * 400);
        var render = GetComponent<SpriteRenderer>();
        render.sprite = CharacterManager.Instance.characters[CharacterManager.Instance.SelectedCharacterIndex].GetComponent<CharacterInfo>()._dead;
    }
		
}
