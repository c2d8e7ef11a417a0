/*
 * Drives the game through GameScene.Command and through fruit placed at chosen spots, then checks
 * fruit positions, the score text and the sound lines. xUnit builds a new GameTests for each test,
 * so every test redirects the console and loads a fresh scene into the shared static Engine. Fruit
 * copies a prefab by index, 0 Strawberry to 7 Watermelon, and the next frame starts it.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests
{
    readonly StringWriter sounds = new();

    public GameTests()
    {
        System.Console.SetOut(sounds);
        GameScene.Load();
    }

    static GameObject[] Fruits() => Engine.scene.Where(o => o.GetComponent<ItemControler>() != null).ToArray();
    /// <summary>
    /// Only fruit below y 3 count, which leaves out the one held at the dropper's y 4; sorting the
    /// tags makes scene order irrelevant.
    /// </summary>
    static string[] Fallen() => Fruits().Where(o => o.transform.position.y < 3).Select(o => o.tag).OrderBy(t => t).ToArray();
    static string Score() => GameObject.Find("Score").GetComponent<TextMeshProUGUI>().text;

    // Made as ItemControler.ChangeItem makes a fruit.
    static void Fruit(int index, float x, float y, RigidbodyType2D bodyType = RigidbodyType2D.Dynamic)
    {
        GameObject player = GameObject.Find("Player");
        GameObject fruit = Object.Instantiate(player.GetComponent<PlayerControler>().itemPrefabs[index], new Vector3(x, y, 0), Quaternion.identity);
        fruit.GetComponent<Rigidbody2D>().bodyType = bodyType;
        fruit.GetComponent<ItemControler>().SetPlayer(player);
        fruit.GetComponent<ItemControler>().SetDirector(GameObject.Find("Director"));
    }

    [Fact]
    public void ArrowsMoveTheDropperAndItsFruitUpToTheEdge()
    {
        // Three frames reach -0.6, so 0.2 a frame; thirty more would pass 5 but stop at 2.0.
        Assert.Matches(@"x -0\.6 \| \w+\(-0\.6,4\.0\)$", GameScene.Command("left 3"));
        Assert.Matches(@"x 2\.0 \| \w+\(2\.0,4\.0\)$", GameScene.Command("right 30"));
        Assert.Equal("unknown: jump", GameScene.Command("jump"));
    }

    [Fact]
    public void DropReleasesTheFruitToRestAndHoldsANewOne()
    {
        GameScene.Command("drop");
        Assert.Matches(@"\w+\(0\.0,-3\.[1-3]\) (Strawberry|Kiwi|Orange)\(0\.0,4\.0\)$", GameScene.Command("wait 60"));
    }

    [Fact]
    public void MergesMakeTheNextFruitAtTheMidpointAndAddToTheScore()
    {
        Fruit(0, -1, -3);
        Fruit(0, -0.8f, -2);
        Fruit(1, -1, 3);
        GameScene.Command("wait 20");
        // Strawberries at -1 and -0.8 merge into a Kiwi at -0.9 for 3 points; the falling Kiwi
        // then meets it, giving an Orange and 3 + 6 = 9.
        Assert.Equal(-0.9f, Fruits().Last(o => o.tag == "Kiwi").transform.position.x, 3);
        Assert.Equal("3", Score());
        GameScene.Command("wait 40");
        Assert.Equal(new[] { "Orange" }, Fallen());
        Assert.Equal("9", Score());
        Assert.Equal("SE nice\nSE nice\n", sounds.ToString());
    }

    [Fact]
    public void AFruitLandingOnTwoMatchesJoinsOneMerge()
    {
        Fruit(0, -0.3f, -3.25f);
        Fruit(0, 0.3f, -3.25f);
        Fruit(0, 0, 0);
        Fruit(0, 0, 0.6f);
        GameScene.Command("wait 40");
        Assert.Equal(new[] { "Kiwi", "Strawberry", "Strawberry" }, Fallen());
        Assert.Equal("3", Score());
    }

    [Fact]
    public void MelonsMakeTheEighthFruitAndNeitherItNorTheHeldFruitMerges()
    {
        GameScene.Command("wait 1");
        GameObject held = Fruits().Single();
        // The copy sits exactly one height below the held fruit, so their distance is under height
        // + 0.01 and they touch.
        Object.Instantiate(held, new Vector3(0, 4 - held.GetComponent<Collider2D>().height, 0), Quaternion.identity);
        Fruit(6, -1, -2.5f);
        Fruit(6, -1, 0);
        Fruit(7, 1, -2);
        GameScene.Command("wait 30");
        Assert.Equal(new[] { "Watermelon", "Watermelon" }, Fallen());
        Assert.Equal(2, Fruits().Count(o => o.tag == held.tag));
        Assert.Equal("60", Score());
        Assert.Equal("SE great\n", sounds.ToString());
    }

    [Fact]
    public void FruitStayingOnTheLineRestartsTheGame()
    {
        // At y 2.6 the 1.9-tall Watermelon spans 1.65 to 3.55, across the line at 2.5, and being
        // Kinematic it stays.
        Fruit(7, 1, 2.6f, RigidbodyType2D.Kinematic);
        GameScene.Command("wait 40");
        Assert.Equal(2, Fruits().Length);
        GameScene.Command("wait 20");
        Assert.Equal(new Vector3(0, 4, 0), Fruits().Single().transform.position);
    }

    [Fact]
    public void FruitLeavingTheLineOrEnteringFromBelowRestartsNothing()
    {
        GameScene.Command("drop");
        GameScene.Command("wait 60");
        // This Watermelon spans 1.45 to 3.35, yet all three fruit remain.
        Fruit(7, 1, 2.4f, RigidbodyType2D.Kinematic);
        GameScene.Command("wait 60");
        Assert.Equal(3, Fruits().Length);
    }
}
