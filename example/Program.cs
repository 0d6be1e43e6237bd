using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// The host's part: builds each feature's scene from World's parts, runs the loop and prints what happens.
/// </summary>
public static class Program
{
    public static void Main()
    {
        NpcAi();
        Talk();
        RewardDialog();
        HudAndQuests();
    }

    static void Report(params Component[] characters)
    {
        Console.WriteLine("  " + string.Join("; ", characters.Select(c =>
            c.name + (c.GetComponent<AICharacter>() ? " " + c.GetComponent<AICharacter>().CurrentState : "")
            + " at " + c.transform.position + " health " + c.GetComponent<CharLife>().health)));
    }

    static void NpcAi()
    {
        Console.WriteLine("== NPC AI ==");
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter walker = World.Npc("Walker", new Vector3(40, 0, 40), AICharacterState.Neutral);
        AICharacter follower = World.Npc("Follower", new Vector3(-15, 0, 0));
        AICharacter patroller = World.Npc("Patroller", new Vector3(-30, 0, -30));
        AICharacter coward = World.Npc("Coward", new Vector3(0, 0, -5));
        Engine.Step();
        follower.Follow(player.transform);
        patroller.Patrol(World.Points(new Vector3(-30, 0, -20), new Vector3(-20, 0, -20), new Vector3(-20, 0, -30)));
        coward.Escape(player.transform);
        for (int second = 0; second < 6; second += 2)
        {
            Console.WriteLine($" t={second}s");
            Report(walker, follower, patroller, coward);
            Engine.Step(100);
        }

        Console.WriteLine(" The player hits the Brawler, who fights back:");
        World.Ground();
        player = World.Player(Vector3.zero);
        AICharacter brawler = World.Npc("Brawler", new Vector3(1, 0, 0), AICharacterState.Neutral);
        Engine.Step();
        player.Attake(TypeAttake.Melee);
        Report(player, brawler);
        Engine.Step(150);
        Report(player, brawler);

        Console.WriteLine(" The Shooter fires at the player:");
        World.Ground();
        player = World.Player(Vector3.zero);
        AICharacter shooter = World.Npc("Shooter", new Vector3(0, 0, 8));
        World.Arm<RangedWeapon>(shooter, 15);
        Engine.Step();
        shooter.Attack(player.transform);
        Engine.Step(500);
        Report(player, shooter);

        Console.WriteLine(" The player drives up to the Brawler in a car; the Brawler pulls them out 3 s after it stops:");
        World.Ground();
        player = World.Player(new Vector3(-20, 0, 0));
        brawler = World.Npc("Brawler", new Vector3(10, 0, 0));
        RCC_CarControllerV3 car = World.Car("Car", new Vector3(-22, 0, 0));
        Engine.Step();
        brawler.Attack(player.transform);
        player.SitInCar(car);
        Console.WriteLine($"  the player gets in: Brawler {brawler.CurrentState}");
        car.GetComponent<Rigidbody>().velocity = new Vector3(8, 0, 0);
        Engine.Step(100);
        car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Console.WriteLine($"  the car stops at {car.transform.position}");
        int steps = 0;
        for (; player.SitInCarController.Vehicle && steps < 1000; steps++)
            Engine.Step();
        Console.WriteLine($"  pulled out {steps * Time.fixedDeltaTime:F2} s after the stop; Brawler {brawler.CurrentState} {brawler.AttackTarget?.name}");
        Engine.Step(150);
        Report(player, brawler);

        FractionMap.Instance.SetRelation(NPCFraction.StandartNPC, NPCFraction.StandartNPC, 5);
        Console.WriteLine($" Fraction relation StandartNPC-StandartNPC: {FractionMap.Instance.GetRelation(NPCFraction.StandartNPC, NPCFraction.StandartNPC)}");
    }

    static void Talk()
    {
        Console.WriteLine("== Talking with an NPC ==");
        World.Ground();
        Camera camera = World.CameraRig();
        Button next = World.TalkingHud();
        GTAThirdPersonCharacter player = World.Player(new Vector3(0, 0, 10));
        GTAThirdPersonCharacter stranger = World.Character("Stranger", Vector3.zero);
        World.Talk(stranger, next, World.Line("talk_stranger_greeting"), World.Line("talk_player_answer", true), World.Line("talk_stranger_offer"));
        World.Walk(player, -Vector3.forward, 60);
        Console.WriteLine($" menu shown: {GameMenu.Instance.GetComponent<Canvas>().enabled}; camera at {camera.transform.position}");
        for (int press = 0; press < 2; press++)
        {
            next.onClick.Invoke();
            Console.WriteLine($" camera at {camera.transform.position}");
        }
        next.onClick.Invoke();
        Console.WriteLine($" after the talk: camera at {camera.transform.position} under {camera.transform.parent.name}; menu shown: {GameMenu.Instance.GetComponent<Canvas>().enabled}");
        Console.WriteLine(" quest log:\n" + QuestLogSystem.Instance.GetComponent<Text>().text);
    }

    static void RewardDialog()
    {
        Console.WriteLine("== Reward dialog ==");
        World.Ground();
        World.DialogPrefab();
        ShowAndAccept(GTADialogWindow.Show("Docks", "Deliver the car", 500, 50, () => Console.WriteLine(" accept handler ran"), () => Console.WriteLine(" discarded")));
        ShowAndAccept(GTADialogWindow.Show("Bonus", "Well driven", 100, 10, () => Console.WriteLine(" accept handler ran")));
    }

    static void ShowAndAccept(GTADialogWindow dialog)
    {
        Engine.Step(10);
        Console.WriteLine($" {dialog.titleText.text}: {dialog.descrText.text}, gold {dialog.goldText.text}, xp {dialog.expText.text}; "
            + $"accept shown {dialog.acceptButton.gameObject.activeSelf}, discard shown {dialog.discardButton.gameObject.activeSelf}; paused {AppInfo.Instance.Pause}");
        dialog.acceptButton.onClick.Invoke();
        Engine.Step();
        Console.WriteLine($" dialog gone: {dialog == null}; paused {AppInfo.Instance.Pause}");
    }

    static void HudAndQuests()
    {
        Console.WriteLine("== HUD, quest steps, map marker, UI colours ==");
        World.Ground();
        CharParameters_Kostil inventory = World.Inventory();
        Text[] hud = { World.HudCounter("knife"), World.HudCounter("gun"), World.HudCounter("grenades") };
        inventory.InventarPatronsPistol = 24;
        inventory.InventarGrenades = 2;
        BaseQuest quest = World.Quest();
        quest.gameObject.AddComponent<ListnerInventar>();
        Engine.Step();
        Console.WriteLine($" HUD knife/ammo/grenades {string.Join("/", hud.Select(t => t.text))}; gold {AchievementsManager.Gold}; step done {quest.StepCompleted}");
        inventory.InventarKnife++;
        Engine.Step();
        Console.WriteLine($" picked up a knife: HUD {string.Join("/", hud.Select(t => t.text))}; step done {quest.StepCompleted}");

        World.Ground();
        quest = World.Quest();
        Camera camera = World.CameraRig();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        RCC_CarControllerV3 car = World.Car("Car", new Vector3(3, 0, 0));
        SitInCar step = World.CarStep(car, new Vector3(3, 0, 60));
        Engine.Step();
        Console.WriteLine($" marker on {car.GetComponent<IndicateObjOnMap>().Mark.target.name}");
        player.SitInCar(car);
        RCC_Camera carCamera = camera.transform.root.GetComponent<RCC_Camera>();
        carCamera.playerCar = car;
        carCamera.enabled = true;
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Engine.Step();
        Console.WriteLine($" driving: marker on {car.GetComponent<IndicateObjOnMap>().Mark.target.name}, step done {quest.StepCompleted}");
        Engine.Step(300);
        Console.WriteLine($" car at {car.transform.position}: step done {quest.StepCompleted}, step removed {step == null}");

        Button button = new GameObject("Button").AddComponent<Button>();
        UIColorScheme scheme = button.gameObject.AddComponent<UIColorScheme>();
        scheme.colorImage = false;
        scheme.colorButtonNormal = true;
        scheme.SetKeyUIColor("Vehicle");
        scheme.SetColor(new Color(1, 0.5f, 0));
        Console.WriteLine($" button {scheme.GetKeyUIColor()} coloured {scheme.GetColorData()}, normal colour {button.colors.normalColor}");
        Engine.Step();
        Console.WriteLine($" after the scene starts the scheme is gone: {scheme == null}");
    }
}
