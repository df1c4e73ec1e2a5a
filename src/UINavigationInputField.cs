/*
 * Adapts the navigation graph to an InputField. The same axis moves and the shared lastNav
 * cooldown apply, but Submit or the btnTrigger button puts the field into text editing instead of
 * clicking a button. Awake, Update and Select fully override the base, so no highlight image is
 * created, btn is never looked up and ForceSelect never runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINavigationInputField : UINavigationElement
{
    private InputField field;

    public override void Awake()
    {
        field = GetComponent<InputField>();
        // Turning off the field's own navigation leaves axis moves to this class's Update.
        Navigation nav = field.navigation;
        nav.mode = Navigation.Mode.None;
        field.navigation = nav;

        if (selected)
        {
            field.Select();
        }
    }

    public override void Update()
    {
        if (selected)
        {
            // While the text is edited, the axes' keys type and do not move focus.
            if (!field.isFocused && Time.realtimeSinceStartup >= lastNav + COOLDOWNNAV)
            {
                if ((Input.GetAxis("Vertical") > 0 || Input.GetAxis("Vertical2") > 0) && up != null)
                {
                    selected = false;
                    up.Select(Direction.Up);
                }
                else if ((Input.GetAxis("Vertical") < 0 || Input.GetAxis("Vertical2") < 0) && down != null)
                {
                    selected = false;
                    down.Select(Direction.Down);
                }
                else if ((Input.GetAxis("Horizontal") > 0 || Input.GetAxis("Horizontal2") > 0) && right != null)
                {
                    selected = false;
                    right.Select(Direction.Right);
                }
                else if ((Input.GetAxis("Horizontal") < 0 || Input.GetAxis("Horizontal2") < 0) && left != null)
                {
                    selected = false;
                    left.Select(Direction.Left);
                }
            }

            // Submit starts editing and may then pass focus straight on to selectOnClick.
            if (field.interactable && Input.GetButtonDown("Submit"))
            {
                field.ActivateInputField();
                if (selectOnClick != null)
                {
                    selected = false;
                    selectOnClick.Select(Direction.None);
                }
            }
        }

        // Checked even when the field is not selected, and blockedBy is not consulted.
        if (field.interactable && BtnTrigger())
        {
            field.ActivateInputField();
            if (selectOnClick != null)
            {
                selected = false;
                selectOnClick.Select(Direction.None);
            }
        }
    }

    /// <summary>
    /// Forwards past inactive elements the same way as the base; an active field only stamps
    /// lastNav, takes the flag and receives focus.
    /// </summary>
    public override void Select(Direction dir)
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
        field.Select();
    }
}
