/*
 * xUnit scenarios build small scenes with World helpers, act by invoking button onClick handlers
 * or changing component values, and call Engine.Step so that frame-driven code runs before each
 * assertion. They cover the NPC talk flow, the quest dialog window, HUD inventory counters, quest
 * steps and the UI colour scheme. Every test begins with World.Ground() and then creates only the
 * objects it needs. Static fields in the test classes are overwritten each time a setup helper
 * runs, so no test relies on another test's values.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class TalkTests
{
    static Camera camera;
    static Button next;
    static GTAThirdPersonCharacter player;
    static TalkingWithNPC talk;

    /// <summary>
    /// Places the player 10 units in front of an NPC at the origin and walks it back along -Z, so
    /// the talk starts from the approach and not from a direct call; the static fields keep these
    /// pieces for later assertions.
    /// </summary>
    static void WalkIntoTalk(params TalkingWithNPC.TalkingStep[] steps)
    {
        World.Ground();
        camera = World.CameraRig();
        next = World.TalkingHud();
        player = World.Player(new Vector3(0, 0, 10));
        talk = World.Talk(World.Character("Stranger", Vector3.zero), next, steps);
        World.Walk(player, -Vector3.forward, 60);
    }

    /// <summary>
    /// Strips rich-text tags from the quest log so assertions compare only visible words; for
    /// example "&lt;b&gt;Stranger&lt;/b&gt;" becomes "Stranger".
    /// </summary>
    static string Log => Regex.Replace(QuestLogSystem.Instance.GetComponent<Text>().text, "<[^>]+>", "");

    [Fact]
    public void PlayerWalksIntoTheTalkAndTalksItThrough()
    {
        // The line flagged true is credited to "Player" in the expected log, and the third key
        // appears in the log exactly as written.
        WalkIntoTalk(World.Line("talk_stranger_greeting"), World.Line("talk_player_answer", true), World.Line("missing_key"));
        Assert.False(GameMenu.Instance.GetComponent<Canvas>().enabled);
        Assert.True(Object.FindObjectOfType<TalkingUI>().GetComponent<Canvas>().enabled);
        // The camera has no parent during the talk; after the last step it sits under "Container"
        // again at zero local offset.
        Assert.Null(camera.transform.parent);
        Assert.Equal("Talking", player.GetComponent<Animator>().runtimeAnimatorController.name);
        // The two clicks show the second and third lines, and each logged line is preceded by its
        // speaker's name; the third click ends the talk.
        next.onClick.Invoke();
        next.onClick.Invoke();
        Assert.Equal("Stranger\nHey, you! You look like someone who needs work.\nPlayer\nDepends on what pays.\nStranger\nmissing_key", Log);
        next.onClick.Invoke();
        Assert.Equal("Container", camera.transform.parent.name);
        Assert.Equal(Vector3.zero, camera.transform.localPosition);
        Assert.Equal("Locomotion", player.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.True(GameMenu.Instance.GetComponent<Canvas>().enabled);
        Assert.False(Object.FindObjectOfType<TalkingUI>().GetComponent<Canvas>().enabled);
        // Starting the talk again after it has ended hides the game menu once more.
        talk.StartTalking();
        Assert.False(GameMenu.Instance.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void ATalkWithNoStepsDoesNotStart()
    {
        // With no steps, walking in leaves the menu, the log and the camera rig as they were.
        WalkIntoTalk();
        Assert.True(GameMenu.Instance.GetComponent<Canvas>().enabled);
        Assert.Equal("", Log);
        Assert.Equal("Container", camera.transform.parent.name);
    }
}

public class DialogTests
{
    /// <summary>
    /// Because this field is static and shared between tests, each test that reads it first resets
    /// it to "".
    /// </summary>
    static string ran;

    /// <summary>
    /// Fixed values let the tests compare gold 500 and experience 50 with their displayed text.
    /// </summary>
    static GTADialogWindow Show(GTADialogWindow.AcceptHadler accept, GTADialogWindow.DiscardHandler discard)
    {
        return GTADialogWindow.Show("Docks", "Deliver the car", 500, 50, accept, discard);
    }

    [Fact]
    public void DialogShowsItsAwardsPausesUntilAcceptCloses()
    {
        World.Ground();
        World.DialogPrefab();
        ran = "";
        GTADialogWindow dialog = Show(() => ran += "accept", () => ran += "discard");
        Engine.Step();
        Assert.Equal(new[] { "Docks", "Deliver the car", "500", "50" }, new[] { dialog.titleText, dialog.descrText, dialog.goldText, dialog.expText }.Select(t => t.text));
        Assert.True(dialog.acceptButton.gameObject.activeSelf && dialog.discardButton.gameObject.activeSelf);
        // After Pause is cleared by hand, one step shows it set again, so the open dialog keeps
        // reapplying the pause while it stays open.
        AppInfo.Instance.Pause = false;
        Engine.Step();
        Assert.True(AppInfo.Instance.Pause);
        dialog.acceptButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("accept", ran);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the step
        // destroyed the dialog.
        Assert.True(dialog == null);
        Assert.False(AppInfo.Instance.Pause);
    }

    [Fact]
    public void AButtonWithoutAHandlerIsHiddenAndDiscardRunsItsOwn()
    {
        World.Ground();
        World.DialogPrefab();
        ran = "";
        // A null accept handler hides the accept button, yet when both handlers are null the
        // accept button stays visible.
        GTADialogWindow dialog = Show(null, () => ran += "discard");
        Assert.False(dialog.acceptButton.gameObject.activeSelf);
        dialog.discardButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("discard", ran);
        Assert.True(dialog == null);
        Assert.True(Show(null, null).acceptButton.gameObject.activeSelf);
    }

    [Fact]
    public void ASecondDialogStandsInFrontOfTheFirst()
    {
        World.Ground();
        World.DialogPrefab();
        GTADialogWindow first = Show(() => { }, null), second = Show(() => { }, null);
        // A later dialog gets a higher canvas sorting order, so it draws over the earlier one.
        Assert.True(second.GetComponent<Canvas>().sortingOrder > first.GetComponent<Canvas>().sortingOrder);
    }
}

public class HudTests
{
    [Fact]
    public void HudCountersShowTheInventoryAndAnUnknownTypeLeavesItsText()
    {
        World.Ground();
        CharParameters_Kostil inventory = World.Inventory();
        // "Knife" differs from "knife" only in case and acts as an unknown type, so it keeps the
        // "-" set by hand.
        Text[] hud = { World.HudCounter("knife"), World.HudCounter("gun"), World.HudCounter("grenades"), World.HudCounter("Knife") };
        hud[3].text = "-";
        inventory.InventarPatronsPistol = 24;
        inventory.InventarGrenades = 2;
        // The values change across two steps, and every counter shows its latest value.
        Engine.Step();
        inventory.InventarKnife = 1;
        Engine.Step();
        Assert.Equal(new[] { "1", "24", "2", "-" }, hud.Select(t => t.text));
    }

    [Fact]
    public void InventoryStepAwardsGoldAndCompletesOnAPickUp()
    {
        World.Ground();
        CharParameters_Kostil inventory = World.Inventory();
        BaseQuest quest = World.Quest();
        quest.gameObject.AddComponent<ListnerInventar>();
        int gold = AchievementsManager.Gold;
        // After two steps gold is up by exactly 100, but the step only completes once the knife
        // count rises; Completed(false) then clears it.
        Engine.Step(2);
        Assert.Equal(gold + 100, AchievementsManager.Gold);
        Assert.False(quest.StepCompleted);
        inventory.InventarKnife++;
        Engine.Step();
        Assert.True(quest.StepCompleted);
        quest.Completed(false);
        Engine.Step();
        Assert.False(quest.StepCompleted);
    }

    [Fact]
    public void CarStepMarksItsPointOnlyWhileTheCarCameraFollowsThisCar()
    {
        World.Ground();
        BaseQuest quest = World.Quest();
        RCC_Camera carCamera = World.CameraRig().transform.root.GetComponent<RCC_Camera>();
        RCC_CarControllerV3 car = World.Car("Car", Vector3.zero);
        SitInCar step = World.CarStep(car, new Vector3(0, 0, 20));
        carCamera.enabled = true;
        // While the camera follows another car, the mark targets this car; once the camera follows
        // this car and it moves, the mark targets the step's next point.
        carCamera.playerCar = World.Car("Other", new Vector3(10, 0, 0));
        Engine.Step();
        MapMarker mark = car.GetComponent<IndicateObjOnMap>().Mark;
        Assert.Equal(car.transform, mark.target);
        carCamera.playerCar = car;
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Engine.Step();
        Assert.Equal(step.nextPoint, mark.target);
        Assert.False(quest.StepCompleted);
        // Once the map indicator is removed, 100 steps complete the quest step and destroy the
        // SitInCar component.
        Object.Destroy(car.GetComponent<IndicateObjOnMap>());
        Engine.Step(100);
        Assert.True(quest.StepCompleted);
        Assert.True(step == null);
    }

    [Fact]
    public void ColorSchemeColoursAndReadsBackWithTextWinning()
    {
        World.Ground();
        Button button = new GameObject("Button").AddComponent<Button>();
        Image image = button.gameObject.AddComponent<Image>();
        Text text = button.gameObject.AddComponent<Text>();
        UIColorScheme scheme = button.gameObject.AddComponent<UIColorScheme>();
        // The key set here is read back unchanged.
        scheme.SetKeyUIColor("Vehicle");
        Assert.Equal("Vehicle", scheme.GetKeyUIColor());
        Color orange = new Color(1, 0.5f, 0);
        scheme.colorButtonNormal = true;
        scheme.SetColor(orange);
        Assert.Equal(orange, button.colors.normalColor);
        Assert.Equal(orange, image.color);
        // With colorText on, GetColorData returns the Text colour (white) and not the orange given
        // to the button and image.
        scheme.colorText = true;
        Assert.Equal(Color.white, scheme.GetColorData());
    }
}
