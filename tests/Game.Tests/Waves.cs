/*
 * Builds a Game scene through the Play helpers, advances it with Shell wait commands and asserts
 * on flocks, state machines, enemy counts and UI text. The tests cover a wave's countdown and
 * portal door, enemies attacking the base while a healer restores them, death removing an enemy
 * from every list and count, target choice by sight and distance, detection measured to a unit's
 * edge, and retaliation against an attacker. Each test depends on the order and length of its
 * waits, so changing a timing can move an assert to the wrong moment.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The waves out of the portal and the enemies' assault, in the Game scene.</summary>
    public class Waves
    {
        [Fact]
        public void AWaveCountsDownOpensTheDoorSpawnsEachSplitIntoItsFlockAndTheNextWaitsForTheFieldToClear()
        {
            WaveDatabase waves = new WaveDatabase();
            // The first wave holds three enemies across two splits, one of each kind checked
            // below; the second wave's 30-second timer is read at the end.
            waves.Waves.Add(new Wave { Timer = 10, Splits = { Play.Split(0.5f, Enemies.SOLDIER, Enemies.HEALER), Play.Split(1, Enemies.MECHA) } });
            waves.Waves.Add(new Wave { Timer = 30, Splits = { Play.Split(0.5f, Enemies.SOLDIER) } });
            Shell shell = Play.Game(waves);
            UnitSelection units = UnitSelection.Instance;
            Animator door = Object.FindObjectOfType<Enter_Door>().transform.Find("PortalGate").GetComponent<Animator>();
            Assert.Equal("1 / 2", Play.Text("WaveCount"));
            Assert.False(door.GetBool("Open"));

            // Four seconds into the 10-second timer the door is already open while no enemy has
            // spawned.
            shell.Execute("wait 4");
            Assert.True(door.GetBool("Open"));
            Assert.Empty(units.UnitEnemyList);

            // Thirteen seconds in, each enemy sits in its own flock and all three are counted.
            shell.Execute("wait 9");
            Assert.Single(units.AlienFlock.agents);
            Assert.Single(units.EnemyHealerFlock.agents);
            Assert.Single(units.EnemyMechaFlock.agents);
            Assert.Equal(3, GameController.Instance.CurrentEnemyCount);
            Assert.True(GameController.Instance.InWave);

            // The field must clear before the next wave's countdown.
            shell.Execute("wait 1");
            // A second later the count still shows 1 / 2, since enemies remain on the field.
            Assert.Equal("1 / 2", Play.Text("WaveCount"));
            // Clearing the field moves the count to 2 / 2 and starts the second wave's 0:30
            // countdown.
            shell.Execute("click DeleteEnemies");
            Assert.Equal(0, GameController.Instance.CurrentEnemyCount);
            Assert.Equal("2 / 2", Play.Text("WaveCount"));
            Assert.Equal("0:30", Play.Text("WaveTimer"));
            Map.ClearSaves();
        }

        [Fact]
        public void EnemiesGoForTheBaseAndShootItHealersHealTheWoundedAndTheDeadLeaveEveryCount()
        {
            Shell shell = Play.Game();
            UnitSelection units = UnitSelection.Instance;
            Vector3 start = Grid.Instance.GetStartPos();
            StructLife life = Play.Field<StructLife>(UnitManager.nexus, "structLife");
            float full = life.GetLife();

            SoldierAI alien = Play.Spawn<SoldierAI>(units.AlienFlock, start.x, start.z + 5);
            Play.Spawn<HealerAI>(units.EnemyHealerFlock, start.x + 1, start.z + 5);
            // Set by hand because these enemies are spawned directly, and the death check below
            // expects it to fall from 2 to 1.
            GameController.Instance.CurrentEnemyCount = 2;
            shell.Execute("wait 10");
            Assert.True(life.GetLife() < full);
            Assert.Equal(EntityAI.State.AttackServer, alien.StateMachine);

            alien.Hurt(60);
            shell.Execute("wait 4");
            // The 60 damage left 40 health, so anything above 40 after 4 seconds shows the healer
            // has acted.
            Assert.InRange(alien.Health, 41, 100);

            alien.Hurt(1000);
            Assert.True(alien.IsDead);
            Assert.DoesNotContain(units.UnitEnemyList, t => t == alien.transform);
            Assert.DoesNotContain(alien.GetComponent<FlockAgent>(), units.AlienFlock.agents);
            Assert.Equal(1, GameController.Instance.CurrentEnemyCount);
            shell.Execute("wait 2.1");
            // Unity's equality reports a destroyed object as null, so the body must be gone within
            // 2.1 seconds.
            Assert.True(alien == null);
        }

        [Fact]
        public void AnEnemyGoesForTheNearestUnitInSightNotOneBehindAWall()
        {
            Shell shell = Play.Game();
            UnitSelection units = UnitSelection.Instance;
            SoldierAI alien = Play.Spawn<SoldierAI>(units.AlienFlock, 3, 15);
            alien.StopUnit();
            SoldierAI hidden = Play.Spawn<SoldierAI>(units.SoldierFlock, 3, 16.2f);
            SoldierAI seen = Play.Spawn<SoldierAI>(units.SoldierFlock, 4.5f, 15);
            // The hidden ally is nearest at 1.2 but behind the wall, the seen one is at 1.5 and
            // the farther one at 2.
            SoldierAI farther = Play.Spawn<SoldierAI>(units.SoldierFlock, 3, 13);
            foreach (SoldierAI ally in new[] { hidden, seen, farther }) ally.StopUnit();
            GameObject wall = new GameObject("Wall");
            wall.layer = LayerMask.NameToLayer("Walls");
            wall.transform.position = new Vector3(30, 1, 156);
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);

            alien.ResumeUnit();
            shell.Execute("wait 0.6");
            Assert.Equal(EntityAI.State.Attack, alien.StateMachine);
            // The alien heads for the seen ally, not the nearer one behind the wall.
            Assert.Equal(seen.transform.position, alien.GetComponent<FlockAgent>().Destination);
        }

        [Fact]
        public void AnEnemySeesAUnitWhoseEdgeIsWithinItsDetectionRange()
        {
            Shell shell = Play.Game();
            SoldierAI alien = Play.Spawn<SoldierAI>(UnitSelection.Instance.AlienFlock, 3, 15);
            alien.StopUnit();
            // 40.5 between centres, 39.5 between edges: the range is 40.
            Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 7.05f, 15).StopUnit();
            alien.ResumeUnit();
            shell.Execute("wait 0.6");
            Assert.Equal(EntityAI.State.Attack, alien.StateMachine);
        }

        [Fact]
        public void AnEnemyHitWhileAttackingARoomGoesForItsAttackerAndKeepsAtItWhenTheRoomDies()
        {
            Shell shell = Play.Game();
            Structure room = Play.PlaceRoom<Structure>(shell, "Gather", 8, 15, 1);
            SoldierAI alien = Play.Spawn<SoldierAI>(UnitSelection.Instance.AlienFlock, 8, 12);
            shell.Execute("wait 1");
            Assert.Equal(EntityAI.State.AttackServer, alien.StateMachine);
            SoldierAI soldier = Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 8, 10);
            soldier.StopUnit();

            // Hurting the alien with the soldier as source should turn it from the room to the
            // soldier; destroying the room then must not end that attack.
            alien.Hurt(10, soldier, false, 0);
            room.Hurt(100000);
            shell.Execute("wait 5");
            Assert.Equal(EntityAI.State.Attack, alien.StateMachine);
            Assert.True(soldier.Health < 100);
        }
    }
}
