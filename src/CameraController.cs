/*
 * Follows the player's x and y with the camera during Playing, keeping the camera's own z, and
 * pans a background RawImage by offsetting its UV rectangle from the player's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    [SerializeField] GameObject player;

    [SerializeField] RawImage _bg;
    // Start is called before the first frame update
    void Start()
    {
        _bg.uvRect = new Rect(0, 0, 1, 3.447f);
        _bg.SetNativeSize();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.GameState == GameState.Playing)
        {
            Vector3 pos = new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z);
            transform.position = pos;

            // Each world unit moves the UV origin by 0.005, so a player at x = 200 shifts the
            // background by one full texture width.
            float offsetMultiplier = 0.005f;
            float offsetX = (player.transform.position.x) * offsetMultiplier;
            float offsetY = (player.transform.position.y) * offsetMultiplier;

            _bg.uvRect = new Rect(offsetX, offsetY, 1, 3.447f);
            _bg.SetNativeSize();
        }
    }
}
