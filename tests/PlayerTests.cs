/*
 * Drives a multiplayer room scene through the host and checks what mainCharacterCtrlMulti does
 * when it spawns, when its state is serialized, under input, on the round timer, when coins spawn
 * and when the connection drops. Each test starts with Room, which wipes PlayerPrefs and picks
 * weapon 2 before the scene loads, so no stored state carries over from another test. The Do
 * helper imported from ShopTests sends text commands such as axis, click and wait to the host, one
 * after another. Results are read from component fields, from the scene hierarchy and from the
 * Photon room and player properties.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ShopTests;

public class PlayerTests
{
    /// <summary>
    /// The player name is always ann. weaponSelected is set after the wipe and before the scene
    /// loads, and the spawned model then holds weapon child 2 in its hand.
    /// </summary>
    public static mainCharacterCtrlMulti Room(string mode, string character = "0")
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("weaponSelected", 2);
        return Scenes.Room(mode, "ann", character).GetComponent<mainCharacterCtrlMulti>();
    }

    // The weapon set that hangs from the model's hand bone.
    static Transform Hand(Transform model)
    {
        // Goes nine levels down the rig. Every step takes the first child except the fifth, which
        // takes the third, so any change to the model's bone hierarchy breaks this path.
        foreach (int k in new[] { 0, 0, 0, 0, 2, 0, 0, 0, 0 }) model = model.GetChild(k);
        return model;
    }

    [Fact]
    public void SpawningSetsTeamRoomEntriesModelAndWeaponAndJoinersAreRemoteCopies()
    {
        // The character argument 1 is what makes the expected model name character1(Clone).
        var me = Room("0", "1");
        Assert.Equal("100 HP", me.hp.text);
        Assert.Equal(0, PhotonNetwork.player.customProperties["kolorFlagi"]);
        Assert.True(me.prawaReka.GetChild(0).gameObject.activeSelf);
        var room = PhotonNetwork.room.customProperties;
        // On spawn the room gets red and blue at 0, dlaKogoPkt at -1, koniecGry false and an
        // ann_name entry at 0.
        Assert.Equal(new object[] { 0, 0, -1, false, 0 }, new[] { "red", "blue", "dlaKogoPkt", "koniecGry", "ann_name" }.Select(k => room[k]));
        var model = me.transform.GetChild(1).GetChild(0);
        Assert.Equal("character1(Clone)", model.gameObject.name);
        Assert.True(Hand(model).GetChild(2).gameObject.activeSelf);
        Assert.True(me.nickname == null);
        Assert.Null(me.canvas.parent);

        // A joiner is a remote copy: its canvas is hidden, it has no camera and no
        // CharacterController, it gets only a BoxCollider, and it takes the other kolorFlagi
        // value, 1.
        var bob = Scenes.Join("bob").GetComponent<mainCharacterCtrlMulti>();
        Assert.Equal(new Vector3(1, 3.2f, 1).ToString(), bob.GetComponent<BoxCollider>().size.ToString());
        Assert.False(bob.canvas.gameObject.activeSelf);
        Assert.True(bob.cam == null);
        Assert.Null(bob.GetComponent<CharacterController>());
        Assert.Equal(0, room["bob_name"]);
        Assert.Equal(1, PhotonNetwork.playerList[1].customProperties["kolorFlagi"]);
    }

    [Fact]
    public void WhatTheLocalPlayerWritesIsWhatARemoteCopyShows()
    {
        var me = Room("0", "1");
        var bob = Scenes.Join("bob").GetComponent<mainCharacterCtrlMulti>();
        // The state command leaves child 2 empty, so the model is built only when a stream is
        // read.
        Do("state bob 5 x 0 0 4 0");
        Assert.Equal(0, bob.transform.GetChild(2).childCount);
        // The local player fills a writing stream, and its bytes are replayed into bob as a
        // reading stream, as one network update would be.
        var sent = new PhotonStream(true);
        me.OnPhotonSerializeView(sent, null);
        bob.OnPhotonSerializeView(new PhotonStream(false, sent.ToArray()), null);
        var model = bob.transform.GetChild(2).GetChild(0);
        Assert.Equal("character1(Clone)", model.gameObject.name);
        Assert.Equal("ann", bob.nicknameTxt.text);
        Assert.True(bob.prawaReka.GetChild(0).gameObject.activeSelf);
        Assert.False(bob.prawaReka.GetChild(1).gameObject.activeSelf);
        Assert.Equal(0f, model.GetComponent<Animator>().parameters["Speed_f"]);
        Assert.True(Hand(model).GetChild(2).gameObject.activeSelf);
        // A second state command moves bob's weapon to child 1 of prawaReka and sends the existing
        // model's Animator to dostal_anim, with no new stream.
        Do("state bob 1 ann 1 2 6 7");
        Assert.True(bob.prawaReka.GetChild(1).gameObject.activeSelf);
        Assert.Equal("dostal_anim", model.GetComponent<Animator>().state);
    }

    [Fact]
    public void TheJoystickWalksJumpingNeedsGroundTheJetpackFliesAndFallingKills()
    {
        var me = Room("1");
        // One second of full Vertical input covers about 5 units in z, so walking runs near 5
        // units per second, and y stays at 0.
        Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.InRange(me.transform.position.z, 4.8f, 5.3f);
        Assert.Equal(0, me.transform.position.y);
        // A jump reaches 2 to 3 units after 0.3 s. A second jump pressed in the air gives no lift:
        // the player still drops more than 1 unit in the next 0.1 s.
        Do("click jump", "wait 0.3");
        Assert.InRange(me.transform.position.y, 2, 3);
        Do("wait 0.1");
        float falling = me.transform.position.y;
        Do("click jump", "wait 0.1");
        Assert.True(me.transform.position.y < falling - 1);
        // The jetpack lifts the player to 6 or 7 units in one second and hides skok. Flying
        // forward then covers about 12 units in a second, faster than walking.
        Do("wait 1", "click jetpack", "wait 1");
        Assert.InRange(me.transform.position.y, 6, 7);
        Assert.False(me.skok.activeSelf);
        Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.InRange(me.transform.position.z, 17, 18.5f);
        // Switching the jetpack off while moving ends in a fall that brings hpWartosc to 0 and
        // shows skok again.
        Do("click jetpack", "axis Vertical 1", "wait 20");
        Assert.True(me.skok.activeSelf);
        Assert.Equal(0, globalData.dane.hpWartosc);
    }

    [Fact]
    public void TheTimerShowsTheTimeLeftAndEndsTheGameOnce()
    {
        var me = Room("1");
        // With 3 seconds per turn, the text reads 1.9-something one second in. At zero it shows
        // 0.0, sets koniecGry true and shows the no-winner message.
        Object.FindObjectOfType<InRoomRoundTimer>().SecondsPerTurn = 3;
        Do("wait 1");
        Assert.StartsWith("Remaining time: 1.9", me.odliczanyCzas.text);
        Do("wait 2");
        Assert.Equal("Remaining time: 0.0", me.odliczanyCzas.text);
        Assert.Equal(true, PhotonNetwork.room.customProperties["koniecGry"]);
        Assert.Equal("THERE IS NO WINNER", me.timeout.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void CoinsAppearAheadAfterFifteenSecondsThenEveryTwoMinutesOrSo()
    {
        Room("1");
        // The first coin appears between 14.9 and 15.1 s at (0, 0, 20). After a further 150 s,
        // exactly two coin PhotonViews exist.
        Do("wait 14.9");
        Assert.Null(GameObject.Find("zloteKlocki(Clone)"));
        Do("wait 0.2");
        Assert.Equal(new Vector3(0, 0, 20).ToString(), GameObject.Find("zloteKlocki(Clone)").transform.position.ToString());
        Do("wait 150");
        Assert.Equal(2, Engine.Live<PhotonView>().Count(v => v.gameObject.name == "zloteKlocki(Clone)"));
    }

    [Fact]
    public void ALostConnectionOrADisconnectLoadsStats()
    {
        Room("1");
        // A failed connection and an explicit Disconnect must each end in the stats scene. The
        // 0.02 s wait gives the host time to process the disconnect before the check.
        Do("fail");
        Assert.Equal("stats", SceneManager.GetActiveScene().name);
        Room("1");
        PhotonNetwork.Disconnect();
        Do("wait 0.02");
        Assert.Equal("stats", SceneManager.GetActiveScene().name);
    }
}
