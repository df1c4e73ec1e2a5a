/*
 * Replaces Unity's automatic UI navigation with a hand-wired graph in which each element names its
 * up, down, left and right neighbours. Only the element whose selected flag is true reads input in
 * Update. A move hands the flag to a neighbour through Select, which stamps the static lastNav
 * shared by every element and subclass, so one 0.3 second real-time cooldown governs all moves.
 * Submit, or the configured A/B button, invokes the Button's onClick and can pass selection on to
 * selectOnClick.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UINavigationElement : MonoBehaviour
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    public enum ButtonTrigger
    {
        None,
        A,
        B
    }

    /// <summary>
    /// True on the element that currently owns focus and reads navigation input; an element that is
    /// true at Awake starts out selected.
    /// </summary>
    public bool selected = false;

    public ButtonTrigger btnTrigger = ButtonTrigger.None;

    /// <summary>
    /// Objects that suppress the btnTrigger shortcut while they are active in the hierarchy.
    /// </summary>
    public GameObject[] blockedBy;

    [Header("Navigation")]
    public UINavigationElement up;
    public UINavigationElement down;
    public UINavigationElement left;
    public UINavigationElement right;

    [Header("Select On Click")]
    public UINavigationElement selectOnClick;

    public const float COOLDOWNNAV = 0.3f;

    private Button btn;
    public RectTransform selectedImage;

    /// <summary>
    /// Real time of the last selection change, shared by all instances; using
    /// Time.realtimeSinceStartup keeps the cooldown working while Time.timeScale is 0.
    /// </summary>
    public static float lastNav = 0f;

    public virtual void Awake()
    {
        btn = GetComponent<Button>();
        // Turning off the Button's own navigation stops the EventSystem from also moving the
        // selection on the axis input this class reads.
        Navigation nav = btn.navigation;
        nav.mode = Navigation.Mode.None;
        btn.navigation = nav;

        if (Utility.I.selectedImagePrefab != null)
        {
            selectedImage = Instantiate(Utility.I.selectedImagePrefab).GetComponent<RectTransform>();
            // Passing worldPositionStays false and zeroing anchoredPosition and sizeDelta lays the
            // highlight over its anchor rectangle, and SetAsFirstSibling draws it behind the
            // button's other children.
            selectedImage.SetParent(this.transform, false);
            selectedImage.localScale = Vector3.one;
            selectedImage.position = Vector3.zero;
            selectedImage.anchoredPosition = Vector2.zero;
            selectedImage.sizeDelta = Vector2.zero;
            selectedImage.SetAsFirstSibling();
            selectedImage.gameObject.SetActive(false);
        }

        if (selected)
        {
            btn.Select();
        }
    }

    void OnDisable()
    {
        // Clearing the flag stops a re-enabled element from reading input as if it still held
        // focus.
        selected = false;
        if (selectedImage != null && selectedImage.gameObject.activeSelf)
        {
            selectedImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true only on the frame the mapped button goes down: A maps to Submit, B maps to
    /// Cancel, and None never fires.
    /// </summary>
    protected bool BtnTrigger()
    {
        if (btnTrigger == ButtonTrigger.None)
        {
            return false;
        }

        if (btnTrigger == ButtonTrigger.A)
        {
            return Input.GetButtonDown("Submit");
        }

        if (btnTrigger == ButtonTrigger.B)
        {
            return Input.GetButtonDown("Cancel");
        }

        return false;
    }

    public virtual void Update()
    {
        bool clicked = false;
        if (selected)
        {
            // Puts this object back as the EventSystem selection on any frame where something else
            // has taken it.
            if (EventSystem.current.currentSelectedGameObject != this.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(btn.gameObject, null);
            }

            if (selectedImage != null && !btn.interactable
                && !selectedImage.gameObject.activeSelf)
            {
                selectedImage.gameObject.SetActive(true);
            }

            // Allows only one move per frame, checked in the order up, down, right, left, and
            // either axis of a pair counts. With lastNav at 10.0, the next move is accepted from
            // 10.3.
            if (Time.realtimeSinceStartup >= lastNav + COOLDOWNNAV)
            {
                if ((Input.GetAxis("Vertical") > 0 || Input.GetAxis("Vertical2") > 0) && up != null)
                {
                    if (selectedImage != null)
                    {
                        selectedImage.gameObject.SetActive(false);
                    }
                    selected = false;
                    up.Select(Direction.Up);
                }
                else if ((Input.GetAxis("Vertical") < 0 || Input.GetAxis("Vertical2") < 0) && down != null)
                {
                    if (selectedImage != null)
                    {
                        selectedImage.gameObject.SetActive(false);
                    }
                    selected = false;
                    down.Select(Direction.Down);
                }
                else if ((Input.GetAxis("Horizontal") > 0 || Input.GetAxis("Horizontal2") > 0) && right != null)
                {
                    if (selectedImage != null)
                    {
                        selectedImage.gameObject.SetActive(false);
                    }
                    selected = false;
                    right.Select(Direction.Right);
                }
                else if ((Input.GetAxis("Horizontal") < 0 || Input.GetAxis("Horizontal2") < 0) && left != null)
                {
                    if (selectedImage != null)
                    {
                        selectedImage.gameObject.SetActive(false);
                    }
                    selected = false;
                    left.Select(Direction.Left);
                }
            }

            if (btn.interactable && Input.GetButtonDown("Submit"))
            {
                btn.onClick.Invoke();
                // Recorded so that the btnTrigger check below cannot invoke onClick a second time
                // in the same frame when btnTrigger is A.
                clicked = true;
                if (selectOnClick != null)
                {
                    if (selectedImage != null)
                    {
                        selectedImage.gameObject.SetActive(false);
                    }
                    selected = false;
                    selectOnClick.Select(Direction.None);
                }
            }
        }

        // Works whether or not this element is selected, unless Submit already clicked it above. It
        // is ignored while any blockedBy object is active; blockedBy must not be null.
        if (btn.interactable && !clicked && BtnTrigger())
        {
            for (int i = 0; i < blockedBy.Length; ++i)
            {
                if (blockedBy[i].activeInHierarchy)
                {
                    return;
                }
            }

            btn.onClick.Invoke();
            if (selectOnClick != null)
            {
                if (selectedImage != null)
                {
                    selectedImage.gameObject.SetActive(false);
                }
                selected = false;
                selectOnClick.Select(Direction.None);
            }
        }
    }

    /// <summary>
    /// An inactive target passes the request on to its own neighbour in the same direction, so
    /// moves skip over hidden elements; Direction.None has nothing to skip to and only logs an
    /// error.
    /// </summary>
    public virtual void Select(Direction dir)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            if (dir == Direction.Up)
            {
                up.Select(dir);
            }
            else if (dir == Direction.Down)
            {
                down.Select(dir);
            }
            else if (dir == Direction.Left)
            {
                left.Select(dir);
            }
            else if (dir == Direction.Right)
            {
                right.Select(dir);
            }
            else if (dir == Direction.None)
            {
                Debug.LogError("Wat " + this.gameObject.name);
            }
            return;
        }
            
        lastNav = Time.realtimeSinceStartup;
        selected = true;
        // Fetches the Button here if Awake has not set it yet.
        if (btn == null)
        {
            btn = GetComponent<Button>();
        }
        btn.Select();

        if (selectedImage != null && !btn.interactable)
        {
            selectedImage.gameObject.SetActive(true);
        }

        // While time is stopped, the selection is reapplied through ForceSelect, because
        // WaitForEndOfFrame still resumes when Time.timeScale is 0.
        if (Time.timeScale == 0)
        {
            StartCoroutine(ForceSelect());
        }
    }

    /// <summary>
    /// Clears the EventSystem selection at the end of one frame, then sets it back to this button
    /// at the end of the next frame.
    /// </summary>
    IEnumerator ForceSelect()
    {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(btn.gameObject, null);
    }
}
