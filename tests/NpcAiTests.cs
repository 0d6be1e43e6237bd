/*
 * Tests of NPC behaviour: walking to waypoints, following, patrolling, fleeing, fighting back,
 * cooldowns, shooting, pulling a player out of a car, fraction relations and how nearby NPCs react
 * to damage. Each test builds a world with the World helpers, advances it with Engine.Step, then
 * checks positions, health, CurrentState and AttackTarget. Parallel test runs are turned off for
 * the whole assembly, since the tests share static state such as the stub Physics and Random
 * classes and FractionMap.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NpcAiTests
{
    /// <summary>
    /// Full health is 100 in these tests, and one unarmed melee hit takes 10 of it, as
    /// HitNpcFightsBack shows.
    /// </summary>
    static float Health(Component c) => c.GetComponent<CharLife>().health;

    [Fact]
    public void WalkerWalksToWaypointsOnTheTerrain()
    {
        World.Ground();
        AICharacter walker = World.Npc("Walker", Vector3.zero, AICharacterState.Neutral);
        Engine.Step(100);
        // The walker starts at the origin and is expected to stop 5 units from it. After the found
        // collider is renamed Road, it must get past 8.9.
        Assert.Equal(5f, walker.transform.position.magnitude, 0.01f);
        UnityEngine.Object.FindObjectOfType<Collider>().gameObject.name = "Road";
        Engine.Step(300);
        Assert.True(walker.transform.position.magnitude > 8.9f);
    }

    [Fact]
    public void FollowerGoesAfterThePlayerThenToAPoint()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter follower = World.Npc("Follower", new Vector3(-10, 0, 0));
        Engine.Step();
        follower.Follow(player.transform);
        Engine.Step(100);
        // Starting at x -10 with the player at 0, the follower is expected to stop at -5, five
        // units short of its target.
        Assert.Equal(-5f, follower.transform.position.x, 0.01f);
        follower.Follow(new Vector3(-5, 0, 10));
        Engine.Step(100);
        // The follower starts this leg at (-5, 0, 0) and heads for (-5, 0, 10), so z 5 is again
        // five units short of the point.
        Assert.Equal(5f, follower.transform.position.z, 0.01f);
    }

    [Fact]
    public void PatrollerWalksThePointsInTurnAndRoundAgain()
    {
        World.Ground();
        AICharacter patroller = World.Npc("Patroller", Vector3.zero);
        Vector3[] points = { new Vector3(0, 0, 5), new Vector3(5, 0, 5), new Vector3(5, 0, 0) };
        Engine.Step();
        patroller.Patrol(World.Points(points));
        var visits = new List<int>();
        for (int i = 0; i < 600; i++)
        {
            Engine.Step();
            // A point counts as visited within 1 unit of it. A visit is added only when it differs
            // from the last one, so lingering at a point adds it once; the expected 0, 1, 2, 0
            // shows the route starts over after the last point.
            int near = Array.FindIndex(points, p => Vector3.Distance(p, patroller.transform.position) < 1f);
            if (near >= 0 && (visits.Count == 0 || visits[^1] != near))
                visits.Add(near);
        }
        Assert.Equal(new[] { 0, 1, 2, 0 }, visits.Take(4));
    }

    [Fact]
    public void CowardFleesFromThePlayerThenGoesBack()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter coward = World.Npc("Coward", new Vector3(0, 0, -5));
        Engine.Step();
        coward.Escape(player.transform);
        Engine.Step(50);
        Assert.Equal(AICharacterState.Escape, coward.CurrentState);
        // The coward starts 5 units from the player, so more than 6 means it has moved away. After
        // 1000 more steps it must have stopped fleeing at least 30 units out.
        Assert.True(coward.transform.position.magnitude > 6f);
        Engine.Step(1000);
        Assert.Equal(AICharacterState.None, coward.CurrentState);
        Assert.True(coward.transform.position.magnitude >= 30f);
    }

    [Fact]
    public void HitNpcFightsBack()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter brawler = World.Npc("Brawler", new Vector3(1, 0, 0), AICharacterState.Neutral);
        Engine.Step();
        player.Attake(TypeAttake.Melee);
        // One unarmed hit takes the brawler from 100 to 90 and makes the player its target. Within
        // 150 steps it strikes back for the same 10.
        Assert.Equal(90, Health(brawler));
        Assert.Equal(player.transform, brawler.AttackTarget);
        Engine.Step(150);
        Assert.Equal(90, Health(player));
    }

    [Fact]
    public void NoStrikeWhileTheCooldownRunsOrStaminaIsLow()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter brawler = World.Npc("Brawler", new Vector3(0.5f, 0, 0));
        Engine.Step();
        brawler.Attack(player.transform);
        // The first strike must land between steps 91 and 110. No second strike may follow by step
        // 190, and none in the next 200 once stamina is cut to 0.05.
        Engine.Step(90);
        Assert.Equal(100, Health(player));
        Engine.Step(20);
        Assert.Equal(90, Health(player));
        Engine.Step(80);
        Assert.Equal(90, Health(player));
        brawler.GetComponent<GTAThirdPersonCharacter>().staminaParam = 0.05f;
        Engine.Step(200);
        Assert.Equal(90, Health(player));
    }

    [Fact]
    public void ShooterShootsThePlayer()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter shooter = World.Npc("Shooter", new Vector3(0, 0, 8));
        World.Arm<RangedWeapon>(shooter, 15);
        Engine.Step();
        shooter.Attack(player.transform);
        Engine.Step(500);
        // The shooter stands 8 units away. Its own health staying at 100 checks that its shots do
        // not hurt itself.
        Assert.True(Health(player) < 100);
        Assert.Equal(100, Health(shooter));
    }

    [Fact]
    public void NpcPullsThePlayerOutOfTheStoppedCarAndAttacks()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        AICharacter brawler = World.Npc("Brawler", new Vector3(5, 0, 0));
        RCC_CarControllerV3 car = World.Car("Car", new Vector3(-1, 0, 0));
        Engine.Step();
        brawler.Attack(player.transform);
        player.SitInCar(car);
        // The brawler switches to GetOutFromCar as soon as the player sits in the car. The player
        // must still be inside after 150 steps and out by step 200, and then the brawler targets
        // the player again.
        Assert.Equal(AICharacterState.GetOutFromCar, brawler.CurrentState);
        Engine.Step(150);
        Assert.Equal(car, player.SitInCarController.Vehicle);
        Engine.Step(50);
        Assert.True(player.SitInCarController.Vehicle == null);
        Assert.Equal(player.transform, brawler.AttackTarget);
    }

    [Fact]
    public void FractionRelationIsSetAndRead()
    {
        FractionMap.Instance.SetRelation(NPCFraction.StandartNPC, NPCFraction.StandartNPC, -3);
        // A fraction's relation with itself can be set and read back.
        Assert.Equal(-3, FractionMap.Instance.GetRelation(NPCFraction.StandartNPC, NPCFraction.StandartNPC));
    }

    [Fact]
    public void DamageFromTheOwnFractionIsIgnored()
    {
        World.Ground();
        AICharacter hitter = World.Npc("Hitter", Vector3.zero), victim = World.Npc("Victim", new Vector3(1, 0, 0), AICharacterState.Neutral);
        Engine.Step();
        hitter.GetComponent<GTAThirdPersonCharacter>().Attake(TypeAttake.Melee);
        // A hit from the same fraction still costs 10 health. Only the reaction is ignored, so the
        // victim stays Neutral.
        Assert.Equal(90, Health(victim));
        Assert.Equal(AICharacterState.Neutral, victim.CurrentState);
    }

    [Fact]
    public void OnlyBystandersWithinVisionRadiusTurnOnTheHitter()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        World.Npc("Victim", new Vector3(1, 0, 0));
        AICharacter near = World.Npc("Near", new Vector3(0, 0, 15)), far = World.Npc("Far", new Vector3(0, 0, 25));
        Engine.Step();
        player.Attake(TypeAttake.Melee);
        // The player at the origin hits a victim at x 1. The NPC 15 units away turns on the player
        // and the one 25 away does not, so the vision radius falls between those distances.
        Assert.Equal(player.transform, near.AttackTarget);
        Assert.Equal(AICharacterState.None, far.CurrentState);
    }

    [Fact]
    public void DamageByAWeaponTurnsOnItsHolder()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero);
        World.Arm<Weapon>(player, 40);
        AICharacter victim = World.Npc("Victim", new Vector3(1, 0, 0));
        Engine.Step();
        player.Attake(TypeAttake.Melee);
        // Health falls from 100 to 60, so the 40 passed to World.Arm is the damage of this hit, in
        // place of the unarmed 10.
        Assert.Equal(60, Health(victim));
        Assert.Equal(player.transform, victim.AttackTarget);
    }

    [Fact]
    public void ACarsHitIsFledWhenAIDrivesElseMetByShootingOrPullingOut()
    {
        World.Ground();
        AICharacter victim = World.Npc("Victim", Vector3.zero), bystander = World.Npc("Bystander", new Vector3(-5, 0, 0));
        AICharacter shooter = World.Npc("Shooter", new Vector3(5, 0, 0));
        World.Arm<RangedWeapon>(shooter, 15);
        RCC_CarControllerV3 car = World.Car("Car", new Vector3(0, 0, 3)), aiCar = World.Car("AICar", new Vector3(0, 0, -3), true);
        Engine.Step();
        victim.GetComponent<CharLife>().Damage(10, aiCar.gameObject);
        // Damage from the AI-driven car makes the bystander flee from that car while the victim
        // itself stays None. Damage from the other car makes the victim try to pull the driver out
        // and the armed shooter target the car.
        Assert.Equal(AICharacterState.Escape, bystander.CurrentState);
        Assert.Equal(aiCar.transform, bystander.AttackTarget);
        Assert.Equal(AICharacterState.None, victim.CurrentState);
        victim.GetComponent<CharLife>().Damage(10, car.gameObject);
        Assert.Equal(AICharacterState.GetOutFromCar, victim.CurrentState);
        Assert.Equal(car.transform, shooter.AttackTarget);
    }

    [Fact]
    public void AttackerGoesBackToItsPreviousStateWhenTheTargetDiesOrIsGone()
    {
        World.Ground();
        GTAThirdPersonCharacter player = World.Player(Vector3.zero), other = World.Character("Other", new Vector3(0, 0, 5));
        AICharacter npc = World.Npc("Npc", new Vector3(1, 0, 0), AICharacterState.Neutral);
        Engine.Step();
        npc.Attack(player.transform);
        player.GetComponent<CharLife>().Damage(100, npc.gameObject);
        // The 100 damage takes the player from 100 to 0. The NPC then returns to the Neutral state
        // it had before attacking.
        Assert.Equal(AICharacterState.Neutral, npc.CurrentState);
        npc.Attack(other.transform);
        UnityEngine.Object.Destroy(other.gameObject);
        Engine.Step();
        // The state is checked only after a step has run following Destroy.
        Assert.Equal(AICharacterState.Neutral, npc.CurrentState);
    }
}
