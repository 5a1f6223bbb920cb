using System.Linq;
using System.Text.RegularExpressions;
using ConsoleHost;
using Xunit;

public class CharacterTests
{
    // Scrolls the open shop right until the screen shows that slot's name.
    static void ScrollTo(Session s, string name)
    {
        for (int i = 0; i < 30 && !s.Look().Contains("name: " + name); i++) s.Do("tap shopRight", "wait 0.1");
        s.Do("wait 1");
        Assert.Contains("name: " + name, s.Look());
    }

    // The character ID of each GAME_STARTED or GAME_FINISHED line since the start.
    static int[] Logged(string evt)
    {
        return Regex.Matches(Play.Output, "LogEvent " + evt + @" \{character ID=(\d+)")
            .Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void RandomCharacterPlaysAnUnlockedOneEachRunUntilAnotherIsChosen()
    {
        var s = Play.Start();
        // Shop slots 0, 2, 3 and 21 (ids 1, 2, 5 and 22) unlocked besides slot 1 (id 4); the offered
        // cross-promo id 12 counts as unlocked too.
        foreach (int slot in new[] { 0, 2, 3, 21 }) GameData.Instance.data.characters[slot] = true;
        s.Do("tap shopCharacter", "wait 1");
        ScrollTo(s, "random");
        s.Do("tap shopChoose", "wait 1");
        Assert.Equal(GameScript.Boards.mainMenu, GameScript.Instance.currentBoard);

        // The choice is kept: the next start of the program plays random characters.
        s = Play.Start(keepSave: true);
        NewShop shop = GameScript.Instance.shop;
        for (int run = 0; run < 2; run++)
        {
            Assert.Equal(28, GameScript.Instance.currentCharacterId);
            ServiceTests.PlayToGameOver(s);
            int[] started = Logged("GAME_STARTED");
            Assert.Equal(started, Logged("GAME_FINISHED"));
            int id = started[run];
            Assert.NotEqual(28, id);
            Assert.True(shop.IsCharacterOrSpecialCharacterUnlocked(id), "locked character " + id + " played");
            Assert.Equal(Player.Hero.RANDOM_HERO, GameData.LoadFromFile().currentHero);
        }
        Assert.Equal(28, GameScript.Instance.currentCharacterId);

        // A character chosen after random runs stays after its run.
        s.Do("tap shopCharacter", "wait 1");
        ScrollTo(s, "pikachu");
        s.Do("tap shopChoose", "wait 1");
        Assert.Equal(22, GameScript.Instance.currentCharacterId);
        ServiceTests.PlayToGameOver(s);
        Assert.Equal(22, Logged("GAME_FINISHED")[2]);
        Assert.Equal(22, GameScript.Instance.currentCharacterId);
        Assert.Equal((Player.Hero)22, GameData.LoadFromFile().currentHero);
    }

    [Fact]
    public void CrossPromoCharacterFirstShowsItsGameThenIsChosen()
    {
        // Slot 11 is CROSSPROMO_CHARACTER_0 of the shipped parameters: id 12, com.example.promo1.
        var s = Play.Start();
        s.Do("tap shopCharacter", "wait 1");
        ScrollTo(s, "birdClimb");
        s.Do("tap shopChoose", "wait 1");
        string screen = s.Look();
        Assert.Contains("gameName: bird climb", screen);
        Assert.Contains("popupButton", screen);
        Assert.DoesNotContain("DisplayAppInStore", Play.Output);

        s.Do("tap popupButton", "wait 1");
        Assert.Contains("PluginManager: DisplayAppInStore com.example.promo1", Play.Output);
        screen = s.Look();
        Assert.DoesNotContain("gameName", screen);
        Assert.DoesNotContain("popupButton", screen);
        Assert.Equal(GameScript.Boards.shop, GameScript.Instance.currentBoard);

        s.Do("tap shopChoose", "wait 1");
        Assert.Equal(12, GameScript.Instance.currentCharacterId);
        Assert.Equal(GameScript.Boards.mainMenu, GameScript.Instance.currentBoard);
    }
}
