/*
 * Tests the multiplayer character controller by issuing scripted commands through Do and Room,
 * which are imported from the other test classes, and then checking hit points, animator flags, UI
 * text, room custom properties and PlayerPrefs. The tests cover damage ranges, the respawn
 * countdown, scoring in each room type, the end of a match, and kill credit with experience. Kill
 * repeats one hit RPC until hpWartosc reaches zero and joins every printed line, so a test can
 * search that text for messages that were sent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static PlayerTests;
using static ShopTests;

public class FightTests
{
    // Hits that player by RPC until he is dead; returns what was printed.
    static string Kill(mainCharacterCtrlMulti who, string hit)
    {
        // Starting from an empty string means a player who is already dead gets no hit, and Kill
        // returns "".
        string printed = "";
        while (who.hpWartosc > 0) printed += Do($"rpc {who.gameObject.name} {hit}");
        return printed;
    }

    /// <summary>
    /// Reads the Text component on child number child of t, for example the countdown digit or the
    /// second label of plusOne.
    /// </summary>
    static string Text(Transform t, int child) => t.GetChild(child).GetComponent<Text>().text;

    [Fact]
    public void BotHitsTakeOneToFourAndDeathRespawnsAtTheOriginAfterACountdown()
    {
        var me = Room("1");
        Do("axis Vertical 1", "wait 1", "axis Vertical 0", "rpc player graczDostalOdBota");
        // A bot hit takes 1 to 4 points, so 100 becomes a value from 96 to 99.
        Assert.InRange(me.hpWartosc, 96, 99);
        Assert.Equal(me.hpWartosc + " HP", me.hp.text);
        // The bar width tracks hit points over 100, so 97 HP gives a scale of 0.97.
        Assert.Equal(me.hpWartosc / 100f, me.pasekEnergii.transform.localScale.x);
        Kill(me, "graczDostalOdBota");
        Assert.Equal("0 HP", me.hp.text);
        Assert.True(me.mojAnimator.GetBool("Death_b"));
        Assert.False(me.canvas.gameObject.activeSelf);
        Assert.True(me.transform.GetChild(0).gameObject.activeSelf);
        var countdown = GameObject.Find("Canvas-respawn(Clone)").transform.GetChild(0);
        // The respawn countdown starts at 5, shows 1 four seconds later, and its canvas is gone
        // one second after that.
        Assert.Equal("5", Text(countdown, 0));
        Do("wait 4");
        Assert.Equal("1", Text(countdown, 0));
        Do("wait 1");
        Assert.Null(GameObject.Find("Canvas-respawn(Clone)"));
        Assert.Equal(Vector3.zero.ToString(), me.transform.position.ToString());
        Assert.Equal("100 HP", me.hp.text);
        Assert.True(me.canvas.gameObject.activeSelf);
        Assert.True(me.mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
    }

    [Fact]
    public void PlayerAndGrenadeHitsTakeFiveToNineAndDeathTellsTheOthersWhoKilled()
    {
        var me = Room("1");
        Do("join bob", "rpc player graczDostalOdInnegoGracza 2");
        // A hit from another player takes 5 to 9 points: 100 − 9 = 91 and 100 − 5 = 95.
        Assert.InRange(me.hpWartosc, 91, 95);
        Assert.True(me.mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("dostal_anim"));
        Do("rpc player dostalZGranata");
        // The grenade takes another 5 to 9 from 91–95, which leaves 82–90.
        Assert.InRange(me.hpWartosc, 82, 90);
        // On death, the killer's id 2 is broadcast in a buffered zniszczColl RPC.
        Assert.Contains("sent player zniszczColl(2) to OthersBuffered", Kill(me, "graczDostalOdInnegoGracza 2"));
        Assert.True(me.mojAnimator.GetBool("Death_b"));
        Do("wait 5");
        Assert.Equal("100 HP", me.hp.text);
    }

    [Fact]
    public void ADeathDropsFlagsInModeZeroScoresForTheOtherTeamInModeOneAndForTheKillerInModeTwo()
    {
        var me = Room("0");
        Do("join bob");
        Kill(me, "graczDostalOdInnegoGracza 2");
        // In room "0" the carried flag is dropped as a red flag object, the hand copy is hidden,
        // and flagaAktywna becomes 3.
        Assert.NotNull(GameObject.Find("flaga_czerwona(Clone)"));
        Assert.False(me.prawaReka.GetChild(0).gameObject.activeSelf);
        Assert.Equal(3, me.flagaAktywna);

        me = Room("1");
        Do("join bob");
        Kill(me, "graczDostalOdInnegoGracza 2");
        Do("rpc player graczDostalOdInnegoGracza 2");
        // In room "1" the kill adds 1 to the blue team's score and shows "BLUE" on the plusOne
        // popup for about four seconds.
        Assert.Equal(1, PhotonNetwork.room.customProperties["blue"]);
        Assert.Equal("BLUE", Text(me.plusOne.transform, 1));
        Do("wait 4.1");
        Assert.False(me.plusOne.activeSelf);

        me = Room("2");
        Do("join bob");
        Kill(me, "graczDostalOdInnegoGracza 2");
        Do("rpc player graczDostalOdInnegoGracza 2");
        // In room "2" the score key is the killer's name plus "_name", so a second kill after
        // respawn raises it to 2.
        Assert.Equal(1, PhotonNetwork.room.customProperties["bob_name"]);
        Assert.Equal("bob", Text(me.plusOne.transform, 1));
        Do("wait 5");
        Kill(me, "graczDostalOdInnegoGracza 2");
        Assert.Equal(2, PhotonNetwork.room.customProperties["bob_name"]);
        // A grenade names no killer: nobody scores, and the player still respawns.
        Do("wait 5");
        Kill(me, "dostalZGranata");
        Do("wait 5");
        Assert.Equal("100 HP", me.hp.text);
        Assert.Equal(2, PhotonNetwork.room.customProperties["bob_name"]);
    }

    [Fact]
    public void ATeamOrPlayerReachingTheScoreOrLeadingAtTheEndWinsOnceAndTheRoomIsLeft()
    {
        var me = Room("1");
        var bob = Scenes.Join("bob").GetComponent<mainCharacterCtrlMulti>();
        Scenes.Join("carl");
        Do("state bob 0 bob 1 3 4 0", "state carl 0 carl 0 3 4 0");
        // There are SCORE − 1 kills, each followed by a 5-second respawn wait, and the end panel
        // stays hidden until the kill that reaches SCORE.
        for (int i = 1; i < me.SCORE; i++) { Kill(bob, "graczDostalOdInnegoGracza 1"); Do("wait 5"); }
        Assert.False(me.timeout.gameObject.activeSelf);
        Kill(bob, "graczDostalOdInnegoGracza 1");
        Assert.Equal("RED TEAM HAS WON THE MATCH", Text(me.timeout, 1));
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "koniecGry", true } });
        // A win is recorded in the "won" pref, and 5 seconds later the stats scene loads.
        Assert.Equal(1, PlayerPrefs.GetInt("won"));
        Do("wait 5");
        Assert.Equal("stats", SceneManager.GetActiveScene().name);

        me = Room("1");
        // Shortening the round to 2 seconds ends the match by time, so the team that leads wins.
        Object.FindObjectOfType<InRoomRoundTimer>().SecondsPerTurn = 2;
        // A blue player's death on his own client scores for red.
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "red", 1 }, { "dlaKogoPkt", 0 } });
        Do("wait 2");
        Assert.Equal("RED TEAM HAS WON THE MATCH", Text(me.timeout, 1));
        Assert.Equal(1, PlayerPrefs.GetInt("won"));
        Do("wait 5");
        Assert.Equal("stats", SceneManager.GetActiveScene().name);

        me = Room("2");
        Do("join bob");
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "ann_name", 1 }, { "dlaKogoPkt", "ann" } });
        // The end flag is set twice, yet the result list still holds two entries.
        for (int i = 0; i < 2; i++) PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "koniecGry", true } });
        Assert.Equal("ann HAS WON THE MATCH", Text(me.timeout, 1));
        Assert.Equal(1, PlayerPrefs.GetInt("won"));
        Assert.Equal(2, me.wyniki.Count);
    }

    [Fact]
    public void KillCreditGoesToTheKillerOnceWhileTheBoxIsBackFiveSecondsLater()
    {
        Room("1");
        var bob = Scenes.Join("bob");
        Scenes.Join("carl");
        // Carl's kill: his own client credits him.
        Assert.Equal("", Do("rpc bob zniszczColl 3", "wait 5"));
        PlayerPrefs.SetInt("exp", 90);
        Do("rpc bob zniszczColl 1");
        Assert.InRange(PlayerPrefs.GetInt("expGained"), 5, 14);
        // Starting from 90 exp, the gained 5 to 14 points are added, for a total of 95 to 104.
        Assert.Equal(90 + PlayerPrefs.GetInt("expGained"), PlayerPrefs.GetInt("exp"));
        Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
        // The kill drops a gold block at (0, 0, 5) and removes the victim's collider.
        Assert.Equal(new Vector3(0, 0, 5).ToString(), GameObject.Find("zloteKlocki(Clone)").transform.position.ToString());
        Assert.Null(bob.GetComponent<BoxCollider>());
        Do("rpc bob zniszczColl 1");
        // A second kill while the collider is missing does not count.
        Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
        Do("wait 5");
        Assert.NotNull(bob.GetComponent<BoxCollider>());
        PlayerPrefs.SetInt("exp", 100);
        Do("rpc bob zniszczColl 1");
        Assert.Equal(1, PlayerPrefs.GetInt("lvlOfPlayer"));
        // At 100 exp a kill raises the level to 1 and resets exp to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("exp"));
        // A bot's kill also removes the collider, which comes back after 5 seconds.
        Do("wait 5", "rpc bob zniszczCollBot");
        Assert.Null(bob.GetComponent<BoxCollider>());
        Do("wait 5");
        Assert.NotNull(bob.GetComponent<BoxCollider>());
    }
}
