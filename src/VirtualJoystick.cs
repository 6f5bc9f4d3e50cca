/*
 * Turns presses and drags on a background image into an InputDirection vector no longer than 1,
 * and moves the child knob image to match. Before the first press, Update keeps the direction at
 * (0,1) every frame. After a press, hasMoved stays true, so a release leaves the direction at
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This class that manage our joystick movement, it move up automatically at 0,1 coordinate
/// </summary>
public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{

    private Image backgroundImg;
    private Image joystickImg;
    private bool hasMoved;
    public Vector2 InputDirection { get; private set; }
    [SerializeField] private float _magnitude;

    // Use this for initialization
    void Start()
    {
        backgroundImg = GetComponent<Image>();
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        InputDirection = Vector3.zero;
    }

    void Update()
    {
        if (hasMoved != true)
        {
            StartMove();
        }
    }

    void Move()
    {
        Invoke("StartMove", 0.1f);
    }

    void StartMove()
    {
        //this is move up automactically at 0,1 coordinate
        InputDirection = new Vector3(0, 1);

    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = Vector2.zero;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImg.rectTransform, eventData.position, eventData.pressEventCamera, out pos))
        {
            pos.x = pos.x / backgroundImg.rectTransform.sizeDelta.x;
            pos.y = pos.y / backgroundImg.rectTransform.sizeDelta.y;

            // Assumes a pivot at an edge: with pivot (0,0) and size 200x200, a touch at local
            // (150,50) gives pos (0.75,0.25), then x 0.5 and y -0.5.
            float x = (backgroundImg.rectTransform.pivot.x == 1f) ? pos.x * 2 + 1 : pos.x * 2 - 1;
            float y = (backgroundImg.rectTransform.pivot.y == 1f) ? pos.y * 2 + 1 : pos.y * 2 - 1;

            InputDirection = new Vector3(x, y);
            // Clamps to the unit circle: (1,1) has length about 1.41 and becomes about
            // (0.71,0.71).
            InputDirection = (InputDirection.magnitude > 1) ? InputDirection.normalized : InputDirection;

            // The knob travels up to a third of the background size on each axis.
            joystickImg.rectTransform.anchoredPosition = new Vector2(InputDirection.x * (backgroundImg.rectTransform.sizeDelta.x / 3), InputDirection.y * (backgroundImg.rectTransform.sizeDelta.y / 3));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);

        hasMoved = true;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        InputDirection = Vector3.zero;
        joystickImg.rectTransform.anchoredPosition = Vector2.zero;

    }
}
