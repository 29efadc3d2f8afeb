/*
 * Each test starts a new game through the Play helpers, advances it by frames or timed waits, sets
 * fields such as hit points, score or position directly, and then checks the singletons' state for
 * spawn odds, food stock, moving-death speed, combat, damage timing and coins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void FloorsAndSpawnPointsPickTheEntryWhoseChanceRangeHoldsTheRoll()
    {
        GameObject pet = Play.Climb();
        var floors = PlayAreaManager.i.floors;
        // Floor ranges are inclusive and cover 1 to 5, so a roll of 1 to 3 picks the first floor
        // and 4 or 5 picks the second.
        Assert.Equal(5, PlayAreaManager.i.totalFloorRNG);
        Assert.Equal((1, 3), (floors[0].minRNGRange, floors[0].maxRNGRange));
        Assert.Equal((4, 5), (floors[1].minRNGRange, floors[1].maxRNGRange));

        pet.transform.position = new Vector3(0, 0, 0);
        Engine.Frame();
        Engine.Frame();
        FloorScript floor = PlayAreaManager.i.lastSpawnedFloor.GetComponent<FloorScript>();
        foreach (FloorScript.SpawnPoint point in floor.spawnPoints)
        {
            Assert.Equal(point.spawnPointContent.Sum(c => c.spawnChance), point.totalContentRNG);
            // Single needs exactly one content range to hold the roll, so the ranges may neither
            // overlap nor leave a gap.
            FloorScript.SpawnPointContent chosen = point.spawnPointContent.Single(c => c.minRNGRange <= point.chosenSpawnPointRNG && point.chosenSpawnPointRNG <= c.maxRNGRange);
            Assert.Same(chosen.objectToSpawn, point.chosenSpawnPointContent);
            Assert.Contains(floor.GetComponentsInChildren<Transform>(), t => t.name == chosen.objectToSpawn.name + "(Clone)");
        }

        // After going home and climbing again the total must still be 5; summing the ranges a
        // second time would give 10.
        Host.Click("Pause");
        Host.Click("PauseHome");
        Play.TapOn(Play.Pet("Kitty"));
        Host.Click("StartJumping");
        Assert.Equal(5, PlayAreaManager.i.totalFloorRNG);
    }

    [Fact]
    public void FoodWithoutStockIsDroppedFromTheList()
    {
        // The stock is written in this callback so it is saved before any Start reads it.
        Play.NewPlayer(before: () =>
        {
            PlayerPrefs.SetInt("Pastry", 2);
            PlayerPrefs.SetInt("Fruit", 1);
        });
        Assert.Equal(new[] { "Pastry", "Fruit" }, FoodDataManager.i.foodList.Select(f => f.name));
        Host.Click("Feed");
        Assert.Equal("Pastry", FeedingManager.i.foodName.text);
    }

    [Fact]
    public void MovingDeathSpeedsUpWithTheScoreAndStopsWithoutAPet()
    {
        GameObject pet = Play.Climb();
        Host.Wait(3);
        Rigidbody2D death = MovingDeath.i.GetComponent<Rigidbody2D>();
        Assert.Equal(3, death.velocity.y);
        ScoreManager.i.score = 600;
        Engine.Frame();
        Assert.Equal(4, death.velocity.y);
        ScoreManager.i.score = 1100;
        Engine.Frame();
        Assert.Equal(5, death.velocity.y);

        // Once the pet has no hit points, the moving death's upward speed must fall to 0 within
        // two frames.
        pet.GetComponent<CharacterScript>().curHitPoints = 0;
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(0, death.velocity.y);
    }

    [Fact]
    public void EnemiesDieWhenStompedOrHitSpinningAndHurtFromTheSide()
    {
        GameObject pet = Play.Climb();
        CharacterScript state = pet.GetComponent<CharacterScript>();
        CharacterPlayAreaAI control = pet.GetComponent<CharacterPlayAreaAI>();
        GameObject enemy = Play.Prefab("Enemy");
        Vector3 at = pet.transform.position;
        // A side touch costs one of the starter's three hit points and clears canBeDamaged, so the
        // second enemy, one frame later, does no harm.
        Play.Spawn(enemy, at.x + 1, at.y + 0.5f);
        Engine.Frame();
        Assert.Equal(2, state.curHitPoints);
        Assert.False(control.canBeDamaged);
        Play.Spawn(enemy, at.x - 1, at.y + 0.5f);
        Engine.Frame();
        Assert.Equal(2, state.curHitPoints);

        // Falling onto the enemy from 1.2 above counts as a stomp, which switches off its collider
        // and earns the bonk achievement.
        GameObject stomped = Play.Spawn(enemy, 0, 0);
        pet.transform.position = new Vector3(0, 1.2f, 0);
        pet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -1);
        Engine.Frame();
        Assert.False(stomped.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Play.Achieved("achievement_bonk"));

        GameObject spun = Play.Spawn(enemy, 0, 5);
        pet.transform.position = new Vector3(0, 4.5f, 0);
        pet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 5);
        control.isSpinning = true;
        Engine.Frame();
        Assert.False(spun.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(2, state.curHitPoints);
        Host.Wait(2.1f);
        // Defeated enemies are destroyed within 2.1 seconds; Unity's equality makes a destroyed
        // object compare equal to null.
        Assert.True(stomped == null && spun == null);
    }

    [Fact]
    public void HazardsAndTheMovingDeathHurtOnlyOutsideInvincibility()
    {
        GameObject pet = Play.Climb();
        CharacterScript state = pet.GetComponent<CharacterScript>();
        state.curHitPoints = 10;
        Vector3 at = pet.transform.position;
        GameObject spikes = Play.Spawn(Play.Prefab("Spikes"), at.x, at.y);
        Engine.Frame();
        Assert.Equal(9, state.curHitPoints);
        // Hit points hold at 9 one second after the spikes and drop to 8 by 1.6 seconds, so
        // invincibility lasts between 1 and 1.6 seconds.
        Host.Wait(1);
        Assert.Equal(9, state.curHitPoints);
        Host.Wait(0.6f);
        Assert.Equal(8, state.curHitPoints);
        Object.Destroy(spikes);

        // This wait, and the one before the moving death touches the pet, lets invincibility end
        // so that each hit counts.
        Host.Wait(1.6f);
        GameObject projectile = Play.Spawn(Play.Prefab("Shooter").GetComponent<EnemyShooting>().projectile, at.x, at.y);
        Engine.Frame();
        Assert.Equal(7, state.curHitPoints);
        Assert.True(projectile == null);

        Host.Wait(1.6f);
        MovingDeath.i.transform.position = pet.transform.position;
        Engine.Frame();
        Assert.Equal(6, state.curHitPoints);
    }

    [Fact]
    public void ACoinIsCollectedOnceAndCoinsStopAtTheCap()
    {
        GameObject pet = Play.Climb();
        // From 99997 the total must stop at the 99999 cap, and a single Coin Get sound shows the
        // coin was counted once.
        PlayerPrefs.SetInt("Coins", 99997);
        GameObject coin = Play.Spawn(Play.Prefab("Coin"), pet.transform.position.x, pet.transform.position.y);
        Host.Wait(0.5f);
        Assert.Equal(99999, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("99999", CoinCounter.i.coinText.text);
        Assert.True(coin == null);
        Assert.Equal(1, Play.Log.Count(line => line == "♪ sound: Coin Get"));
    }
}
