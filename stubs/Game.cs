// Stand-in for the game: the classes the mod touches, with the game's own part of each method as
// plain as lets the mod's code run and be seen. The methods the mod hooks run through On's chains.
using System.Collections.Generic;
using UnityEngine;
using RWCustom;

namespace RWCustom
{
    public struct IntVector2
    {
        public int x, y;
        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }

    public static class Custom
    {
        public static Vector2 DegToVec(float degrees) => new Vector2((float)System.Math.Cos(degrees * System.Math.PI / 180), (float)System.Math.Sin(degrees * System.Math.PI / 180));
    }
}

public class RainWorld
{
    public void OnModsInit() => On.RainWorld.OnModsInitChain(this);
}

public class World { }

public struct EntityID { public int number; }

public class RainWorldGame
{
    public World world = new();
    int lastID;
    public EntityID GetNewID() => new EntityID { number = ++lastID };
}

public struct WorldCoordinate { public Room room; public Vector2 pos; }

public class AbstractRoom
{
    public List<AbstractPhysicalObject> entities = new();
}

public enum SoundID { HUD_Food_Meter_Fill_Plop_A }

public class Room
{
    public RainWorldGame game;
    public World world => game.world;
    public AbstractRoom abstractRoom = new();
    public List<UpdatableAndDeletable> updateList = new();
    public List<SoundID> soundsPlayed = new();

    public Room(RainWorldGame game) { this.game = game; }

    public void AddObject(UpdatableAndDeletable obj) { obj.room = this; updateList.Add(obj); }

    // Over a copy, as updates add objects.
    public void Update(bool eu) { foreach (var obj in updateList.ToArray()) obj.Update(eu); }

    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => new WorldCoordinate { room = this, pos = pos };

    /// <summary>
    /// Only records the id in soundsPlayed and ignores chunk, loop, volume and pitch, unlike the
    /// game's Room.PlaySound, which plays the sound.
    /// </summary>
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) => soundsPlayed.Add(soundId);
}

public class UpdatableAndDeletable
{
    public Room room;
    public virtual void Update(bool eu) { }
}

public class BodyChunk { public Vector2 pos, vel; }

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk firstChunk = new();
    public List<Creature.Grasp> grabbedBy = new();
}

public class Creature : PhysicalObject
{
    public BodyChunk mainBodyChunk => firstChunk;

    public class Grasp
    {
        public Creature grabber;
        public Grasp(Creature grabber, PhysicalObject grabbed) { this.grabber = grabber; }
    }
}

public class Player : Creature
{
    // The facing: 1 or -1.
    public int ThrowDirection = 1;
    public int reloadCounter;
    public override void Update(bool eu) => On.Player.UpdateChain(this, eu);
}

public class AbstractPhysicalObject
{
    public WorldCoordinate pos;
    public PhysicalObject realizedObject;

    public AbstractPhysicalObject(World world, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID) { this.realizedObject = realizedObject; this.pos = pos; }

    public void RealizeInRoom()
    {
        // Realizes only a rifle or a spear, chosen by whether this is an AbstractRifle, and adds
        // it to the room at once; the game realizes each object by its own type.
        realizedObject = this is JokeRifle.AbstractRifle ? new JokeRifle() : new Spear();
        realizedObject.abstractPhysicalObject = this;
        realizedObject.firstChunk.pos = pos.pos;
        pos.room.AddObject(realizedObject);
    }
}

public class AbstractSpear : AbstractPhysicalObject
{
    public bool explosive;
    public AbstractSpear(World world, Spear spear, WorldCoordinate pos, EntityID ID, bool explosive) : base(world, spear, pos, ID) { this.explosive = explosive; }
}

public class Weapon : PhysicalObject
{
    public enum Mode { Free, Thrown, StuckInCreature }
    public Mode mode;
    public int changeDirCounter;
    public Creature thrownBy;
    public IntVector2 throwDir;

    public void Thrown(Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu)
        => On.Weapon.ThrownChain(this, thrownBy, thrownPos, firstFrameTraceFromPos, throwDir, frc, eu);
}

public class Spear : Weapon
{
    public void ChangeMode(Mode newMode) => On.Spear.ChangeModeChain(this, newMode);
}

public class LightSource { public Color color; }

public class JokeRifle : Weapon
{
    public class AbstractRifle : AbstractPhysicalObject
    {
        public enum AmmoType { Rock, Pearl }
        public AmmoType ammoStyle;
        public AbstractRifle(World world, JokeRifle rifle, WorldCoordinate pos, EntityID ID, AmmoType ammo) : base(world, rifle, pos, ID) { ammoStyle = ammo; }
    }

    public Vector2 aimDir, firePos;
    public int counter, lastShotTime;
    public bool initialShot;
    public LightSource light = new();
    public AbstractRifle abstractRifle => (AbstractRifle)abstractPhysicalObject;

    // The game's rifle update: the fire cooldown runs down and the aim follows AimDirection.
    public override void Update(bool eu)
    {
        if (counter > 0) counter--;
        aimDir = AimDirection();
        firePos = firstChunk.pos;
    }

    public void Use(bool eu) => On.JokeRifle.UseChain(this, eu);
    public Vector2 AimDirection() => On.JokeRifle.AimDirectionChain(this);
}

// A cosmetic: the room holds it, nothing draws it.
public class Spark : UpdatableAndDeletable
{
    public Spark(Vector2 pos, Vector2 vel, Color color, object lizard, int standardLifeTime, int exceptionalLifeTime) { }
}
