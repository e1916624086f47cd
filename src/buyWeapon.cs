/*
 * Runs a weapon shop panel whose first child holds the item list; each item has a Toggle and, as
 * its second child, a price Text. Ownership lives in PlayerPrefs as "weapon_" plus the item index,
 * and "weaponSelected" stores the current pick. checkData sets the buy button for a chosen item,
 * and buyItem charges for the toggled item, records it and selects it.
 */
using UnityEngine;
using UnityEngine.UI;

public class buyWeapon : MonoBehaviour
{
	public Text cash;
	public Button buyBtn;
	public AudioSource audioSource;
	public AudioClip[] clips;
	public GameObject chooseCharacter;
    // Use this for initialization
    void Start()
    {
		cash.text = PlayerPrefs.GetInt("coins").ToString();
		// Weapon 0 is marked owned on every start, so its price label is removed below and it
		// needs no purchase.
		PlayerPrefs.SetInt("weapon_0", 1);
		for (int i = 0; i < transform.GetChild(0).childCount; i++)
		{
            if (PlayerPrefs.HasKey("weapon_" + i))
            {
				// Removing the price label is how owned items show in the list.
				Destroy(transform.GetChild(0).GetChild(i).GetChild(1).gameObject);
			}
		}
	}
	public void openClose()
	{
		transform.GetChild(0).GetChild(PlayerPrefs.GetInt("weaponSelected")).GetComponent<Toggle>().Select();
		gameObject.SetActive(!gameObject.activeInHierarchy);
		chooseCharacter.SetActive(!chooseCharacter.activeInHierarchy);
	}
	public void checkData(int i)
    {
		audioSource.PlayOneShot(clips[0]);
		if (PlayerPrefs.HasKey("weapon_" + i))
		{
			buyBtn.interactable = false;
			PlayerPrefs.SetInt("weaponSelected", i);
			buyBtn.transform.GetChild(0).GetComponent<Text>().text = "SELECTED";
		}
        else
        {
			int cost = 0;
			// The cost is read from the label text; if it does not parse, cost stays 0 and the
			// item counts as affordable.
			int.TryParse(transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text, out cost);

			if (PlayerPrefs.GetInt("coins") >= cost)
			{
				buyBtn.interactable = true;
				buyBtn.transform.GetChild(0).GetComponent<Text>().text = "BUY";
			}
			else
			{
				buyBtn.interactable = false;
				buyBtn.transform.GetChild(0).GetComponent<Text>().text = "NEED MORE COINS";
			}
		}
    }
	public void buyItem()
	{
		int selected = 0;
		audioSource.PlayOneShot(clips[1]);
		for (int i = 0; i < transform.GetChild(0).childCount; i++)
		{
			// The last toggled-on item wins, and with none on, index 0 is bought.
			if (transform.GetChild(0).GetChild(i).GetComponent<Toggle>().isOn) selected = i;
		}
		int cost = 0;
		
		int.TryParse(transform.GetChild(0).GetChild(selected).GetChild(1).GetComponent<Text>().text, out cost);
		PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - cost);
		cash.text = PlayerPrefs.GetInt("coins").ToString();

		PlayerPrefs.SetInt("weapon_" + selected, 1);
		PlayerPrefs.SetInt("weaponSelected", selected);
		// With the label gone, later calls treat this item as owned through its PlayerPrefs key.
		Destroy(transform.GetChild(0).GetChild(selected).GetChild(1).gameObject);
		buyBtn.interactable = false;
		buyBtn.transform.GetChild(0).GetComponent<Text>().text = "SELECTED";
	}
}
