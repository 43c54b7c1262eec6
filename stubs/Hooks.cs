// Stand-in for the hooks generated from the game (namespace On). Adding a hook wraps the chain so
// far: the hook added last runs first, its orig is the chain before it, and the chain ends in the
// game's own part. The game's hooked methods call their chain.
using UnityEngine;
using RWCustom;

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        internal static orig_OnModsInit OnModsInitChain = self => { };
        public static event hook_OnModsInit OnModsInit { add { var orig = OnModsInitChain; OnModsInitChain = self => value(orig, self); } remove => throw new System.NotSupportedException(); }
    }

    public static class Player
    {
        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        internal static orig_Update UpdateChain = (self, eu) => { };
        public static event hook_Update Update { add { var orig = UpdateChain; UpdateChain = (self, eu) => value(orig, self, eu); } remove => throw new System.NotSupportedException(); }
    }

    public static class Weapon
    {
        public delegate void orig_Thrown(global::Weapon self, global::Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu);
        public delegate void hook_Thrown(orig_Thrown orig, global::Weapon self, global::Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu);
        // The game's own throw.
        internal static orig_Thrown ThrownChain = (self, by, pos, trace, dir, frc, eu) =>
        {
            self.thrownBy = by;
            self.throwDir = dir;
            self.firstChunk.pos = pos;
            self.firstChunk.vel = new Vector2(dir.x, dir.y) * 40f * frc;
            self.mode = global::Weapon.Mode.Thrown;
            self.changeDirCounter = 3;
        };
        public static event hook_Thrown Thrown { add { var orig = ThrownChain; ThrownChain = (self, by, pos, trace, dir, frc, eu) => value(orig, self, by, pos, trace, dir, frc, eu); } remove => throw new System.NotSupportedException(); }
    }

    public static class Spear
    {
        public delegate void orig_ChangeMode(global::Spear self, global::Weapon.Mode newMode);
        public delegate void hook_ChangeMode(orig_ChangeMode orig, global::Spear self, global::Weapon.Mode newMode);
        internal static orig_ChangeMode ChangeModeChain = (self, newMode) => self.mode = newMode;
        public static event hook_ChangeMode ChangeMode { add { var orig = ChangeModeChain; ChangeModeChain = (self, newMode) => value(orig, self, newMode); } remove => throw new System.NotSupportedException(); }
    }

    public static class JokeRifle
    {
        public delegate void orig_Use(global::JokeRifle self, bool eu);
        public delegate void hook_Use(orig_Use orig, global::JokeRifle self, bool eu);
        // The game's own Use does nothing here: the mod replaces it.
        internal static orig_Use UseChain = (self, eu) => { };
        public static event hook_Use Use { add { var orig = UseChain; UseChain = (self, eu) => value(orig, self, eu); } remove => throw new System.NotSupportedException(); }

        public delegate Vector2 orig_AimDirection(global::JokeRifle self);
        public delegate Vector2 hook_AimDirection(orig_AimDirection orig, global::JokeRifle self);
        // The game's own aim: the rifle keeps the aim it has.
        internal static orig_AimDirection AimDirectionChain = self => self.aimDir;
        public static event hook_AimDirection AimDirection { add { var orig = AimDirectionChain; AimDirectionChain = self => value(orig, self); } remove => throw new System.NotSupportedException(); }
    }
}
