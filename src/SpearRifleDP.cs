/*
 * Adds a spear-firing rifle to Rain World through BepInEx hooks, with a Remix options menu of
 * rebindable keys. OnEnable subscribes the handlers. The plugin constructor builds
 * SpearRifleDPOptions, whose Configurables the hooks check with Input.GetKey each time they run,
 * and Init registers that interface once mods have initialized. Player_Update spawns a pearl-ammo
 * JokeRifle on a key press and clears the player's reload counter; while a player holds the rifle,
 * AimDirection picks the aim from held keys and Use fires a spear whenever the rifle's counter
 * runs out, optionally pushing the shooter. The Thrown and ChangeMode hooks act on every weapon
 * and spear, not only those fired by the rifle.
 */
using System;
using UnityEngine;
using RWCustom;
using BepInEx;
using BepInEx.Logging;
using Menu.Remix.MixedUI;

namespace SpearRifleDP;

/// <summary>
/// The GUID here is the same string Init passes to MachineConnector.SetRegisteredOI.
/// </summary>
[BepInPlugin("LorviFen.SpearRifleDP", "Spear Rifle DP", "1.0.1")]

public class SpearRifleDP : BaseUnityPlugin
{
    public SpearRifleDP()
    {
        // If building the options throws, the exception is only logged and Options stays null.
        try
        {
            Options = new SpearRifleDPOptions(this, this.Logger);

        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
        }
    }
    public void OnEnable()
    {
        On.RainWorld.OnModsInit += Init;
        On.JokeRifle.Use += JokeRifle_Use;
        On.JokeRifle.AimDirection += JokeRifle_AimDirection;
        On.Player.Update += Player_Update;
        On.Spear.ChangeMode += Spear_ChangeMode;
        On.Weapon.Thrown += Weapon_Thrown;
    }

    private void Weapon_Thrown(On.Weapon.orig_Thrown orig, Weapon self, Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu)
    {
        orig(self, thrownBy, thrownPos, firstFrameTraceFromPos, throwDir, frc, eu);
        // Runs for every thrown weapon, including spears fired by the rifle, and overrides
        // whatever changeDirCounter value the base Thrown left.
        self.changeDirCounter = 0;
    }

    private void Spear_ChangeMode(On.Spear.orig_ChangeMode orig, Spear self, Weapon.Mode newMode)
    {
        // A spear already stuck in a creature ignores a repeat change to that same mode; every
        // other transition goes to the original method.
        if (self.mode == Weapon.Mode.StuckInCreature && newMode == Weapon.Mode.StuckInCreature) { }
        else orig(self, newMode);
    }

    private void Init(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        // The base init runs first, and only then is the options interface registered under the
        // plugin's GUID.
        orig(self);
        MachineConnector.SetRegisteredOI("LorviFen.SpearRifleDP", this.Options);
    }

    SpearRifleDPOptions Options;

    /// <summary>
    /// Edge-detection state for the spawn key: 0 while released, 1 while held. It is one plugin
    /// field, so every Player.Update call shares it.
    /// </summary>
    public int lastRifle = 0;

    private void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
    {
        // Captured before the state changes, so the spawn below happens only on the frame the key
        // goes from released to held; holding it keeps lastRifle at 1 and spawns nothing more.
        bool isFirstInCycle = lastRifle == 0;

        if (Input.GetKey(Options.SpawnRifle.Value) && lastRifle == 0)
        {
            lastRifle = 1;
        }
        else if (!Input.GetKey(Options.SpawnRifle.Value) && lastRifle == 1)
        {
            lastRifle = 0;
        }

        if (isFirstInCycle && lastRifle != 0)
        {
            Debug.Log("Spawning Rifle");
            // The rifle is created at the player's body position with Pearl ammo, added to the
            // room's abstract entities, then realized.
            JokeRifle.AbstractRifle abstractRifle = new JokeRifle.AbstractRifle(self.room.game.world, null, self.room.GetWorldCoordinate(self.mainBodyChunk.pos), self.room.game.GetNewID(), JokeRifle.AbstractRifle.AmmoType.Pearl);
            self.room.abstractRoom.entities.Add(abstractRifle);
            abstractRifle.RealizeInRoom();
        }

        // Cleared every frame before the base update runs, so the player's reload counter does not
        // build up between frames.
        self.reloadCounter = 0;

        orig(self, eu);
    }

    private Vector2 JokeRifle_AimDirection(On.JokeRifle.orig_AimDirection orig, JokeRifle self)
    {
        // Key overrides apply only while the first grabber is a Player. Checks run down, up, then
        // reverse, so down wins when several keys are held. Reverse flips ThrowDirection, so
        // facing 1 gives (-1, 0).
        if (self.grabbedBy.Count > 0 && self.grabbedBy[0].grabber is Player)
        {
            if (Input.GetKey(Options.DownAimToggle.Value))
            {
                return new Vector2(0f, -1f);
            }
            else if (Input.GetKey(Options.UpAimToggle.Value))
            {
                return new Vector2(0f, 1f);
            }
            else if (Input.GetKey(Options.ReverseAimToggle.Value))
            {
                return new Vector2((self.grabbedBy[0].grabber as Player).ThrowDirection * -1, 0);
            }
            else
            {
                return new Vector2((self.grabbedBy[0].grabber as Player).ThrowDirection, 0);
            }
        }
        else return orig(self);
    }

    private void JokeRifle_Use(On.JokeRifle.orig_Use orig, JokeRifle self, bool eu)
    {

        // Each use forces pearl ammo, so a rifle with any other ammo type is switched.
        if (self.abstractRifle.ammoStyle != JokeRifle.AbstractRifle.AmmoType.Pearl)
        {
            self.abstractRifle.ammoStyle = JokeRifle.AbstractRifle.AmmoType.Pearl;
        }

        // Pushes the rifle along its aim by 10 on every call, including calls between shots.
        self.firstChunk.vel = self.firstChunk.vel + (self.aimDir * 10f);

        // counter is the shot cooldown: a shot fires only when it is below 1, and resetting it to
        // 3 spaces shots apart. The code below expects grabbedBy[0] to be a Player.
        if (self.counter < 1)
        {
            self.counter = 3;
            float SelfCancel = 0;
            float verticalAddition;
            float horizontalOffset = 30f;
            float verticalOffset = 9f;

            // Scales the jetpack push with vertical speed. Falling faster than 10 adds more: vel.y
            // = -20 gives 7 + 4 = 11, so SelfCancel = 9 + 11 = 20. Strictly between -10 and 10 it
            // is 0 (SelfCancel 9); at exactly -10, or at 10 and above, it is -7 (SelfCancel 2).
            if ((self.grabbedBy[0].grabber as Player).firstChunk.vel.y < -10f)
            {
                verticalAddition = 7f - 0.2f * (self.grabbedBy[0].grabber as Player).firstChunk.vel.y;
            }
            else if (Math.Abs((self.grabbedBy[0].grabber as Player).firstChunk.vel.y) < 10)
            {
                verticalAddition = 0f;
            }
            else { verticalAddition = -7f; }

            // SelfCancel stays 0 unless the down key is held, so only downward shots move the
            // shooter.
            if (Input.GetKey(Options.DownAimToggle.Value))
            {
                SelfCancel = verticalOffset + verticalAddition;
            }

            Color shotColor = new Color(0.5f, 1, 1);
            // Ten sparks, each with a random scatter of up to 5 plus a random push of up to 100
            // along aimDir.
            for (int j = 0; j < 10; j++)
            {
                self.room.AddObject(new Spark(self.firePos, Custom.DegToVec(360f * UnityEngine.Random.value) * 5f * UnityEngine.Random.value + self.aimDir * 100f * UnityEngine.Random.value, shotColor, null, 3, 8));
            }

            self.light.color = shotColor;
            // Whether ExplosiveSpearToggle is held at fire time becomes the explosive flag of the
            // new spear.
            AbstractSpear abspear = new AbstractSpear(self.room.world, null, self.room.GetWorldCoordinate(self.firePos), self.room.game.GetNewID(), Input.GetKey(Options.ExplosiveSpearToggle.Value));
            abspear.RealizeInRoom();
            // Each branch throws from firePos plus (-0.5 + Random.value), which lies between -0.5
            // and 0.5, times an offset vector. Vertical shots spread up to 15 sideways; horizontal
            // shots spread up to 4.5 in x and 15 in y. The trace starts 2.5 behind the rifle along
            // aimDir. Branch order matches AimDirection.
            if (Input.GetKey(Options.DownAimToggle.Value))
            {
                (abspear.realizedObject as Spear).Thrown(self.grabbedBy[0].grabber, self.firePos + (-0.5f + UnityEngine.Random.value) * new Vector2(horizontalOffset, 0), (self.firstChunk.pos - self.aimDir * 2.5f), new IntVector2(0, -1), 1, eu);
            }
            else if (Input.GetKey(Options.UpAimToggle.Value))
            {
                (abspear.realizedObject as Spear).Thrown(self.grabbedBy[0].grabber, self.firePos + (-0.5f + UnityEngine.Random.value) * new Vector2(horizontalOffset, 0), (self.firstChunk.pos - self.aimDir * 2.5f), new IntVector2(0, 1), 1, eu);
            }
            else if (Input.GetKey(Options.ReverseAimToggle.Value))
            {
                (abspear.realizedObject as Spear).Thrown(self.grabbedBy[0].grabber, self.firePos + (-0.5f + UnityEngine.Random.value) * new Vector2(verticalOffset, horizontalOffset), (self.firstChunk.pos - self.aimDir * 2.5f), new IntVector2((self.grabbedBy[0].grabber as Player).ThrowDirection * -1, 0), 1, eu);
            }
            else
            {
                (abspear.realizedObject as Spear).Thrown(self.grabbedBy[0].grabber, self.firePos + (-0.5f + UnityEngine.Random.value) * new Vector2(verticalOffset, horizontalOffset), (self.firstChunk.pos - self.aimDir * 2.5f), new IntVector2((self.grabbedBy[0].grabber as Player).ThrowDirection, 0), 1, eu);

            }
            // Pitch is random between 3.5 and 5.5.
            self.room.PlaySound(SoundID.HUD_Food_Meter_Fill_Plop_A, self.grabbedBy[0].grabber.mainBodyChunk, false, 1f, 3.5f + UnityEngine.Random.value * 2f);
            // Subtracting aimDir * SelfCancel pushes the shooter against the aim: with aimDir (0,
            // -1) and SelfCancel 9, the shooter gains 9 upward velocity.
            self.grabbedBy[0].grabber.mainBodyChunk.vel = self.grabbedBy[0].grabber.mainBodyChunk.vel - self.aimDir * SelfCancel;
            self.lastShotTime = 0;
            self.initialShot = false;
        }


    }
}



/// <summary>
/// Holds the five key bindings that the plugin's hooks read, and lays them out on one Remix tab.
/// </summary>
public class SpearRifleDPOptions : OptionInterface
{
    private readonly ManualLogSource Logger;

    public readonly Configurable<KeyCode> ExplosiveSpearToggle;
    public readonly Configurable<KeyCode> DownAimToggle;
    public readonly Configurable<KeyCode> UpAimToggle;
    public readonly Configurable<KeyCode> SpawnRifle;
    public readonly Configurable<KeyCode> ReverseAimToggle;

    private UIelement[] UIArrPlayerOptions;

    public SpearRifleDPOptions(SpearRifleDP modInstance, ManualLogSource loggerSource)
    {
        Logger = loggerSource;

        // Each Bind names the saved config entry, and its second argument is the default key.
        ExplosiveSpearToggle = config.Bind<KeyCode>("ExplosiveSpearToggle", KeyCode.LeftControl);
        DownAimToggle = config.Bind<KeyCode>("DownAimToggle", KeyCode.F);
        UpAimToggle = config.Bind<KeyCode>("UpAimToggle", KeyCode.G);
        SpawnRifle = config.Bind<KeyCode>("SpawnRifle", KeyCode.S);
        ReverseAimToggle = config.Bind<KeyCode>("ReverseAimToggle", KeyCode.Z);
    }

    public override void Initialize()
    {
        OpTab optionsTab = new OpTab(this, "Options");
        // Elements are placed by y coordinate, not array order. From top to bottom they are title,
        // spawn, down, up, explosive, then reverse, with each binder 35 below its last label line.
        Tabs = [optionsTab];

        UIArrPlayerOptions = [
            new OpLabel(10f,560f, "Spear Rifle DP Options", true),
        
        new OpLabel(10f, 270f, "Hold this button while shooting to shoot Explosive Spears instead of normal ones.", false),
        new OpKeyBinder(ExplosiveSpearToggle, new Vector2(75f, 235f), new Vector2(120f, 20f)),

        new OpLabel(10f, 430f, "Hold this button while shooting to shoot downward and gain upward force (Jetpack Mode).", false),
        new OpKeyBinder(DownAimToggle, new Vector2(75f, 395f), new Vector2(120f, 20f)),

        new OpLabel(10f, 350f, "Hold this button while shooting to shoot upward.", false),
        new OpKeyBinder(UpAimToggle, new Vector2(75f, 315f), new Vector2(120f, 20f)),

        new OpLabel(10f, 510f, "Press this button to spawn a new rifle.", false),
        new OpKeyBinder(SpawnRifle, new Vector2(75f, 475f), new Vector2(120f, 20f)),

        new OpLabel(10f, 190f, "Hold this button when shooting horizontally to aim behind you.", false),
        new OpLabel(10f, 170f, "Useful for tight situations.", false),
        new OpKeyBinder(ReverseAimToggle, new Vector2(75f, 135f), new Vector2(120f, 20f))


        ];

        optionsTab.AddItems(UIArrPlayerOptions);
    }

    /// <summary>
    /// Nothing is refreshed per frame.
    /// </summary>
    public override void Update()
    {
    }
}
