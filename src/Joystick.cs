/*
 * Turns a touch inside a square screen area into a joystick vector from -1 to 1 per axis and moves
 * a stick graphic to follow it. Start must run first: it squares the area and caches its pixel
 * rect, which Update then reads every frame. Update also times touches in the area and calls
 * CarPlayer.I.TankAimTap for short ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick : MonoBehaviour
{
    public RectTransform area;
    public RectTransform stick;
    public RectTransform rT;

    public Vector2 minInput;

    private Vector2 inputPos;
    public Vector2 input;
    private Vector2 stickPos;

    private float areaSize = 300f;
    private Rect areaRect;

    private int frameCounter;
    /// <summary>
    /// A touch in the area that ends after at most this many counted frames counts as a tap. Frames
    /// are counted only while the touch is neither beginning nor ending.
    /// </summary>
    public int frameThreshold;

    #region Unity callbacks

    private void Start()
    {
        // Size the area from its width fraction and force the height to match in pixels, making it
        // square. For example, anchors 0.05–0.3 on a 1920-wide screen give 480 px, so anchorMax.y
        // becomes anchorMin.y + 480/1080 ≈ anchorMin.y + 0.444.
        areaRect.x = area.anchorMin.x * Screen.width;
        areaRect.y = area.anchorMin.y * Screen.height;
        areaSize = (area.anchorMax.x - area.anchorMin.x) * Screen.width;

        Vector2 tempAnchorMax = area.anchorMax;
        tempAnchorMax.y = area.anchorMin.y + areaSize / Screen.height;
        area.anchorMax = tempAnchorMax;

        area.anchoredPosition = Vector2.zero;
        areaRect.height = areaRect.width = areaSize;
    }

    private void Update()
    {
        // Reset to the centre each frame, so the input is zero when no touch lies inside the rect.
        inputPos.x = areaRect.x + areaSize / 2f;
        inputPos.y = areaRect.y + areaSize / 2f;

        for (int i = 0; i < Input.touches.Length; i++)
        {
            var touchPosition = Input.touches[i].position;

            if (RectTransformUtility.RectangleContainsScreenPoint(area, touchPosition))
            {
                var touch = Input.touches[i];
                if (touch.phase == TouchPhase.Began)
                {
                    frameCounter = 0;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (frameCounter <= frameThreshold)
                    {
                        CarPlayer.I.TankAimTap();
                    }
                }
                else
                {
                    frameCounter += 1;
                }
            }
            
            if (Contains(touchPosition, areaRect))
            {
                inputPos = touchPosition;
                // Only the first touch inside the rect drives the stick, and later touches skip
                // the tap counting above.
                break;
            }
        }

        stickPos.x = Mathf.Clamp(inputPos.x, areaRect.x, areaRect.x + areaSize);
        stickPos.y = Mathf.Clamp(inputPos.y, areaRect.y, areaRect.y + areaSize);

        Vector2 nInputPos;
        nInputPos.x = stickPos.x - areaRect.x;
        nInputPos.y = stickPos.y - areaRect.y;

        input.x = nInputPos.x / areaSize;
        input.y = nInputPos.y / areaSize;
        
        // Maps 0..1 onto -1..1. For example, a touch three quarters across gives (0.75 - 0.5) * 2
        // = 0.5.
        input.x = (input.x - 0.5f) * 2;
        input.y = (input.y - 0.5f) * 2;

        // min
        if (Mathf.Abs(input.x) < minInput.x) input.x = 0;
        if (Mathf.Abs(input.y) < minInput.y) input.y = 0;
        
        // to local position, and clamp
        stickPos.x = nInputPos.x - areaSize / 2f;
        stickPos.y = nInputPos.y - areaSize / 2f;

        // Limits the stick's travel to a circle of radius areaSize / 2.5 (192 px for a 480 px
        // area), while input keeps the full square range.
        stickPos = Vector2.ClampMagnitude(stickPos, areaSize / 2.5f);
        // The stick's screen-pixel position, divided by rT's local scale on each axis.
        stick.anchoredPosition = new Vector2((areaRect.x + areaSize / 2f + stickPos.x) / rT.localScale.x,
            (areaRect.y + areaSize / 2f + stickPos.y) / rT.localScale.y);
    }

    private bool Contains(Vector2 v, Rect r)
    {
        // The comparisons are strict, so a point exactly on an edge counts as outside.
        return v.x > r.x && v.x < r.x + r.width && v.y > r.y && v.y < r.y + r.height;
    }

    private void OnGUI()
    {
    }
    #endregion

}
