using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using BeltezaGames;

/// <summary>
/// Carousel of character prefabs spaced along x. A swipe drags them all, the one nearest the center
/// snaps to it, and the price, unlock and select UI follow the centered character.
/// </summary>
public class CharacterScroller : MonoBehaviour
{
    [Header("Object References")]

    [SerializeField] private Text totalCoinsTxt;
    [SerializeField] private Text characterPriceTxt;
    [SerializeField] private Text speedBonus;
    [SerializeField] private Text turnBonus;
    [SerializeField] private Image priceImg;
    [SerializeField] private Button selectButon;
    [SerializeField] private Button unlockButton;
    [SerializeField] GameObject _coinStore;

    private GameObject currentCharacter;
    private GameObject lastCurrentCharacter;
    private IEnumerator rotateCoroutine;
    private IEnumerator snapCoroutine;
    private Vector3 startPos;
    private Vector3 endPos;
    private float startTime;
    private float endTime;
    private bool isCurrentCharacterRotating;
    private bool hasMoved;
    [SerializeField] Image _previous;
    [SerializeField] Image _next;
    [SerializeField] Color _fade;
    [SerializeField] Color _fullColor;

    [Header("Scroller Config")]

    [SerializeField] private float minCharacterScale = 1;
    [SerializeField] private float maxCharacterScale = 2;
    [SerializeField] private float characterSpace = 5;
    [SerializeField] private float moveForwardAmount = 2;
    [SerializeField] private float swipeThresholdX = 5;
    [SerializeField] private float swipeThresholdY = 30;
    [SerializeField] private float rotateSpeed = 30;
    [SerializeField] private float snappingTime = 0.3f;
    [SerializeField] private float resetRotateSpeed = 180;
    [SerializeField, Range(0.1f, 1f)] private float scrollSpeedFactor = 0.25f;
    [SerializeField] private Color lockedColor = Color.black;

    List<GameObject> listCharacter = new List<GameObject>();
    Vector3 centerPoint = Vector3.zero;
    Vector3 originalScale = Vector3.one;
    Vector3 originalRotation = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        int baseSelectedCharacterIndex = CharacterManager.Instance.SelectedCharacterIndex;
        // Keeps a stored index outside the array from selecting a missing character.
        baseSelectedCharacterIndex = Mathf.Clamp(baseSelectedCharacterIndex, 0, CharacterManager.Instance.characters.Length - 1);

        for (int i = 0; i < CharacterManager.Instance.characters.Length; i++)
        {
            // Places the selected character at the center: with selection 2 and spacing 5,
            // character 0 sits at x = -10.
            int seq = i - baseSelectedCharacterIndex;
            GameObject character = Instantiate(CharacterManager.Instance.characters[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z)) as GameObject;

            CharacterInfo charInfo = character.GetComponent<CharacterInfo>();
            // The array index is saved as SelectedCharacterIndex in SelectButton.
            charInfo.characterSequenceNumber = i;

            listCharacter.Add(character);
            character.transform.localScale = originalScale;
            character.transform.position = centerPoint + new Vector3(seq * characterSpace, 0, 0);

            character.transform.parent = transform;
        }

        currentCharacter = listCharacter[baseSelectedCharacterIndex];
        // Only the starting character is enlarged and moved forward; the others keep originalScale
        // until the first swipe rescales them.
        currentCharacter.transform.localScale = maxCharacterScale * originalScale;
        currentCharacter.transform.position += moveForwardAmount * Vector3.forward;
        lastCurrentCharacter = null;
    }

    // Update is called once per frame
    void Update()
    {
        //Check if player is swiping to left or right        
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
            startTime = Time.time;
            // Cleared on every press, so a tap without a swipe never triggers a snap on release.
            hasMoved = false;
        }
        else if (Input.GetMouseButton(0))
        {
            endPos = Input.mousePosition;
            endTime = Time.time;

            float diffX = Mathf.Abs(startPos.x - endPos.x);
            float diffY = Mathf.Abs(startPos.y - endPos.y);

            // The drag must be mostly horizontal: at least swipeThresholdX across and at most
            // swipeThresholdY vertically.
            if (diffX >= swipeThresholdX && diffY <= swipeThresholdY)
            {
                //Character will scroll when the difference is bigger than the threshold. Otherwise don't.
                hasMoved = true;

                //Stop spining and reset rotation
                if (isCurrentCharacterRotating)
                {
                    StopRotateCurrentCharacter(true);
                }

                //Calculate the speed by dividing the smap traveled distance with the time
                float swipeSpeed = diffX / (endTime - startTime);

                //First, get the vecto that define the scroll direction
                Vector3 scrollVector = startPos.x - endPos.x < 0 ? Vector3.right : Vector3.left;
                // Example: 20 px in 0.05 s is a speed of 400; dividing by 10 and multiplying by
                // 0.25 moves 10 units per second, scaled by deltaTime.
                Vector3 moveVector = scrollVector * (swipeSpeed / 10.0f) * scrollSpeedFactor * Time.deltaTime;

                //Move all characters with the same vector
                for (int i = 0; i < listCharacter.Count; i++)
                {
                    MoveAndScaleCharacter(listCharacter[i].transform, moveVector);                    
                }

                //Save the swipe end position and end time
                startPos = endPos;
                startTime = endTime;
            }
        }

        //Check if player has swipe the scroller and released their swipe. 
        //Check if the character has scrolled away
        //Also checks the current character to see if it is locked, then draw the locking UI.
        if (Input.GetMouseButtonUp(0) && hasMoved)
        {
            // The old character is kept so the check below notices the change.
            lastCurrentCharacter = currentCharacter;
            currentCharacter = GetCharacterNearestToCenter();
            // Positive when the new character is left of center, which shifts every character
            // right.
            float snapDistance = centerPoint.x - currentCharacter.transform.position.x;
            // A snap still running is stopped, so the new one alone centers the character.
            if (snapCoroutine != null)
            {
                StopCoroutine(snapCoroutine);
            }
            snapCoroutine = SnappingAndRotating(snapDistance);
            StartCoroutine(snapCoroutine);
        }

        //Update Texts
        totalCoinsTxt.text = CoinManager.Instance.Coins.ToString();
        CharacterInfo charData = currentCharacter.GetComponent<CharacterInfo>();
        if (!charData.isFree)
        {
            characterPriceTxt.gameObject.SetActive(true);            
            characterPriceTxt.text = charData.characterPrice.ToString();
            priceImg.gameObject.SetActive(true);
        }
        else
        {
            characterPriceTxt.gameObject.SetActive(false);
            priceImg.gameObject.SetActive(false);
        }
        
            // lastCurrentCharacter is null at first, so this runs from the first frame, and again
            // after each release that changes the character.
            if (currentCharacter != lastCurrentCharacter)
            {
                if (charData.IsUnlocked)
                {
                    unlockButton.gameObject.SetActive(false);
                    selectButon.gameObject.SetActive(true);
                    characterPriceTxt.gameObject.SetActive(false);
                    priceImg.gameObject.SetActive(false);
                }
                else
                {
                    selectButon.gameObject.SetActive(false);
                    unlockButton.gameObject.SetActive(true);
                    unlockButton.interactable = true;
                    characterPriceTxt.gameObject.SetActive(true);
                    priceImg.gameObject.SetActive(true);
                }
            }
                
            // The cast comes before the division, so it is integer division: turn 25 shows 2, turn
            // -15 shows -1 and turn 5 shows "+0".
            int speedUpBy = (int)charData.turn / 10;

            speedBonus.text = charData.speed >= 0 ? "+" + charData.speed : charData.speed.ToString();
            turnBonus.text = charData.turn >= 0 ? "+" + speedUpBy : speedUpBy.ToString();

        // Checked every frame, so a character unlocked elsewhere switches to the select button at
        // once.
        if (charData.IsUnlocked)
        {
            unlockButton.gameObject.SetActive(false);
            selectButon.gameObject.SetActive(true);
            characterPriceTxt.gameObject.SetActive(false);
            priceImg.gameObject.SetActive(false);
        }

        //Set button active on the edge
        Debug.Log(currentCharacter.name);
        // Matches prefab names plus the "(Clone)" suffix that Instantiate adds; renaming the
        // prefabs changes which arrow fades.
        if (currentCharacter.name.Equals("Char_0(Clone)"))
        {
            _previous.color = _fade;
            _next.color = _fullColor;
        }
        else if (currentCharacter.name.Equals("Char_8(Clone)"))
        {
            _next.color = _fade;
            _previous.color = _fullColor;
        }
        else
        {
            _previous.color = _fullColor;
            _next.color = _fullColor;
        }
    }

    /// <summary>
    /// Gets the character nearest to center.
    /// In other words, this function will detect the nearest characetr to the center, which will be used as the next current character.
    /// </summary>
    /// <returns>The character nearest to center.</returns>
    GameObject GetCharacterNearestToCenter()
    {
        // A value of -1 marks "none found yet", so the first character is always taken; ties keep
        // the earlier index, and an empty list returns null.
        float centerDistance = -1;
        GameObject nearestCharacter = null;

        for (int i = 0; i < listCharacter.Count; i++)
        {
            float absoluteX = Mathf.Abs(listCharacter[i].transform.position.x - centerPoint.x);

            if (absoluteX < centerDistance || centerDistance < 0)
            {
                centerDistance = absoluteX;
                nearestCharacter = listCharacter[i];
            }
        }

        return nearestCharacter;
    }

    /// <summary>
    /// Moves and scales the character based on its distance to center
    /// The characters that are closer to the center will be scaled up and moved forwards
    /// </summary>
    /// <param name="c">Character.</param>
    /// <param name="moveVector">Move vector</param>
    void MoveAndScaleCharacter(Transform c, Vector3 moveVector)
    {
        //First, move the character with the move vector
        c.position += moveVector;

        //Detect the character distance to center
        float centerDistance = Mathf.Abs(c.position.x - centerPoint.x);
        // Only characters within half a spacing of the center grow. With spacing 5, a distance of
        // 1 gives factor 0.6, scale 1.6 for a range of 1 to 2, and a forward offset of 1.2 for
        // moveForwardAmount 2.
        if (centerDistance < characterSpace / 2.0f)
        {
            //This is the range from 0 to 1, 0 when the character is furthest from the center and 1 when the character is at the center
            float factor = 1 - (centerDistance / (characterSpace / 2.0f));

            //Calculate the scale factor
            float scaleFactor = Mathf.Lerp(minCharacterScale, maxCharacterScale, factor);
            c.localScale = scaleFactor * originalScale;
            float forwardAmount = Mathf.Lerp(0, moveForwardAmount, factor);

            //Move the character forward when it's closed to the center
            Vector3 newPos = c.position;
            // z is set from centerPoint rather than added to, so repeated calls do not accumulate
            // depth.
            newPos.z = centerPoint.z + forwardAmount;
            c.position = newPos;
        }
        else
        {
            //Keep the other characters smaller and behind the currentCharacter
            c.localScale = minCharacterScale * originalScale;

            Vector3 newPos = c.position;
            newPos.z = centerPoint.z;
            // Restores the base depth once a character leaves the center zone.
            c.position = newPos;
        }
    }



    /// <summary>
    /// Coroutine to snap the nearest cahracter to center
    /// </summary>
    /// <returns>The and rotating.</returns>
    /// <param name="snapDistance">Snap distance.</param>
    IEnumerator SnappingAndRotating(float snapDistance)
    {        
        float snapDistanceAbs = Mathf.Abs(snapDistance);
        float snapSpeed = snapDistanceAbs / snappingTime;
        // A zero distance gives NaN here, but the loop below is then skipped, so the NaN is never
        // used.
        float sign = snapDistance / snapDistanceAbs;

        float movedDistance = 0;
        // The tick sounds once at the start of every snap.
        SoundManager.Instance.PlaySound(SoundManager.Instance.tick, true, 1f);
        while (Mathf.Abs(movedDistance) < snapDistanceAbs)
        {
            float dis = sign * snapSpeed * Time.deltaTime;

            float remainedDistance = Mathf.Abs(snapDistanceAbs - Mathf.Abs(movedDistance));
            // The last step is clamped so the total movement equals snapDistance exactly.
            dis = Mathf.Clamp(dis, -remainedDistance, remainedDistance);

            Vector3 moveVector = new Vector3(dis, 0, 0);
            for (int i = 0; i < listCharacter.Count; i++)
            {
                MoveAndScaleCharacter(listCharacter[i].transform, moveVector);
            }
            movedDistance += dis;

            yield return null;
        }
        
        //Directly check the not selected character if they are unlocked for not.

        CharacterInfo charData = currentCharacter.GetComponent<CharacterInfo>();        
        // After the snap, an unlocked character shows the select button.
        if (charData.IsUnlocked)
        {
            unlockButton.gameObject.SetActive(false);
            selectButon.gameObject.SetActive(true);
            characterPriceTxt.gameObject.SetActive(false);
            priceImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stop the current character rotation, will reset the rotation if the flag resetRotation set true
    /// </summary>
    /// <param name="resetRotation">If set to <c>true</c> reset rotation.</param>
    private void StopRotateCurrentCharacter(bool resetRotation = false)
    {
        // The handle is null until rotation has started once.
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
        }

        isCurrentCharacterRotating = false;

        if (resetRotation)
        {
            // The reset is not stored, so StopRotateCurrentCharacter cannot cancel it.
            StartCoroutine(CRResetCharacterRotation(currentCharacter.transform));
        }
    }

    /// <summary>
    /// Start rotation for current character
    /// </summary>
    private void StartRotateCurrentCharacter()
    {
        StopRotateCurrentCharacter(false);

        rotateCoroutine = CRRotateCharacter(currentCharacter.transform);
        StartCoroutine(rotateCoroutine);
        isCurrentCharacterRotating = true;
    }

    /// <summary>
    /// Reset the character rotation smoothly
    /// </summary>
    /// <returns>The reset character rotation.</returns>
    /// <param name="charTf">Char tf.</param>
    IEnumerator CRResetCharacterRotation(Transform charTf)
    {
        Vector3 startRotation = charTf.rotation.eulerAngles;
        Vector3 endRotation = originalRotation;

        float timePast = 0;
        // Only the y difference sets the duration: 90 degrees at 180 per second takes 0.5 s. A
        // zero angle skips the loop, and Lerp clamps the overshoot on the last step.
        float rotateAngle = Mathf.Abs(endRotation.y - startRotation.y);
        float rotateTime = rotateAngle / resetRotateSpeed;

        while (timePast < rotateTime)
        {
            timePast += Time.deltaTime;
            Vector3 rotation = Vector3.Lerp(startRotation, endRotation, timePast / rotateTime);
            charTf.rotation = Quaternion.Euler(rotation);
            yield return null;
        }
    }

    /// <summary>
    /// Rotate the character by rotating the Y axis.
    /// </summary>
    /// <returns>The rotate character.</returns>
    /// <param name="charTf">Char tf.</param>
    IEnumerator CRRotateCharacter(Transform charTf)
    {
        // Runs until stopped through StopRotateCurrentCharacter.
        while (true)
        {
            charTf.Rotate(new Vector3(0, rotateSpeed * Time.deltaTime, 0));
            yield return null;
        }
    }

    public void Test()
    {
        // Grants 777 reward coins and triggers the daily reward button through UIManager.
        UIManager.Instance.HandleRewardCoinsAfterWatchAd(777);
        UIManager.Instance.DailyRewardBtn();
    }

    /// <summary>
    /// Unlock the current character and save its unlocked status
    /// </summary>
    public void UnlockButton()
    {
        Debug.Log("CoinManager.Instance.Coins " + CoinManager.Instance.Coins + " currentCharacter.GetComponent<CharacterInfo>().characterPrice " + currentCharacter.GetComponent<CharacterInfo>().characterPrice);
        
        // Too few coins plays the error sound, opens the coin store and leaves the character
        // locked.
        if (CoinManager.Instance.Coins < currentCharacter.GetComponent<CharacterInfo>().characterPrice)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.error, true, 1f);
            _coinStore.SetActive(true);
            return;
        }
        else
        {
            // The buttons switch only when Unlock reports success.
            bool succesUnlocking = currentCharacter.GetComponent<CharacterInfo>().Unlock();
            if (succesUnlocking)
            {
                unlockButton.gameObject.SetActive(false);
                selectButon.gameObject.SetActive(true);
                SoundManager.Instance.PlaySound(SoundManager.Instance.unlock, true, 1f);
            }
        }
    }

    /// <summary>
    /// Set the current character as the selected character and move back to the gameplay scene
    /// </summary>
    public void SelectButton()
    {
        // true starts the next game at once; Back sets it to false.
        GameManager.isRestart = true;//Quickstart
        // The index, speed and turn are stored before the scene load so that Gameplay can read
        // them.
        CharacterManager.Instance.SelectedCharacterIndex = currentCharacter.GetComponent<CharacterInfo>().characterSequenceNumber;
        CharacterManager.Instance.SelectedCharacterSpeed = currentCharacter.GetComponent<CharacterInfo>().speed;
        CharacterManager.Instance.SelectedCharacterTurn = currentCharacter.GetComponent<CharacterInfo>().turn;

        SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
        SceneManager.LoadScene("Gameplay");
    }   

    public void Back()
    {
        GameManager.isRestart = false;
        SceneManager.LoadScene("Gameplay");
        SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
    }
}
