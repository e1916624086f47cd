/*
 * Tests the weapon shop screen, buyWeapon, by loading it with a chosen coin balance and clicking
 * through it, and also provides the Do helper that the other test classes import. Do runs each
 * command line on the host in order and joins their text replies, so a test can look for a message
 * such as buy is off in the output. The assembly attribute turns off parallel runs, because every
 * test wipes the shared PlayerPrefs and loads scenes into the same engine.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    public static string Do(params string[] lines) => string.Concat(lines.Select(Host.Run));

    /// <summary>
    /// PlayerPrefs are wiped and only coins is set before the scene loads, so ownership and
    /// selection start from the shop's own defaults.
    /// </summary>
    static buyWeapon Shop(int coins)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("coins", coins);
        return Scenes.Shop();
    }

    /// <summary>
    /// The price label is the Text on the buy button's first child.
    /// </summary>
    static string Label(buyWeapon shop) => shop.buyBtn.transform.GetChild(0).GetComponent<Text>().text;

    [Fact]
    public void OpeningShowsTheBalanceAndTheOwnedWeaponAndClosingHidesIt()
    {
        PlayerPrefs.SetInt("weaponSelected", 0);
        var shop = Shop(300);
        Do("click open");
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.False(shop.chooseCharacter.activeSelf);
        Assert.Equal("300", shop.cash.text);
        // An owned weapon's button carries exactly one child.
        Assert.Equal(1, GameObject.Find("weapon0").transform.childCount);
        Assert.Equal("weapon0", EventSystem.current.currentSelectedGameObject.name);
        Do("click close");
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(shop.chooseCharacter.activeSelf);
    }

    [Fact]
    public void ChoosingAWeaponFollowsOwnershipCoinsAndThePriceLabel()
    {
        // With 300 coins, weapon1 and weapon3 can be bought and weapon2 cannot. weapon0 is already
        // owned, so clicking it selects it at once and stores weaponSelected 0.
        var shop = Shop(300);
        Do("click open", "click weapon1");
        Assert.True(shop.buyBtn.interactable);
        Assert.Equal("BUY", Label(shop));
        Assert.Equal("click", shop.audioSource.played.name);
        Do("click weapon2");
        Assert.False(shop.buyBtn.interactable);
        Assert.Equal("NEED MORE COINS", Label(shop));
        Do("click weapon3");
        Assert.Equal("BUY", Label(shop));
        Do("click weapon0");
        Assert.False(shop.buyBtn.interactable);
        Assert.Equal("SELECTED", Label(shop));
        Assert.Equal(0, PlayerPrefs.GetInt("weaponSelected"));
    }

    [Fact]
    public void BuyingPaysOwnsAndSelectsTheWeaponForLaterRuns()
    {
        var shop = Shop(300);
        // Buy on an unaffordable weapon is refused and reported in the host output. Buying weapon1
        // then costs 100 (300 to 200), selects it and plays the buy clip.
        Assert.Contains("buy is off", Do("click open", "click weapon2", "click buy"));
        Do("click weapon1", "click buy");
        Assert.Equal(200, PlayerPrefs.GetInt("coins"));
        Assert.Equal("200", shop.cash.text);
        Assert.Equal(1, PlayerPrefs.GetInt("weaponSelected"));
        Assert.Equal("SELECTED", Label(shop));
        Assert.Equal("buy", shop.audioSource.played.name);
        Assert.Equal(1, GameObject.Find("weapon1").transform.childCount);
        // Reloading the shop proves that ownership and the balance were kept in PlayerPrefs.
        Scenes.Shop();
        Do("click open");
        Assert.Equal(1, GameObject.Find("weapon1").transform.childCount);
        Assert.Equal("200", GameObject.Find("coins").GetComponent<Text>().text);
    }
}
