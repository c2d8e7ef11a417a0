// The start: builds GameScene, as its scene file would, then plays it with typed commands.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameScene
{
    public static void Load()
    {
        // Prefabs are assets, not in the scene: only their copies get messages.
        GameObject[] prefabs = new[] { "Strawberry", "Kiwi", "Orange", "Avocado", "Peach", "Pear", "Melon", "Watermelon" }
            .Select((tag, i) => Box(tag, 0, 0.5f + 0.2f * i, 0.5f + 0.2f * i)).ToArray();
        // Prefab i is a square of side 0.5 + 0.2·i at y 0: Strawberry is 0.5 wide and Watermelon
        // 1.9.
        foreach (GameObject prefab in prefabs)
        {
            prefab.tag = prefab.name;
            // Engine.Step moves only Dynamic bodies, so copies of these prefabs hang still until
            // something sets them Dynamic.
            prefab.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            prefab.AddComponent<ItemControler>();
        }
        // Each LoadScene runs this function anew, so a restart gets a fresh Score, Player and
        // Director but shares the same prefab array.
        SceneManager.scenes["GameScene"] = () =>
        {
            GameObject score = new GameObject("Score");
            score.AddComponent<TextMeshProUGUI>().text = "0";
            GameObject player = new GameObject("Player");
            player.transform.position = new Vector3(0, 4, 0);
            player.AddComponent<AudioSource>();
            PlayerControler controler = player.AddComponent<PlayerControler>();
            controler.itemPrefabs = prefabs;
            controler.niceClip = new AudioClip { name = "nice" };
            controler.greatClip = new AudioClip { name = "great" };
            // As a trigger, the line spans y 2.45 to 2.55, is never solid to falling bodies, and
            // is told only of trigger enters and exits.
            GameObject overLine = Box("OverLine", 2.5f, 6, 0.1f);
            overLine.GetComponent<Collider2D>().isTrigger = true;
            overLine.AddComponent<OverLineChecker>();
            GameObject director = new GameObject("Director");
            director.AddComponent<DirectorControler>();
            // Start messages go in this list order; the Floor's top sits at -4 + 1/2 = -3.5.
            return new[] { director, score, player, overLine, Box("Floor", -4, 10, 1) };
        };
        // LoadScene only records the name; this frame swaps in the built objects at its end, and
        // they get Start in the first command's frame.
        SceneManager.LoadScene("GameScene");
        Engine.Frame();
    }

    static GameObject Box(string name, float y, float width, float height)
    {
        GameObject box = new GameObject(name);
        box.transform.position = new Vector3(0, y, 0);
        Collider2D collider = box.AddComponent<Collider2D>();
        collider.width = width;
        collider.height = height;
        return box;
    }

    // Runs one command's frames, then tells the state.
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing or unparsable count runs one frame: "left 3" gives three, "left x" one.
        int frames = words.Length > 1 && int.TryParse(words[1], out int count) ? count : 1;
        // An empty line gives no words, so FirstOrDefault is null and falls to unknown.
        switch (words.FirstOrDefault())
        {
            case "left": Frames(frames, KeyCode.LeftArrow); break;
            case "right": Frames(frames, KeyCode.RightArrow); break;
            // Space is let go in the next frame, so the next drop is a new press.
            case "drop": Frames(1, KeyCode.Space); Frames(1); break;
            case "wait": Frames(frames); break;
            default: return "unknown: " + line;
        }
        // Player x and every fruit's tag and position print with one decimal, in scene order.
        return $"score {GameObject.Find("Score").GetComponent<TextMeshProUGUI>().text} | dropper x {GameObject.Find("Player").transform.position.x:0.0} | " +
            string.Join(" ", Engine.scene.Where(o => o.GetComponent<ItemControler>() != null).Select(o => $"{o.tag}({o.transform.position.x:0.0},{o.transform.position.y:0.0})"));
    }

    static void Frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++) Engine.Frame(keys);
    }

    static void Main()
    {
        Load();
        string line;
        while ((line = Console.ReadLine()) != null) Console.WriteLine(Command(line));
    }
}
