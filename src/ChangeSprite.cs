/*
 * Cycles a SpriteRenderer through a sprite array: it shows the first sprite on wake, and each
 * UpdateSprite call steps to the next, wrapping to the start after the last.
 */
using UnityEngine;

public class ChangeSprite : MonoBehaviour
{
    [SerializeField] public Sprite[] _sprites;
    SpriteRenderer _renderer;
    [SerializeField] int _index;

    private void Awake()
    {        
        _renderer = GetComponent<SpriteRenderer>();
        _renderer.sprite = _sprites[0];
    }

    public void UpdateSprite()
    {
        _index++;
        if (_index >= _sprites.Length)
        {
            _index = 0;
        }
        _renderer.sprite = _sprites[_index];        
    }
}
