/*
 * Keeps the character prefab list and the player's chosen character index, speed and turn in
 * PlayerPrefs, behind one static instance kept across scene loads.
 */
using UnityEngine;

/// <summary>
/// Holds the character prefabs and keeps the selected character, with its speed and turn
/// bonuses, in PlayerPrefs.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public static CharacterManager Instance { get; private set; }

    public GameObject[] characters;

    private const string SELECTED_INDEX_KEY = "CharacterManager_SelectedIndex";
    private const string SELECTED_SPEED_KEY = "CharacterManager_SelectedSpeed";
    private const string SELECTED_TURN_KEY = "CharacterManager_SelectedTurn";

    /// <summary>
    /// With nothing stored, the index reads 0 and the speed and turn bonuses read 0.
    /// </summary>
    public int SelectedCharacterIndex
    {
        get { return PlayerPrefs.GetInt(SELECTED_INDEX_KEY, 0); }
        set { PlayerPrefs.SetInt(SELECTED_INDEX_KEY, value); }
    }

    public float SelectedCharacterSpeed
    {
        get { return PlayerPrefs.GetFloat(SELECTED_SPEED_KEY, 0); }
        set { PlayerPrefs.SetFloat(SELECTED_SPEED_KEY, value); }
    }

    public float SelectedCharacterTurn
    {
        get { return PlayerPrefs.GetFloat(SELECTED_TURN_KEY, 0); }
        set { PlayerPrefs.SetFloat(SELECTED_TURN_KEY, value); }
    }

    void Awake()
    {
        // The first instance to wake becomes Instance; any later one destroys its own object.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
