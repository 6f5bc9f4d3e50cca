/*
 * Appends debug messages to a UI Text, reachable through a static instance set in Awake; ClearText
 * empties it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Debugger : MonoBehaviour
{
    [SerializeField]
    private Text _text;
    public static Debugger instance;
    // Use this for initialization
    private void Awake ()
    {
        instance = this;
    }
	
   public void Print(string message)
    {
        // No separator is inserted between messages.
        _text.text += message;
    }

    public void ClearText()
    {
        _text.text = string.Empty;
    }
}
