using System;
using System.Linq;
using Menu.Remix.MixedUI;
using SpearRifleDP;
using UnityEngine;
using Xunit;

// The hooks and the keyboard are static: one plug-in serves the whole run; no key stays held.
public class SpearRifleDPTests : IDisposable
{
    static int gameChangeModes;
    static readonly SpearRifleDPOptions Options;

    /// <summary>
    /// The cast on the last line needs OnModsInit to have run the mod's hooks, so that the options
    /// are registered under that id.
    /// </summary>
    static SpearRifleDPTests()
    {
        // Added before the mod's hooks, this one sits under the mod's and counts the game's runs.
        On.Spear.ChangeMode += (orig, self, mode) => { gameChangeModes++; orig(self, mode); };
        new SpearRifleDP.SpearRifleDP().OnEnable();
        new RainWorld().OnModsInit();
        Options = (SpearRifleDPOptions)MachineConnector.registered["LorviFen.SpearRifleDP"];
    }

    readonly Room room = new Room(new RainWorldGame());
    readonly Player player = new Player();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh room and player, while
    /// the hooks and the options stay shared.
    /// </summary>
    public SpearRifleDPTests() => room.AddObject(player);

    public void Dispose() => Input.held.Clear();

    /// <summary>
    /// Each call replaces the held keys, so a key left out of one frame counts as released in that
    /// frame.
    /// </summary>
    void Frame(params KeyCode[] keys)
    {
        Input.held.Clear();
        Input.held.UnionWith(keys);
        room.Update(true);
    }

    JokeRifle[] Rifles => room.updateList.OfType<JokeRifle>().ToArray();

    Spear Shot => room.updateList.OfType<Spear>().Single();

    static Configurable<KeyCode>[] Binds => [Options.ExplosiveSpearToggle, Options.DownAimToggle, Options.UpAimToggle, Options.SpawnRifle, Options.ReverseAimToggle];

    /// <summary>
    /// The rifle is added during the first frame, while Room.Update runs over a copy of the list.
    /// The empty frame releases S so a later press counts as new, and it also gives the rifle its
    /// first update.
    /// </summary>
    JokeRifle HeldRifle()
    {
        Frame(KeyCode.S);
        Frame();
        var rifle = Rifles.Single();
        rifle.grabbedBy.Add(new Creature.Grasp(player, rifle));
        return rifle;
    }

    [Fact]
    public void LoadBindsTheKeysWithTheirDefaults() =>
        Assert.Equal([KeyCode.LeftControl, KeyCode.F, KeyCode.G, KeyCode.S, KeyCode.Z], Binds.Select(b => b.Value));

    [Fact]
    public void OptionsTabBindsEachKeyAndARebindIsRead()
    {
        Options.Initialize();
        var tab = Assert.Single(Options.Tabs);
        Assert.Equal("Options", tab.name);
        // Seven labels sit beside the five binders, and the binders must hold the very
        // Configurable objects in the order given by Binds.
        Assert.Equal(7, tab.items.OfType<OpLabel>().Count());
        Assert.Equal(Binds, tab.items.OfType<OpKeyBinder>().Select(b => b.cfg));
        try
        {
            // Binds[3] is SpawnRifle. The shared options outlive this test, so the finally block
            // puts S back.
            Binds[3].Value = KeyCode.G;
            Frame(KeyCode.S);
            Assert.Empty(Rifles);
            Frame(KeyCode.G);
            Assert.Single(Rifles);
        }
        finally
        {
            Binds[3].Value = KeyCode.S;
            Frame();
        }
    }

    [Fact]
    public void SpawnKeySpawnsOnePearlRiflePerPress()
    {
        // Holding S over two frames spawns only once, so spawning needs a fresh press.
        Frame(KeyCode.S);
        Frame(KeyCode.S);
        var rifle = Assert.Single(Rifles);
        Assert.Equal(JokeRifle.AbstractRifle.AmmoType.Pearl, rifle.abstractRifle.ammoStyle);
        // The abstract rifle is also listed in the room's abstract entities.
        Assert.Same(rifle.abstractRifle, Assert.Single(room.abstractRoom.entities));
        Frame();
        Frame(KeyCode.S);
        Frame();
        Assert.Equal(2, Rifles.Length);
    }

    [Fact]
    public void HeldRifleAimsByTheKeysInOrder()
    {
        var rifle = HeldRifle();
        player.ThrowDirection = -1;
        (KeyCode[], Vector2)[] cases = [([KeyCode.F, KeyCode.G, KeyCode.Z], new(0, -1)), ([KeyCode.G, KeyCode.Z], new(0, 1)), ([KeyCode.Z], new(1, 0)), ([], new(-1, 0))];
        foreach (var (keys, aim) in cases)
        {
            Frame(keys);
            Assert.Equal(aim, rifle.aimDir);
        }
        // With no grasp the keys are ignored: F leaves the aim at (-1, 0) rather than turning it
        // down.
        rifle.grabbedBy.Clear();
        Frame(KeyCode.F);
        Assert.Equal(new Vector2(-1, 0), rifle.aimDir);
    }

    [Fact]
    public void UseFiresAlongTheAimThenCoolsDown()
    {
        var rifle = HeldRifle();
        rifle.abstractRifle.ammoStyle = JokeRifle.AbstractRifle.AmmoType.Rock;
        player.reloadCounter = 5;
        Frame();
        // One frame with the rifle held takes the player's reloadCounter from 5 to 0.
        Assert.Equal(0, player.reloadCounter);
        rifle.Use(true);
        Assert.Equal((1, 0, false), (Shot.throwDir.x, Shot.throwDir.y, ((AbstractSpear)Shot.abstractPhysicalObject).explosive));
        Assert.Equal(10, room.updateList.OfType<Spark>().Count());
        Assert.Equal(new Color(0.5f, 1, 1), rifle.light.color);
        Assert.Equal([SoundID.HUD_Food_Meter_Fill_Plop_A], room.soundsPlayed);
        // After a Rock shot the cooldown is 3 and the ammo becomes Pearl.
        Assert.Equal((3, JokeRifle.AbstractRifle.AmmoType.Pearl), (rifle.counter, rifle.abstractRifle.ammoStyle));

        // The rifle's Update takes the counter from 3 only to 2, so this Use adds no second spear.
        Frame();
        rifle.Use(true);
        Assert.Equal(new Vector2(20, 0), rifle.firstChunk.vel);
        Assert.Single(room.updateList.OfType<Spear>());
    }

    /// <summary>
    /// A down shot pushes the player up by an amount that falls as vertical speed rises: from -20
    /// to 0 (push 20), from 0 to 9, and from 10 to 12. Up and sideways shots give no push, and
    /// LeftControl makes the shot explosive.
    /// </summary>
    [Theory]
    [InlineData(new[] { KeyCode.F, KeyCode.G, KeyCode.Z }, -20f, 0, -1, false, 20f)]
    [InlineData(new[] { KeyCode.F }, 0f, 0, -1, false, 9f)]
    [InlineData(new[] { KeyCode.F }, 10f, 0, -1, false, 2f)]
    [InlineData(new[] { KeyCode.G, KeyCode.Z }, -20f, 0, 1, false, 0f)]
    [InlineData(new[] { KeyCode.Z }, -20f, -1, 0, false, 0f)]
    [InlineData(new[] { KeyCode.LeftControl }, -20f, 1, 0, true, 0f)]
    public void ShotFollowsTheKeysAndADownShotPushesUpBySpeed(KeyCode[] keys, float speed, int x, int y, bool explosive, float push)
    {
        var rifle = HeldRifle();
        player.firstChunk.vel = new Vector2(0, speed);
        Frame(keys);
        rifle.Use(true);
        Assert.Equal((x, y, explosive), (Shot.throwDir.x, Shot.throwDir.y, ((AbstractSpear)Shot.abstractPhysicalObject).explosive));
        Assert.Equal(speed + push, player.firstChunk.vel.y, 3);
    }

    [Fact]
    public void ThrowClearsChangeDirAndAStuckSpearStaysStuck()
    {
        HeldRifle().Use(true);
        var spear = Shot;
        // The game's throw sets changeDirCounter to 3, so the 0 seen here means the mod clears it
        // after the game's part has run.
        Assert.Equal((Weapon.Mode.Thrown, 0), (spear.mode, spear.changeDirCounter));
        int runs = gameChangeModes;
        spear.ChangeMode(Weapon.Mode.StuckInCreature);
        spear.ChangeMode(Weapon.Mode.StuckInCreature);
        spear.ChangeMode(Weapon.Mode.Free);
        // Only two of the three calls reach the game's part counted by gameChangeModes, and the
        // spear ends Free.
        Assert.Equal((runs + 2, Weapon.Mode.Free), (gameChangeModes, spear.mode));
    }
}
