/*
 * Treats a scrolling list of track buttons as one node in the navigation graph. Setup must run
 * before the node is selected: it copies each UITrackSelection track's element into btnsTrack and
 * turns off their Button navigation. While the node is selected, vertical input steps currentTrack
 * through the list, moving the border highlight and the ScrollRect, and leaves for the up or down
 * neighbour only at the ends of the list. Horizontal input leaves at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINavigationTrackSelection : UINavigationElement
{
    public UITrackSelectionElement[] btnsTrack;
    public int currentTrack = 0;
    public GameObject pnlUnlock;

    public ScrollRect scrollRect;

    /// <summary>
    /// Skips the base Awake, so this object needs no Button and gets no highlight image.
    /// </summary>
    public override void Awake()
    {}

    public void Setup()
    {
        UITrackSelection ts = GetComponent<UITrackSelection>();
        btnsTrack = new UITrackSelectionElement[ts.tracks.Length];
        for (int i = 0; i < ts.tracks.Length; ++i)
        {
            btnsTrack[i] = ts.tracks[i].trackElement;
            Navigation nav = btnsTrack[i].button.navigation;
            nav.mode = Navigation.Mode.None;
            btnsTrack[i].button.navigation = nav;
        }
    }

    void OnDisable()
    {
        selected = false;
    }

    /// <summary>
    /// Moves the border from the old track to the new one, clamping the index into range, then
    /// scrolls so the track sits near its place in the list, where 1 is the top. With 10 tracks,
    /// index 5 gives 1 - 6/10 = 0.4. Index 0 gives 0.9 plus a 0.09 nudge, because tracks in the
    /// upper half get an extra tenth, for 0.99.
    /// </summary>
    void SelectTrackElement(int i)
    {
        btnsTrack[currentTrack].borderHighlighted.SetActive(false);
        currentTrack = Mathf.Clamp(i, 0, btnsTrack.Length - 1);
        btnsTrack[currentTrack].button.Select();
        btnsTrack[currentTrack].borderHighlighted.SetActive(true);
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(1f - (currentTrack + 1.0f) / btnsTrack.Length, 0f, 1f);
        if (currentTrack < btnsTrack.Length * 0.5f)
        {
            scrollRect.verticalNormalizedPosition = Mathf.Clamp(scrollRect.verticalNormalizedPosition + (1f - (currentTrack + 1.0f) / btnsTrack.Length) * 0.1f, 0f, 1f);
        }
        lastNav = Time.realtimeSinceStartup;
    }

    public override void Update()
    {
        if (selected)
        {
            // While pnlUnlock is shown, this element ignores all input.
            if (pnlUnlock.activeSelf)
                return;

            if (Time.realtimeSinceStartup >= lastNav + COOLDOWNNAV)
            {
                // A positive vertical axis lowers the index, toward the top of the list. Past
                // either end of the list, focus leaves the list.
                if ((Input.GetAxis("Vertical") > 0 || Input.GetAxis("Vertical2") > 0) && up != null)
                {
                    if (this.gameObject.activeInHierarchy && currentTrack > 0)
                    {
                        SelectTrackElement(currentTrack - 1);
                    }
                    else
                    {
                        selected = false;
                        up.Select(Direction.Down);
                    }
                }
                else if ((Input.GetAxis("Vertical") < 0 || Input.GetAxis("Vertical2") < 0) && down != null)
                {
                    if (this.gameObject.activeInHierarchy && currentTrack < btnsTrack.Length - 1)
                    {
                        SelectTrackElement(currentTrack + 1);
                    }
                    else
                    {
                        selected = false;
                        down.Select(Direction.Up);
                    }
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

            // Submit clicks the current track; if that track's locked object is active afterwards,
            // focus goes to selectOnClick, which must then be set.
            if (btnsTrack[currentTrack].button.interactable && Input.GetButtonDown("Submit"))
            {
                btnsTrack[currentTrack].button.onClick.Invoke();
                if (btnsTrack[currentTrack].locked.activeSelf)
                {
                    selectOnClick.Select(Direction.None);
                }
            }
        }
    }

    /// <summary>
    /// An active list resumes on the track chosen last rather than on the first one.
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
                Debug.LogError("Wat");
            }
            return;
        }

        lastNav = Time.realtimeSinceStartup;
        selected = true;

        SelectTrackElement(currentTrack);
    }
}
