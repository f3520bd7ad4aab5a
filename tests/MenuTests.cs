/*
 * Drives the menu scene with clicks, presses and frame steps, and checks what is shown, what lands
 * in the player data, and that no exception reached the host. Each test begins with
 * TestGame.Start, sometimes after editing the player data, so no test relies on another's state.
 * Tip and skin-part checks go through the two helpers at the end, TipTitle and ListedParts. These
 * helpers read the scene hierarchy rather than the managers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Navigation, popups, dialogs, the bobblehead's tips and the skin editor.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Path prefix of the skin menu inside the customize dialog. The (Clone) suffix is the name
    /// Unity gives an instantiated prefab.
    /// </summary>
    private const string Skins = "Canvas/Dialogs/CustomizeSkinDialog(Clone)/Window/SkinMenu/";

    [Fact]
    public void VsOpensCarSelectionOnlyFromPhase18AndBackReturnsToMain()
    {
        // At phase 17 the VS button leaves the main menu in place. A Start with no phase argument
        // must begin at a phase where VS opens car selection.
        TestGame.Start(phase: 17);
        TestGame.Click("Canvas/MainMenu/VSButton");
        Assert.True(TestGame.Shown("Canvas/MainMenu"));

        TestGame.Start();
        TestGame.Click("Canvas/MainMenu/VSButton");
        Assert.True(TestGame.Shown("Canvas/CarSelection"));
        Assert.False(TestGame.Shown("Canvas/MainMenu"));
        TestGame.Click("Canvas/CarSelection/BackButton");
        Assert.True(TestGame.Shown("Canvas/MainMenu"));
        Assert.False(TestGame.Shown("Canvas/CarSelection"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BackOnMainAsksToQuitAndOnlyTheQuitButtonQuits()
    {
        TestGame.Start();
        TestGame.Click("Canvas/MainMenu/BackButton");
        // The quit question reuses the NoCoins popup, so its header text is what identifies it.
        Assert.Equal("Quit?", SceneHelpers.Find("Canvas/Popups/NoCoins/Header").GetComponent<Text>().text);
        TestGame.Click("Canvas/Popups/NoCoins/CloseButton");
        Assert.False(TestGame.Shown("Canvas/Popups/NoCoins"));
        // Closing the popup with its close button must not request quit. Only the Ok button does.
        Assert.False(Application.QuitRequested);

        TestGame.Click("Canvas/MainMenu/BackButton");
        TestGame.Click("Canvas/Popups/NoCoins/OkButton");
        Assert.True(Application.QuitRequested);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NewerStoreVersionInTheTitleDataShowsTheUpdatePromptOnce()
    {
        TestGame.Start();
        Assert.False(TestGame.Shown("Canvas/Popups/UpdateAvailable"));

        // A uniquely named temp file holds the title data, so no other test reads it. Its
        // storeVersion 1.2 is newer than the 1.0 shown in the description.
        string titleData = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".json");
        System.IO.File.WriteAllText(titleData, "{\"storeVersion\": \"1.2\"}");
        // The setup lambda ignores the player data. It only points the PlayFab title data at the
        // file before the game boots.
        TestGame.Start(d => PlayFab.PlayFabStandIn.TitleDataPath = titleData);
        Assert.True(TestGame.Shown("Canvas/Popups/UpdateAvailable"));
        Assert.Equal("1.0 → 1.2", SceneHelpers.Find("Canvas/Popups/UpdateAvailable/Description").GetComponent<Text>().text);
        TestGame.Click("Canvas/Popups/UpdateAvailable/CloseButton");
        // Going to the Football tree and back must not bring the prompt up again, because it
        // appears only once.
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Football");
        TestGame.Click("Canvas/Progression/BackButton");
        Assert.False(TestGame.Shown("Canvas/Popups/UpdateAvailable"));
        System.IO.File.Delete(titleData);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FadeScreenReachesItsTargetAlphaAndCallsBackAfterItsDelay()
    {
        TestGame.Start();
        FadeScreen fade = SceneHelpers.Find("Canvas/MainMenu/FadeScreen").GetComponent<FadeScreen>();
        fade.gameObject.SetActive(true);
        List<string> calls = new List<string>();
        // Nothing has fired after 0.2 s, so each callback waits out the delay. By 1.2 s the whole
        // fade has run and the image sits at the target alpha of 0.5.
        fade.Fade(0.5f, 0.5f, 0.25f, () => calls.Add("start"), () => calls.Add("step"), () => calls.Add("complete"));
        TestGame.Frames(0.2f);
        Assert.Empty(calls);
        TestGame.Frames(1);
        // Only the first, second and last entries are checked, so step may be called more than
        // once in between.
        Assert.Equal(("start", "step", "complete"), (calls.First(), calls[1], calls.Last()));
        Assert.Equal(0.5f, fade.GetComponent<Image>().color.a);

        // A fade to alpha 0 with null start and step callbacks must still call complete and
        // deactivate the fade screen.
        fade.Fade(0, 0.5f, 0, null, null, () => calls.Add("hidden"));
        TestGame.Frames(1);
        Assert.Equal("hidden", calls.Last());
        Assert.False(fade.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SportCardOpensTheMissionTreeOfItsSport()
    {
        TestGame.Start();
        // The Icehockey card must open its own tree at Node11 with the Football tree hidden.
        // activeTree holds the sport name joined to None.
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Icehockey", 2);
        Assert.True(TestGame.Shown("Canvas/Progression/TreeView/IcehockeyTree/Node11"));
        Assert.False(TestGame.Shown("Canvas/Progression/TreeView/FootballTree"));
        Assert.False(TestGame.Shown("Canvas/MainMenu"));
        Assert.Equal("Icehockey_None", GameManager.Instance.activeTree);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MenuManagerBackReopensTheMenuThatShowMenuReplaced()
    {
        TestGame.Start();
        GameObject machine = SceneHelpers.Find("Canvas/PrizeMachine");
        PrizeMachineMenu listed = machine.GetComponent<PrizeMachineMenu>();
        // While DestroyOnClose is set, each GetMenu call returns a new instance, distinct from the
        // previous one and from the menu placed in the scene.
        listed.DestroyOnClose = true;
        PrizeMachineMenu destroyedOnClose = MenuManager.Instance.GetMenu<PrizeMachineMenu>();
        PrizeMachineMenu again = MenuManager.Instance.GetMenu<PrizeMachineMenu>();
        Assert.True(again != destroyedOnClose && again != listed);
        // Cleared so that the scene's own menu is reused from here on.
        listed.DestroyOnClose = false;

        TestGame.Click("Canvas/MainMenu/NavigationBar/Bar/CasinoButton");
        TestGame.Click("Canvas/Casino/PrizeMachineButton");
        Assert.True(machine.activeSelf);
        PrizeMachineMenu other = MenuManager.Instance.GetMenu<PrizeMachineMenu>();
        // Without DestroyOnClose, repeated GetMenu calls return the same instance.
        Assert.Same(other, MenuManager.Instance.GetMenu<PrizeMachineMenu>());
        // Showing another instance hides the open prize machine. Back, called through the console
        // on the object named GameManager, must reactivate it.
        MenuManager.Instance.ShowMenu(other);
        Assert.False(machine.activeSelf);

        Commands.Run("call GameManager MenuManager.Back");
        Assert.True(machine.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SecondDialogWaitsUntilTheFirstIsClosedByItsButton()
    {
        TestGame.Start();
        // Two OkDialogs are shown back to back. After a frame only the first is visible, and the
        // second stays inactive until the first is closed.
        OkDialog first = DialogManager.Instance.GetDialog<OkDialog>();
        first.Show("first");
        OkDialog second = DialogManager.Instance.GetDialog<OkDialog>();
        second.Show("second");
        TestGame.Frames(1);
        Assert.True(first.gameObject.activeInHierarchy);
        Assert.False(second.gameObject.activeSelf);

        TestGame.Press(first.transform.Find("Window/OkButton"));
        // Unity's overloaded == reports a destroyed object as null, so pressing Ok destroyed the
        // first dialog. Only then does the second appear with its own text.
        Assert.True(first == null);
        Assert.True(second.gameObject.activeInHierarchy);
        Assert.Equal("second", second.GetComponentInChildren<Text>().text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CoinsDialogWindowMovesInFromTheEndPointOfItsAnimation()
    {
        TestGame.Start();
        CoinsPurchasedDialog dialog = DialogManager.Instance.GetDialog<CoinsPurchasedDialog>();
        dialog.Show(500);
        // After 0.05 s the window is partway along, with y between 250 and 500. After another
        // second it rests at the origin.
        TestGame.Frames(0.05f);
        Transform window = dialog.transform.Find("Window");
        Assert.InRange(window.position.y, 250f, 500f);
        TestGame.Frames(1);
        Assert.Equal(Vector3.zero, window.position);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TipsShowInOrderThreeAtATime()
    {
        TestGame.Start();
        List<string> shown = new List<string>();
        // Four rounds of leaving and re-entering the main menu. The tips appear in a fixed order,
        // and the fourth return shows none, so three are shown per start.
        for (int i = 0; i < 4; i++)
        {
            shown.Add(TipTitle());
            TestGame.Click("Canvas/MainMenu/VSButton");
            TestGame.Click("Canvas/CarSelection/BackButton");
        }
        Assert.Equal(new[] { "What's new", "Join us", "Tickets", null }, shown);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TipIsNotShownMoreThanItsShowNTimes()
    {
        TestGame.Start(d =>
        {
            // Message 1 has already been shown once, and the saved index is 2. The first tip is
            // therefore Tickets and the next is News. Closing News raises key 1's count to 2,
            // which ties News to key 1.
            d.ShownBobbleheadMessages[1] = 1;
            d.CurrentBobbleheadIndex = 2;
        });
        Assert.Equal("Tickets", TipTitle());
        TestGame.Click("Canvas/MainMenu/VSButton");
        TestGame.Click("Canvas/CarSelection/BackButton");
        Assert.Equal("News", TipTitle());
        TestGame.Click("Canvas/Bobblehead/Messages/Tip/CloseButton");
        Assert.Equal(2, TestGame.Data.ShownBobbleheadMessages[1]);

        // A saved index of 4 leads back to the first tip, What's new.
        TestGame.Restart(d => d.CurrentBobbleheadIndex = 4);
        Assert.Equal("What's new", TipTitle());

        // A saved index past the end of a shorter list, with no tip left to show: no tip, and no hang.
        Task restart = Task.Run(() => TestGame.Restart(d =>
        {
            d.CurrentBobbleheadIndex = 9;
            d.ShownBobbleheadMessages[1] = 2;
            // The message list is replaced by a single tip, id 1, which has already used its 2
            // allowed showings, so no tip is eligible.
            SceneHelpers.Set(NewBobbleheadManager.Instance, "Messages", new List<BobbleheadMessage> { new BobbleheadMessage { Id = 1, ShowNTimes = 2 } });
        }));
        // The restart runs on a worker task, so an endless search for a tip fails the test after
        // 10 s instead of hanging it.
        Assert.True(restart.Wait(10000));
        Assert.Null(TipTitle());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SkinEditorSavesOwnedPartsAndOffersTheUnlockOfOthers()
    {
        // Only the cap helmet part is owned. parts[0] is the cap and parts[1] another helmet part.
        TestGame.Start(d => d.UnlockedParts.Add("rookie_racer_capHelmet"));
        CustomizeSkinDialog dialog = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
        dialog.Show(CarID.rookie_racer, true);
        TestGame.Frames(1);
        SkinPartToggleButton[] parts = dialog.GetComponentsInChildren<SkinPartToggleButton>();

        TestGame.Press(parts[0]);
        // Pressing an owned part saves it straight into the 0_p1 outfit's helmet slot and leaves
        // no action buttons.
        Assert.Equal("rookie_racer_cap", TestGame.Data.CustomOutfits["0_p1"].SkinsetGroupToSkinsetID[SkinGroups.Helmet]);
        Assert.Empty(SceneHelpers.Find(Skins + "ActionButtons").GetComponentsInChildren<Button>());

        // Pressing an unowned part offers only the prize machine unlock and leaves the saved
        // helmet as the cap.
        TestGame.Press(parts[1]);
        Assert.Equal(new[] { "UnlockWithPrizeMachine" }, SceneHelpers.Find(Skins + "ActionButtons").GetComponentsInChildren<Button>().Select(b => b.name));
        Assert.Equal("rookie_racer_cap", TestGame.Data.CustomOutfits["0_p1"].SkinsetGroupToSkinsetID[SkinGroups.Helmet]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SkinEditorListsThePartsOfTheGroupItIsAskedFor()
    {
        TestGame.Start();
        CustomizeSkinDialog dialog = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
        dialog.Show(CarID.rookie_racer, true);
        TestGame.Frames(1);
        // The dialog first lists cap and crown. Switching to the Car group lists its two skins.
        // Showing the dialog again returns to cap and crown.
        Assert.Equal(new[] { "rookie_racer_cap", "rookie_racer_crown" }, ListedParts());

        TestGame.Click(Skins + "Groups/Car");
        Assert.Equal(new[] { "rookie_racer_gold", "rookie_racer_stripes" }, ListedParts());

        dialog.Show(CarID.rookie_racer, true);
        TestGame.Frames(1);
        Assert.Equal(new[] { "rookie_racer_cap", "rookie_racer_crown" }, ListedParts());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TipLeftAndReenteredAtOnceGivesWayToTheNextTip()
    {
        TestGame.Start();
        Assert.Equal("What's new", TipTitle());
        // Leaving 0.2 s into the first tip and coming straight back must move on to the next tip.
        // The image template must not stay shown alongside it.
        TestGame.Click("Canvas/MainMenu/VSButton", 0.2f);
        TestGame.Click("Canvas/CarSelection/BackButton");
        Assert.Equal("Join us", TipTitle());
        Assert.False(TestGame.Shown("Canvas/Bobblehead/Messages/ImageTip"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SkinEditorMarksNoPartOfAGroupWithNoneWorn()
    {
        TestGame.Start();
        CustomizeSkinDialog dialog = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
        dialog.Show(CarID.rookie_racer, true);
        TestGame.Frames(1);
        // A helmet part is pressed first so that a selection exists. The Car group, where nothing
        // is worn, must then show no Selected marker on any part.
        TestGame.Press(dialog.GetComponentsInChildren<SkinPartToggleButton>()[1]);

        TestGame.Click(Skins + "Groups/Car");
        Assert.All(dialog.GetComponentsInChildren<SkinPartToggleButton>(), part => Assert.False(part.transform.Find("Selected").gameObject.activeSelf));
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Returns the title of the shown tip template, checking Tip before ImageTip, or null when
    /// neither is shown.
    /// </summary>
    private static string TipTitle()
    {
        foreach (string template in new[] { "Tip", "ImageTip" })
        {
            if (TestGame.Shown("Canvas/Bobblehead/Messages/" + template))
            {
                return SceneHelpers.Find("Canvas/Bobblehead/Messages/" + template + "/Title").GetComponent<Text>().text;
            }
        }
        return null;
    }

    private static string[] ListedParts()
    {
        // Parts are rendered under root objects named Rendered Slot, and each slot's rookie_racer
        // model holds the part as its first child. The names are sorted, so slot order does not
        // matter.
        return SceneHelpers.Roots().Where(root => root.name == "Rendered Slot")
            .Select(slot => slot.transform.Find("rookie_racer").GetChild(0).name).OrderBy(name => name).ToArray();
    }
}
