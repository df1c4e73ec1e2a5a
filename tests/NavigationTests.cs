/*
 * Exercises the menu navigation components by building small scenes, driving them with simulated
 * axes and buttons, and asserting which element ends up selected, focused or clicked. Each test
 * first calls NewMenuScene, so an active Utility with a selected-image prefab exists before any
 * navigation element is made. Elements made by Counted add a Button listener that bumps the shared
 * clicks field, so click counts add up across the steps of one test. Input comes only through
 * Push, which drives an axis, and Press, which drives a button, or through axes set directly and
 * held over Host.Run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NavigationTests
{
    /// <summary>
    /// Click total for every Counted element in the current test; xUnit builds a new instance of
    /// the class per test, so it starts at zero each time.
    /// </summary>
    int clicks;

    static void NewMenuScene()
    {
        Host.NewScene();
        var utility = FreeDriveScene.Make("Utility", Vector3.zero, typeof(Utility)).GetComponent<Utility>();
        utility.selectedImagePrefab = Host.Prefab(new GameObject("Selected", typeof(RectTransform), typeof(Image)));
        utility.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the element on a new object that carries the given UI part, or a Button when none is
    /// passed; the object is activated only after the navigation component is added.
    /// </summary>
    static T Nav<T>(Type part = null) where T : UINavigationElement
    {
        var go = FreeDriveScene.Make(typeof(T).Name, Vector3.zero, part ?? typeof(Button));
        var nav = go.AddComponent<T>();
        go.SetActive(true);
        return nav;
    }

    /// <summary>
    /// Each click on this element's Button, whether from Submit, a trigger button or Cancel, adds
    /// one to clicks.
    /// </summary>
    UINavigationElement Counted()
    {
        var nav = Nav<UINavigationElement>();
        nav.GetComponent<Button>().onClick.AddListener(() => clicks++);
        return nav;
    }

    // Waits out the cooldown, then holds the axis for one frame.
    static void Push(string axis, float value)
    {
        Host.Run(0.5f);
        Input.SetAxis(axis, value);
        Host.Frame();
        Input.SetAxis(axis, 0);
    }

    /// <summary>
    /// Unlike Push there is no wait first: the press lands on the very next frame.
    /// </summary>
    static void Press(string button)
    {
        Input.PressButton(button);
        Host.Frame();
    }

    /// <summary>
    /// The EventSystem's selected object, compared against element GameObjects to check focus
    /// rather than the elements' own selected flags.
    /// </summary>
    static GameObject Focused => EventSystem.current.currentSelectedGameObject;

    [Fact]
    public void MenuFocusMovesBetweenButtonsAndClicks()
    {
        NewMenuScene();
        var a = Counted();
        var b = Counted();
        // hidden sits in the down chain but is deactivated, and shortcut has no links at all, so
        // it can only react to a trigger button.
        var hidden = Counted();
        var d = Counted();
        var e = Counted();
        var shortcut = Counted();
        hidden.gameObject.SetActive(false);
        (a.down, b.down, hidden.down, d.right, e.selectOnClick) = (b, hidden, d, e, a);
        var menu = FreeDriveScene.Make("Menu", Vector3.zero, typeof(UINavigationMenu)).GetComponent<UINavigationMenu>();
        menu.firstSelected = a;
        // EnableMenu focuses firstSelected at once, with no frame in between.
        menu.EnableMenu();
        Assert.Same(a.gameObject, Focused);
        // Holding Vertical at -1 walks the down links: after 0.5 s focus is on b, and 0.3 s later
        // it is on d, so the inactive hidden is passed over.
        Input.SetAxis("Vertical", -1);
        Host.Run(0.5f);
        Assert.True(b.selected && !a.selected);
        Host.Run(0.3f);
        Assert.True(d.selected);
        // The held axis is released first; Push then sets and clears Horizontal2 itself, and d's
        // right link leads to e.
        Input.SetAxis("Vertical", 0);
        Push("Horizontal2", 1);
        Assert.True(e.selected);
        // Submit clicks e, the first click, and e's selectOnClick then moves selection back to a.
        Press("Submit");
        Assert.Equal(1, clicks);
        Assert.True(a.selected && !e.selected);

        // Trigger B lets Cancel click shortcut even though it is not selected; once blockedBy
        // lists the active b, the same press is ignored and the count stays at 2.
        shortcut.btnTrigger = UINavigationElement.ButtonTrigger.B;
        Press("Cancel");
        Assert.Equal(2, clicks);
        shortcut.blockedBy = new[] { b.gameObject };
        Press("Cancel");
        Assert.Equal(2, clicks);
        // With trigger A on the selected a, Submit yields just one more click, not two.
        a.btnTrigger = UINavigationElement.ButtonTrigger.A;
        Press("Submit");
        Assert.Equal(3, clicks);

        // A non-interactable button still shows its selection image when selected directly.
        b.GetComponent<Button>().interactable = false;
        b.Select(UINavigationElement.Direction.None);
        Assert.True(b.selectedImage.gameObject.activeSelf);
        // With time stopped, selecting a clears EventSystem focus on the first frame and gives it
        // to a on the second, so the handoff counts frames, not seconds.
        Time.timeScale = 0;
        a.Select(UINavigationElement.Direction.None);
        Host.Frame();
        Assert.Null(Focused);
        Host.Frame();
        Assert.Same(a.gameObject, Focused);
    }

    [Fact]
    public void SliderStepsWithHorizontalAxisAndLeavesWithVertical()
    {
        NewMenuScene();
        var slider = Nav<UINavigationElementSlider>(typeof(Slider));
        var s = slider.GetComponent<Slider>();
        (s.minValue, s.maxValue, s.value) = (0, 3, 1);
        slider.down = Counted();
        slider.Select(UINavigationElement.Direction.None);
        Input.SetAxis("Horizontal", 1);
        Host.Run(1.1f);
        Assert.Equal(3, s.value);
        Host.Run(1);
        Assert.Equal(3, s.value);
        Input.SetAxis("Horizontal", 0);
        // The slider does not use Vertical, so a down push leaves to slider.down.
        Push("Vertical", -1);
        Assert.True(slider.down.selected && !slider.selected);
    }

    [Fact]
    public void InputFieldEditsOnSubmitAndLeavesWithAxes()
    {
        NewMenuScene();
        var field = Nav<UINavigationInputField>(typeof(InputField));
        field.up = Counted();
        // Links go both ways, so the test can leave the field upwards and come back down.
        field.up.down = field;
        field.Select(UINavigationElement.Direction.None);
        Push("Vertical", 1);
        Assert.True(field.up.selected && !field.selected);
        Push("Vertical", -1);
        // Submit on the field starts editing, so the InputField reports isFocused.
        Press("Submit");
        Assert.True(field.GetComponent<InputField>().isFocused);
        // While the field is being edited, the up push does not move selection: the field stays
        // selected and up does not.
        Push("Vertical", 1);
        Assert.True(field.selected && !field.up.selected);
    }

    /// <summary>
    /// Grid option prefab with an inactive highlight border and a lock Image as children; the tests
    /// read borderHighlighted.activeSelf to find the highlighted option and locked.enabled to see
    /// lock state.
    /// </summary>
    static T OptionPrefab<T>() where T : UICustomizationDecalElement
    {
        var go = Host.Prefab(new GameObject("Option", typeof(Button)));
        var option = go.AddComponent<T>();
        option.button = go.GetComponent<Button>();
        option.borderHighlighted = new GameObject("Border");
        option.borderHighlighted.transform.parent = go.transform;
        option.borderHighlighted.SetActive(false);
        option.locked = new GameObject("Lock").AddComponent<Image>();
        option.locked.transform.parent = go.transform;
        return option;
    }

    // Six options on a grid four wide, the third locked.
    (CarCustomization, GameObject, UINavigationElement, UINavigationElement) Customization<TNav, TBuild, TElement>()
        where TNav : UINavigationElement where TBuild : UICustomizationDecal where TElement : UICustomizationDecalElement
    {
        NewMenuScene();
        var prefab = OptionPrefab<TElement>();
        var car = FreeDriveScene.Make("Car", Vector3.zero, typeof(CarCustomization)).GetComponent<CarCustomization>();
        // Decals and wheels both get six entries with index 2 locked, so either grid type sees the
        // same layout.
        car.decals = Enumerable.Range(0, 6).Select(i => new CarCustomization.Decal { locked = i == 2 }).ToArray();
        car.wheels = Enumerable.Range(0, 6).Select(i => new CarCustomization.Wheel { locked = i == 2 }).ToArray();
        car.gameObject.SetActive(true);
        var unlock = new GameObject("Unlock");
        // The unlock panel starts hidden; picking a locked option is expected to show it.
        unlock.SetActive(false);
        var grid = FreeDriveScene.Make("Grid", Vector3.zero, typeof(TBuild), typeof(TNav));
        var build = grid.GetComponent<TBuild>();
        (build.elementPrefab, build.content, build.pnlUnlock) = (prefab, grid.transform, unlock);
        var nav = grid.GetComponent<TNav>();
        (nav.left, nav.selectOnClick) = (Counted(), Counted());
        // Set through reflection because TNav is only a type parameter; each TNav used needs a
        // public pnlUnlock field, or GetField returns null and the SetValue call throws.
        typeof(TNav).GetField("pnlUnlock").SetValue(nav, unlock);
        grid.SetActive(true);
        // Selecting the grid highlights option 0 first, as the decal test asserts before any
        // input.
        nav.Select(UINavigationElement.Direction.None);
        return (car, unlock, nav, nav.left);
    }

    [Fact]
    public void DecalGridMovesOverOptionsAndGasPicksOrOpensUnlock()
    {
        var (car, unlock, grid, left) = Customization<UINavigationDecalSelection, UICustomizationDecal, UICustomizationDecalElement>();
        // Index of the option whose border is active, or -1 when none is.
        Func<int> highlighted = () => Array.FindIndex(car.decals, d => d.decalElement.borderHighlighted.activeSelf);
        Assert.Equal(0, highlighted());
        // Horizontal -1 moves the highlight from 0 to 1, Vertical -1 jumps one row of four from 1
        // to 5, and Vertical 1 goes back up to 1.
        Push("Horizontal", -1);
        Assert.Equal(1, highlighted());
        Push("Vertical", -1);
        Assert.Equal(5, highlighted());
        Push("Vertical", 1);
        Assert.Equal(1, highlighted());
        // Gas applies the highlighted unlocked option, so currentDecal becomes 1.
        Press("Gas");
        Assert.Equal(1, car.currentDecal);
        Push("Horizontal", -1);
        // On locked option 2, Gas opens the unlock panel and moves selection to selectOnClick
        // instead of applying the decal.
        Press("Gas");
        Assert.True(unlock.activeSelf && grid.selectOnClick.selected);
        Assert.NotEqual(2, car.currentDecal);
        // With focus now on selectOnClick, the grid ignores this push, and option 2 stays
        // highlighted with its lock image enabled.
        Push("Horizontal", -1);
        Assert.Equal(2, highlighted());
        Assert.True(car.decals[2].locked && car.decals[2].decalElement.locked.enabled);

        unlock.SetActive(false);
        // After the panel closes and the grid is selected again, one down push and one horizontal
        // -1 push end with left selected and the grid deselected.
        grid.Select(UINavigationElement.Direction.None);
        Push("Vertical", -1);
        Push("Horizontal", -1);
        Assert.True(left.selected && !grid.selected);
    }

    [Fact]
    public void WheelGridConfirmsWithSubmit()
    {
        // Same grid built with wheel types: here Submit, not Gas, applies option 1, and on locked
        // option 2 it opens the unlock panel instead.
        var (car, unlock, grid, _) = Customization<UINavigationWheelSelection, UICustomizationWheels, UICustomizationWheelElement>();
        Push("Horizontal", -1);
        Press("Submit");
        Assert.Equal(1, car.currentWheel);
        Push("Horizontal", -1);
        Press("Submit");
        Assert.True(unlock.activeSelf && grid.selectOnClick.selected && car.wheels[2].locked);
    }

    [Fact]
    public void TrackListScrollsWithHighlightAndLeavesAtEitherEnd()
    {
        NewMenuScene();
        // Track option prefab whose lock child is a plain GameObject, unlike the decal option's
        // Image.
        var prefab = Host.Prefab(new GameObject("Track", typeof(Button))).AddComponent<UITrackSelectionElement>();
        prefab.button = prefab.GetComponent<Button>();
        (prefab.borderHighlighted, prefab.locked) = (new GameObject("Border"), new GameObject("Lock"));
        prefab.borderHighlighted.transform.parent = prefab.locked.transform.parent = prefab.transform;
        var go = FreeDriveScene.Make("Tracks", Vector3.zero, typeof(ScrollRect), typeof(UITrackSelection), typeof(UINavigationTrackSelection));
        var tracks = go.GetComponent<UITrackSelection>();
        // Ten tracks, with index 8 locked.
        tracks.tracks = Enumerable.Range(0, 10).Select(i => new UITrackSelection.Track { locked = i == 8 }).ToArray();
        (tracks.elementPrefab, tracks.content, tracks.pnlUnlock) = (prefab, go.transform, new GameObject("Unlock"));
        tracks.pnlUnlock.SetActive(false);
        var list = go.GetComponent<UINavigationTrackSelection>();
        (list.scrollRect, list.pnlUnlock, list.up, list.down, list.selectOnClick) = (go.GetComponent<ScrollRect>(), tracks.pnlUnlock, Counted(), Counted(), Counted());
        go.SetActive(true);

        list.Select(UINavigationElement.Direction.None);
        // Two down pushes from track 0 reach track 2, and the ScrollRect is expected at normalized
        // position 0.77, to four places, so the view follows the highlight.
        Push("Vertical", -1);
        Push("Vertical", -1);
        Assert.Equal(2, list.currentTrack);
        Assert.Equal(0.77f, list.scrollRect.verticalNormalizedPosition, 4);
        // Of three up pushes, two bring the list back to track 0 and the third leaves to list.up.
        for (int i = 0; i < 3; i++) Push("Vertical", 1);
        Assert.True(list.up.selected && !list.selected && list.currentTrack == 0);
        list.Select(UINavigationElement.Direction.Down);
        // From track 0, nine down pushes reach the last track, 9, and the tenth leaves to
        // list.down.
        for (int i = 0; i < 10; i++) Push("Vertical", -1);
        Assert.True(list.down.selected && !list.selected && list.currentTrack == 9);
        // Entering again from below keeps track 9, and Submit makes it the selected track.
        list.Select(UINavigationElement.Direction.Up);
        Press("Submit");
        Assert.Equal(9, tracks.selectedTrack);
        // Up moves to locked track 8, where Submit opens the unlock panel, moves focus to
        // selectOnClick and leaves selectedTrack at 9.
        Push("Vertical", 1);
        Press("Submit");
        Assert.True(tracks.pnlUnlock.activeSelf && list.selectOnClick.selected && tracks.selectedTrack == 9);
    }

    [Fact]
    public void StartOpensTheQuitPromptOnce()
    {
        NewMenuScene();
        // UIMain holds the quit panel that Start is expected to open.
        var ui = FreeDriveScene.Make("UIMain", Vector3.zero, typeof(UIMain)).GetComponent<UIMain>();
        ui.pnlQuitTestDrive = new GameObject("QuitTestDrive");
        ui.pnlQuitTestDrive.SetActive(false);
        ui.gameObject.SetActive(true);
        var testDrive = FreeDriveScene.Make("TestDrive", Vector3.zero, typeof(UINavigationTestDrive)).GetComponent<UINavigationTestDrive>();
        testDrive.selectedButton = Counted();
        testDrive.gameObject.SetActive(true);
        // The first Start opens the panel and selects selectedButton; after selected is cleared by
        // hand, a second Start leaves it cleared, so the prompt opens only once.
        Press("Start");
        Assert.True(ui.pnlQuitTestDrive.activeSelf && testDrive.selectedButton.selected);
        testDrive.selectedButton.selected = false;
        Press("Start");
        Assert.False(testDrive.selectedButton.selected);
    }
}
