// The host's part: the mod loader creates and enables the plug-in; the game sets up its mods, opens
// the options tab and runs a room with a player, one frame for each line of input.
using Menu.Remix.MixedUI;
using UnityEngine;

new SpearRifleDP.SpearRifleDP().OnEnable();
new RainWorld().OnModsInit();
var options = MachineConnector.registered["LorviFen.SpearRifleDP"];
options.Initialize();
foreach (var item in options.Tabs[0].items)
    Console.WriteLine(item is OpLabel label ? label.text : $"  [{((OpKeyBinder)item).cfg.Value}]");

var room = new Room(new RainWorldGame());
var player = new Player();
room.AddObject(player);
JokeRifle held = null;
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    Input.held.Clear();
    foreach (var word in words.Except(["grab", "throw"]))
        if (Enum.TryParse(word, out KeyCode key)) Input.held.Add(key);
        else Console.Error.WriteLine($"unknown word: {word}");
    room.Update(true);
    var rifles = room.updateList.OfType<JokeRifle>();
    var spears = room.updateList.OfType<Spear>();
    if (words.Contains("grab") && rifles.Any())
    {
        held?.grabbedBy.Clear();
        held = rifles.Last();
        held.grabbedBy.Add(new Creature.Grasp(player, held));
    }
    if (words.Contains("throw")) held?.Use(true);
    var last = spears.LastOrDefault();
    Console.WriteLine($"rifles {rifles.Count()}, spears {spears.Count()}"
        + (last == null ? "" : $" (last to ({last.throwDir.x}, {last.throwDir.y}), explosive {((AbstractSpear)last.abstractPhysicalObject).explosive})")
        + $", sparks {room.updateList.OfType<Spark>().Count()}, sounds {room.soundsPlayed.Count}, player velocity {player.firstChunk.vel}");
}
