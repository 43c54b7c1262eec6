// Stand-in for the game's options menu (Menu.Remix.MixedUI): what the mod's options tab uses.
using System.Collections.Generic;
using UnityEngine;

namespace Menu.Remix.MixedUI
{
    public class Configurable<T>
    {
        // The menu writes Value when the player rebinds the key.
        public T Value;
        public Configurable(T defaultValue) { Value = defaultValue; }
    }

    public class OptionConfig
    {
        public Configurable<T> Bind<T>(string key, T defaultValue) => new Configurable<T>(defaultValue);
    }

    public abstract class OptionInterface
    {
        public OptionConfig config = new();
        public OpTab[] Tabs;
        public virtual void Initialize() { }
        public virtual void Update() { }
    }

    public abstract class UIelement { }

    public class OpLabel : UIelement
    {
        public string text;
        public OpLabel(float posX, float posY, string text, bool bigText) { this.text = text; }
    }

    public class OpKeyBinder : UIelement
    {
        public Configurable<KeyCode> cfg;
        public OpKeyBinder(Configurable<KeyCode> config, Vector2 pos, Vector2 size) { cfg = config; }
    }

    public class OpTab
    {
        public string name;
        public List<UIelement> items = new();
        public OpTab(OptionInterface owner, string name) { this.name = name; }
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public static class MachineConnector
    {
        // The menu finds each mod's options here, under the mod's id.
        public static readonly Dictionary<string, OptionInterface> registered = new();
        public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
    }
}
