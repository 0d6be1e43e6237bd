using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// The scene's parts, built in code as a scene file would hold them. The example and the tests join them.
/// </summary>
public static class World
{
    /// <summary>Sets a serialized field, private ones too, as the scene loader does.</summary>
    public static T Set<T>(T component, string field, object value)
    {
        for (System.Type type = component.GetType(); ; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(component, value);
                return component;
            }
        }
    }

    public static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>A new scene: the ground named Terrain and the event masters.</summary>
    public static void Ground()
    {
        Engine.Clear();
        Collider ground = new GameObject("Terrain").AddComponent<Collider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(500, 1, 500);
        new GameObject("NPCEventMaster").AddComponent<NPCEventMaster>();
        new GameObject("TrafficEventMaster").AddComponent<TrafficEventMaster>();
    }

    public static GTAThirdPersonCharacter Character(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Locomotion" };
        go.AddComponent<Rigidbody>();
        Collider body = go.AddComponent<Collider>();
        body.center = Vector3.up;
        body.size = new Vector3(1, 2, 1);
        go.AddComponent<CharLife>();
        go.AddComponent<RagdollHelper>();
        return go.AddComponent<GTAThirdPersonCharacter>();
    }

    public static GTAThirdPersonCharacter Player(Vector3 position)
    {
        GTAThirdPersonCharacter player = Character("Player", position);
        player.gameObject.tag = "Player";
        return player;
    }

    public static AICharacter Npc(string name, Vector3 position, AICharacterState state = AICharacterState.None)
    {
        return Set(Character(name, position).gameObject.AddComponent<AICharacter>(), "startingState", state);
    }

    public static Transform[] Points(params Vector3[] positions)
    {
        return positions.Select(p => { Transform t = new GameObject("Point").transform; t.position = p; return t; }).ToArray();
    }

    /// <summary>Puts a weapon in the character's hand, a child object at chest height.</summary>
    public static T Arm<T>(Component character, float damage) where T : Weapon
    {
        T weapon = Child<T>(character, typeof(T).Name);
        weapon.transform.localPosition = new Vector3(0, 1, 0.3f);
        weapon.damage = damage;
        character.GetComponent<GTAThirdPersonCharacter>().currentWeapon = weapon;
        return weapon;
    }

    public static RCC_CarControllerV3 Car(string name, Vector3 position, bool ai = false)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        Collider body = go.AddComponent<Collider>();
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(2, 1.5f, 4);
        go.AddComponent<Rigidbody>();
        go.AddComponent<CarLife>();
        RCC_CarControllerV3 car = go.AddComponent<RCC_CarControllerV3>();
        car.AIController = ai;
        return car;
    }

    /// <summary>The camera rig: a root with the car camera (off), a container, the main camera in it.</summary>
    public static Camera CameraRig()
    {
        var rig = new GameObject("CameraRig");
        rig.AddComponent<RCC_Camera>().enabled = false;
        Transform container = new GameObject("Container").transform;
        container.SetParent(rig.transform);
        container.localPosition = new Vector3(0, 3, -6);
        Camera camera = Child<Camera>(container, "Main Camera");
        camera.gameObject.tag = "MainCamera";
        return camera;
    }

    /// <summary>The HUD's menu, the quest log and the talking panel, closed; returns the panel's next button.</summary>
    public static Button TalkingHud()
    {
        new GameObject("GameMenu").AddComponent<Canvas>().gameObject.AddComponent<GameMenu>();
        var log = new GameObject("QuestLog");
        Set(log.AddComponent<QuestLogSystem>(), "logText", log.AddComponent<Text>());
        var panel = new GameObject("TalkingUI");
        panel.AddComponent<Canvas>().enabled = false;
        panel.AddComponent<TalkingUI>();
        return Child<Button>(panel.transform, "Next");
    }

    public static TalkingWithNPC.TalkingStep Line(string key, bool byPlayer = false)
    {
        return new TalkingWithNPC.TalkingStep { message = key, actorIsPlayer = byPlayer };
    }

    /// <summary>A talk with npc behind a trigger 3 units in front of it, wired to the panel as the inspector does.</summary>
    public static TalkingWithNPC Talk(Component npc, Button next, params TalkingWithNPC.TalkingStep[] steps)
    {
        var go = new GameObject("TalkTrigger");
        go.transform.position = npc.transform.position + Vector3.forward * 3;
        Collider trigger = go.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(2, 2, 2);
        go.AddComponent<MeshRenderer>();
        TalkingWithNPC talk = go.AddComponent<TalkingWithNPC>();
        Set(talk, "_steps", steps.ToList());
        Set(talk, "_actors", new List<Animator> { npc.GetComponent<Animator>() });
        Set(talk, "_talkingAnimator", new RuntimeAnimatorController { name = "Talking" });
        next.onClick.AddListener(talk.NextStep);
        talk.OnEndTalking.AddListener(TalkingUI.Hide);
        return talk;
    }

    /// <summary>The reward dialog's prefab, registered with Resources under GTADialogWindow.</summary>
    public static void DialogPrefab()
    {
        GTADialogWindow dialog = new GameObject("GTADialogWindow").AddComponent<GTADialogWindow>();
        dialog.gameObject.AddComponent<Canvas>();
        dialog.acceptButton = Child<Button>(dialog, "Accept");
        dialog.discardButton = Child<Button>(dialog, "Discard");
        dialog.titleText = Child<Text>(dialog, "Title");
        dialog.descrText = Child<Text>(dialog, "Description");
        dialog.goldText = Child<Text>(dialog, "Gold");
        dialog.expText = Child<Text>(dialog, "Experience");
        Resources.Register("GTADialogWindow", dialog.gameObject);
    }

    public static Text HudCounter(string type)
    {
        Text text = new GameObject("Count " + type).AddComponent<Text>();
        text.gameObject.AddComponent<CurKnifeCount>().type = type;
        return text;
    }

    public static CharParameters_Kostil Inventory()
    {
        return new GameObject("PlayerInventory").AddComponent<CharParameters_Kostil>();
    }

    public static BaseQuest Quest()
    {
        return new GameObject("Quest").AddComponent<BaseQuest>();
    }

    /// <summary>The quest step on car: drive it to point.</summary>
    public static SitInCar CarStep(RCC_CarControllerV3 car, Vector3 point)
    {
        car.gameObject.AddComponent<IndicateObjOnMap>();
        SitInCar step = car.gameObject.AddComponent<SitInCar>();
        step.nextPoint = new GameObject("NextPoint").transform;
        step.nextPoint.position = point;
        return step;
    }

    /// <summary>Moves who by move each step, as the player's input does.</summary>
    public static void Walk(GTAThirdPersonCharacter who, Vector3 move, int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            who.Move(move, false, false);
            Engine.Step();
        }
    }
}
