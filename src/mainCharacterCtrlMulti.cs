/*
 * Drives one networked player avatar in a Photon room, with the owning client handling input,
 * health, respawn and match results, and every other client mirroring it. OnEnable splits the two
 * roles: the owner assigns a team, seeds shared room properties and builds its model and weapon,
 * while remote copies get a hit collider and lose camera, canvas and controller.
 * OnPhotonSerializeView sends model index, nickname, team, carried flag, an animation code and
 * weapon index, and remote copies rebuild their visuals from them. Damage RPCs update health and
 * write kill results into room properties. OnPhotonCustomRoomPropertiesChanged reads those
 * properties back to show score popups and the winner. The room property "m" selects the mode: "0"
 * flag carrying, "1" team kill score, "2" per-player score.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class mainCharacterCtrlMulti : Photon.PunBehaviour
{

    /// <summary>
    /// CharacterController of the owner; remote copies destroy it in OnEnable, so only owner-side
    /// code such as FixedUpdate, podskok and the jump coroutine may use it.
    /// </summary>
    [HideInInspector]
    public CharacterController _rBody;
   
    public float _speedMovement;
    private GameObject mainCamera;
    public float rotateSpeed;
    private RaycastHit hit;
    public GameObject skok;
    /// <summary>
    /// True while the jetpack is on; FixedUpdate then skips its own gravity and moves along the
    /// camera direction.
    /// </summary>
    private bool jetpackBool;
    public GameObject cameraDie;
    public GameObject UIGry;
    public GameObject carCtrl;
    public GameObject carIn;
    /// <summary>
    /// Height added per frame by lecDoGory; it grows each frame and is reset to 0 when the rise
    /// ends.
    /// </summary>
    private float yPos;
    /// <summary>
    /// Limit for yPos in lecDoGory: 0.3 for a jump, 0.5 for the jetpack.
    /// </summary>
    private float wartoscPodskoku;
    /// <summary>
    /// True while lecDoGory is raising the player, which stops FixedUpdate from adding its extra
    /// downward move.
    /// </summary>
    private bool koniecSkoku;
    public Transform canvas;
    public GameObject cam;
    public Animator mojAnimator;
    public Transform tabelaItemow2;
    public Transform tabelaItemow;
    public Transform tabelaItemowDolna;
    /// <summary>
    /// Index into playerPrefab, read from PlayerPrefs on the owner and received by remote copies to
    /// pick the same model.
    /// </summary>
    private int mojaTex;
    public Renderer ren;
    private PhotonView pv;
    public Object pc;
    /// <summary>
    /// Animation code 0 to 7 sent in OnPhotonSerializeView; the receiving branch maps each code
    /// back to animator parameters.
    /// </summary>
    private int nazwaAnim;
    public instalujDaneMulti gameCtrl;
    public Transform wszystkieBronie;
    private ParticleSystem ps;
    /// <summary>
    /// Health from 0 to 100; the energy bar is scaled by hpWartosc / 100.
    /// </summary>
    public int hpWartosc;
    public Text hp;
    /// <summary>
    /// Hit collider added only on remote copies; zniszczColl and zniszczCollBot remove it on death
    /// and zniszczIodbuduj adds it back.
    /// </summary>
    private BoxCollider bc;
    public GameObject nickname;
    public TextMesh nicknameTxt;
    public string nicknameStr;
    public GameObject pasekEnergii;
    public GameObject pasekEnergiiParent;
    public Transform prawaReka;
    /// <summary>
    /// Team of this player, 0 or 1, chosen from the parity of the room's player count and stored as
    /// the player property "kolorFlagi".
    /// </summary>
    private int rodzajFlagi;

    /// <summary>
    /// Groups five inspector-filled GameObject arrays so they serialize as one field.
    /// </summary>
    [System.Serializable]
    public class modelsToEnable
    {
        public GameObject[] model1;
        public GameObject[] model2;
        public GameObject[] model3;
        public GameObject[] model4;
        public GameObject[] model5;
    }

    /// <summary>
    /// Flag state sent to remote copies: 0 shows hand child 0, 1 shows child 1, 2 shows both, any
    /// other value such as 3 shows none.
    /// </summary>
    public int flagaAktywna;
    public GameObject plusOne;
    public Hashtable wynik;
    public Transform timeout;
    /// <summary>
    /// Target score; reaching it with "koniecGry" still false ends the match in
    /// OnPhotonCustomRoomPropertiesChanged.
    /// </summary>
    public int SCORE;
    /// <summary>
    /// Remaining round time. FixedUpdate copies it from the round timer only while it is above 1,
    /// so once it falls to 1 or below it stays there.
    /// </summary>
    public float TIME;
    public Text odliczanyCzas;
    public GameObject strzelanieZrobota;
    public GameObject strzelanieZczolgu;
    public GameObject[] robotObjsToDisable;
    public RectTransform celownik;
    public GameObject joystick;
    public GameObject touchpad;
    public GameObject airplaneCtrls;
    /// <summary>
    /// Respawn countdown canvas; while it exists, no further restartLevel is started.
    /// </summary>
    private GameObject respawnObj;
    public killedEnemiesScirpt kes;
    public modelsToEnable modelsToEnableAtStart;
    /// <summary>
    /// Score keys and values gathered from the room at match end; both lists are filled in the same
    /// order, so one index refers to the same player in each.
    /// </summary>
    public List<string> wyniki = new List<string>();
    public List<int> wynikiInt = new List<int>();
   
    public Transform weapons;
    /// <summary>
    /// Index of the active child of the weapon set, from PlayerPrefs "weaponSelected" and sent to
    /// remote copies.
    /// </summary>
    private int wybranaBron;

    public GameObject[] playerPrefab;
    /// <summary>
    /// Set only by the receiving branch of OnPhotonSerializeView; OnEnable uses a local variable of
    /// the same name.
    /// </summary>
    GameObject playerClone;
    public GameObject allWeaponsObj;
    /// <summary>
    /// Like playerClone, assigned only on remote copies, which create the weapon set lazily on the
    /// first received message.
    /// </summary>
    GameObject weaponClone;

    void OnEnable()
    {

        // Health and its label are reset before the role split, so owner and remote copies both
        // start at 100.
        hpWartosc = 100;
        hp.text = hpWartosc.ToString() + " HP";
        // int.Parse throws if the stored string is not a number.
        mojaTex = int.Parse(PlayerPrefs.GetString("wyborPostaci"));
        _rBody = GetComponent<CharacterController>();
        pv = transform.GetComponent<PhotonView>();
        // The same scene-wide round timer is enabled by every instance. FixedUpdate reads
        // reamingTime from it.
        timer = FindObjectOfType<InRoomRoundTimer>();
        timer.enabled = true;
        
        if (pv.isMine)
        {


            if (pv.owner == PhotonNetwork.player)
            {
                // Random.Range is evaluated once, so the coin spawn interval is fixed for the
                // session, somewhere in 120 to 150 seconds after a 15 second delay.
                InvokeRepeating("createCoins", 15f, UnityEngine.Random.Range(120f, 150f));
                PlayerPrefs.SetInt("expGained", 0);
                PlayerPrefs.SetInt("coinsEarned", 0);
                PlayerPrefs.SetInt("killedEnemies", 0);
            }

            // Team by parity of the player count at spawn. For example, joining as the second
            // player gives 2 % 2 == 0, so team 1 and hand child 1. The third player gets team 0.
            if ((PhotonNetwork.playerList.Length % 2) == 0)
            {
                // Flag mode "0" starts each player holding one flag; the cast throws if "m" is not
                // a string.
                Hashtable roomProperties = PhotonNetwork.room.customProperties;
                var m = (string)roomProperties["m"];
                if (m == "0")
                {
                    prawaReka.GetChild(1).gameObject.SetActive(true);
                    flagaAktywna = 1;
                }

                

                rodzajFlagi = 1;
            }
            else
            {
                Hashtable roomProperties = PhotonNetwork.room.customProperties;
                var m = (string)roomProperties["m"];
                if (m == "0")
                {
                    prawaReka.GetChild(0).gameObject.SetActive(true);

                    flagaAktywna = 0;
                }
                rodzajFlagi = 0;
                
            }


            PhotonPlayer player = PhotonNetwork.player;
            Hashtable myCustomProperties = new Hashtable();

            // The first owner to spawn creates the shared score keys. Later owners only add their
            // own "<name>_name" score entry if it is missing.
            if (PhotonNetwork.room.customProperties.ContainsKey("red") == false)
            {
                Hashtable roomProperties = new Hashtable();

                roomProperties.Add("red", 0);
                roomProperties.Add("blue", 0);
                roomProperties.Add("dlaKogoPkt", -1);
                roomProperties.Add("koniecGry", false);
                roomProperties.Add(PhotonNetwork.player.name + "_name", 0);

             

                PhotonNetwork.room.SetCustomProperties(roomProperties);
            }
            else
            {
                // Changes the room's hashtable in place and sends it back whole, so it can
                // overwrite values another client set meanwhile.
                Hashtable roomProperties = PhotonNetwork.room.customProperties;

                if (roomProperties.ContainsKey(PhotonNetwork.player.name + "_name") == false)
                {
                    roomProperties.Add(PhotonNetwork.player.name + "_name", 0);
                    PhotonNetwork.room.SetCustomProperties(roomProperties);
                }
            }


            myCustomProperties.Add("kolorFlagi", rodzajFlagi);
            player.SetCustomProperties(myCustomProperties);
            nicknameStr = PlayerPrefs.GetString("nick");
            // Detaches the HUD canvas so it no longer follows the player transform.
            canvas.SetParent(null);
            // Owner model goes under child 1 at scale 1.5. Remote copies place theirs under child
            // 2 at scale 1.3.
            GameObject playerClone = Instantiate(playerPrefab[mojaTex], transform.position, Quaternion.identity);
            playerClone.transform.SetParent(transform.GetChild(1));
            playerClone.transform.localScale = Vector3.one * 1.5f;
            playerClone.transform.localPosition = Vector3.up * -2f ;
            playerClone.transform.SetAsFirstSibling();
            mojAnimator = playerClone.GetComponent<Animator>();
            GameObject weaponClone = Instantiate(allWeaponsObj, transform.position, Quaternion.identity);
            // A fixed chain of child indexes into the model's skeleton. Every prefab in
            // playerPrefab must have this hierarchy or GetChild throws.
            weaponClone.transform.SetParent(playerClone.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0));
            weaponClone.transform.localPosition = Vector3.zero;

            wybranaBron = PlayerPrefs.GetInt("weaponSelected");
            weaponClone.transform.GetChild(wybranaBron).gameObject.SetActive(true);
           
            // The owner never sees its own floating nickname, and FixedUpdate only billboards it
            // on remote copies.
            Destroy(nickname);
        }

        else
        {
            // Remote copies get a box collider 1 by 3.2 by 1 as their hit volume, in place of the
            // removed CharacterController.
            bc = transform.gameObject.AddComponent<BoxCollider>();
            bc.size = new Vector3(1f, 3.2f, 1f);
            Destroy(pc);
            canvas.gameObject.SetActive(false);
            Destroy(cam);
            Destroy(_rBody);
        }
    }

    void createCoins()
    {
        PhotonNetwork.Instantiate("zloteKlocki", transform.position + transform.forward * 20f, Quaternion.identity, 0);
    }

    /// <summary>
    /// Writes and reads must keep the same order: model index, nickname, team, flag state,
    /// animation code, weapon index. Serialize sends when writing and receives when reading, so it
    /// matches ReceiveNext on the other side.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.Serialize(ref mojaTex);
            stream.Serialize(ref nicknameStr);
            stream.Serialize(ref rodzajFlagi);
            stream.Serialize(ref flagaAktywna);

            // The first matching test sets the code. If none matches, nazwaAnim keeps its last
            // value and that value is sent again.
            if (mojAnimator.GetInteger("WeaponType_int") == 1) nazwaAnim = 0;
            else if (mojAnimator.GetBool("Death_b")) nazwaAnim = 1;
            else if (mojAnimator.GetInteger("WeaponType_int") == 12) nazwaAnim = 2;
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("minigun_anim")) nazwaAnim = 3;
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) nazwaAnim = 4;
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run_Static")) nazwaAnim = 5;
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("dostal_anim")) nazwaAnim = 6;
            else if (mojAnimator.GetBool("Death_b")) nazwaAnim = 7;

            stream.SendNext(nazwaAnim);

            stream.Serialize(ref wybranaBron);


          
        }
        else
        {
            stream.Serialize(ref mojaTex);

            if(playerClone == null)
            {
                // An out-of-range index returns before the rest of the message is read, so nothing
                // else from it is applied.
                if (mojaTex < 0 || mojaTex >= playerPrefab.Length)
                {
                    return;
                }
                playerClone = Instantiate(playerPrefab[mojaTex], transform.position, Quaternion.identity);
                playerClone.transform.SetParent(transform.GetChild(2));
                playerClone.transform.localScale = Vector3.one * 1.3f;
                playerClone.transform.localPosition = Vector3.up * -2f;
                playerClone.transform.SetAsFirstSibling();
                mojAnimator = playerClone.GetComponent<Animator>();
            }
            stream.Serialize(ref nicknameStr);
            nicknameTxt.text = nicknameStr;
            // The cast throws if the room has no string "m".
            Hashtable roomProperties = PhotonNetwork.room.customProperties;
            var m = (string)roomProperties["m"];
            // Team and flag state are read even outside flag mode to keep the stream order; only
            // mode "0" shows them.
            rodzajFlagi = (int)stream.ReceiveNext();
            flagaAktywna = (int)stream.ReceiveNext();
            if (m == "0")
            {
                if (flagaAktywna == 1)
                {
                    prawaReka.GetChild(1).gameObject.SetActive(true);
                    prawaReka.GetChild(0).gameObject.SetActive(false);

                }
                else if (flagaAktywna == 0)
                {
                    prawaReka.GetChild(0).gameObject.SetActive(true);
                    prawaReka.GetChild(1).gameObject.SetActive(false);
                }
                else if (flagaAktywna == 2)
                {
                    prawaReka.GetChild(1).gameObject.SetActive(true);
                    prawaReka.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    prawaReka.GetChild(1).gameObject.SetActive(false);
                    prawaReka.GetChild(0).gameObject.SetActive(false);
                }
            }



            nazwaAnim = (int)stream.ReceiveNext();
            // Rebuilds the owner's animator state from the code. For example, code 5 sets Speed_f
            // 1 and WeaponType_int 0, which gives the run animation.
            if (nazwaAnim == 0)
            {

                mojAnimator.SetInteger("WeaponType_int", 1);
                mojAnimator.SetBool("Death_b", false);

            }
            else if (nazwaAnim == 1)
            {
                mojAnimator.SetBool("Death_b", true);
                
            }
            else if (nazwaAnim == 2)
            {
                mojAnimator.SetInteger("WeaponType_int", 12);
                

            }
            else if (nazwaAnim == 3)
            {

                mojAnimator.Play("minigun_anim");

            }

            else if (nazwaAnim == 4)
            {
                mojAnimator.SetFloat("Speed_f", 0);
                mojAnimator.SetInteger("WeaponType_int", 0);
                mojAnimator.SetBool("Death_b", false);
                // Idle also stops any weapon particle effect started by wlaczEfekt.
                wylaczEfekt();
            }
            else if (nazwaAnim == 5)
            {
                mojAnimator.SetFloat("Speed_f", 1);
                mojAnimator.SetInteger("WeaponType_int", 0);
                
            }
            else if (nazwaAnim == 6)
            {

                // Restarts the hit animation from time 0 on every layer, so repeated hits replay
                // it.
                mojAnimator.Play("dostal_anim", -1, 0f);

            }
            else if (nazwaAnim == 7)
            {
                mojAnimator.SetBool("Death_b", true);

            }

            if (weaponClone == null)
            {

                weaponClone = Instantiate(allWeaponsObj, transform.position, Quaternion.identity);
                weaponClone.transform.SetParent(playerClone.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0));
                weaponClone.transform.localPosition = Vector3.zero;

            }
            int odebranaBron = (int)stream.ReceiveNext();
            // Activates the received weapon without turning off others, so an index that changes
            // later leaves earlier weapons visible too.
            if (odebranaBron >= 0 && odebranaBron < weaponClone.transform.childCount)
            {
                weaponClone.transform.GetChild(odebranaBron).gameObject.SetActive(true);
            }

           
        }
    }

    /// <summary>
    /// Restarts the muzzle particles of the weapon whose child name matches
    /// gameCtrl.nazwaWybranejBroni. Stop then Play makes a running effect start over, and ps is
    /// kept so wylaczEfekt can stop it.
    /// </summary>
    void wlaczEfekt()
    {
        Transform nazwaBroni = wszystkieBronie.Find(gameCtrl.nazwaWybranejBroni);
        ps = nazwaBroni.GetChild(0).GetComponent<ParticleSystem>();
        ps.Stop();
        ps.Play();

    }


    [PunRPC]
    void dostalZGranata()
    {
        // Grenade hits reuse the player-hit path with attacker id 0.
        graczDostalOdInnegoGracza(0);
    }
    [PunRPC]
    void graczDostalOdBota()
    {
        // Integer Random.Range excludes its upper bound, so a bot deals 1 to 4. For example, 100
        // health hit for 3 gives 97 and a bar scale of 0.97.
        int ilePunktow = Random.Range(1, 5);
        hpWartosc = hpWartosc - ilePunktow;
        hp.text = hpWartosc.ToString() + " HP";
        pasekEnergii.transform.localScale = new Vector3(hpWartosc / 100f, 1f, 1f);

        if (hpWartosc <= 0)
        {
          
            // Buffered, so clients joining later also remove this player's hit collider. Bot kills
            // drop no flags and award no points.
            pv.RPC("zniszczCollBot", PhotonTargets.OthersBuffered);
            pasekEnergii.transform.localScale = Vector3.zero;
            hp.text = "0 HP";
            mojAnimator.SetBool("Death_b", true);

            canvas.gameObject.SetActive(false);
            transform.GetChild(0).gameObject.SetActive(true);
            if (respawnObj == null)
            {
                StartCoroutine("restartLevel");    
            }
                
        }

    }

    /// <summary>
    /// Runs on the victim's client. The id is the attacker's Photon player id, used for kill
    /// credit.
    /// </summary>
    [PunRPC]
    void graczDostalOdInnegoGracza(object id)
    {
        // Ignores hits while dead, so one death cannot score twice.
        if (hpWartosc <= 0) return;
        // Deals 5 to 9. For example, 7 health hit for 8 gives -1, which takes the death branch.
        int ilePunktow = Random.Range(5, 10);
        hpWartosc = hpWartosc - ilePunktow;
        hp.text = hpWartosc.ToString() + " HP";
        pasekEnergii.transform.localScale = new Vector3(hpWartosc / 100f, 1f, 1f);

        if (hpWartosc <= 0)
        {
            int idInt = (int)id;
            // The attacker's id goes with the collider removal so that, on the attacker's client,
            // zniszczColl can award stats.
            pv.RPC("zniszczColl", PhotonTargets.OthersBuffered, idInt);
            pasekEnergii.transform.localScale = Vector3.zero;
            hp.text = "0 HP";
            mojAnimator.SetBool("Death_b", true);
            canvas.gameObject.SetActive(false);
            transform.GetChild(0).gameObject.SetActive(true);
            Hashtable roomProperties = PhotonNetwork.room.customProperties;
            var m = (string)roomProperties["m"];
            if (m == "0")
            {
                // Team comes from the local player's "kolorFlagi". Each team drops its own colour
                // on its own, and both flags when carrying both. Drops are network objects 5 and
                // 10 units along world forward.
                if ((int)PhotonNetwork.player.customProperties["kolorFlagi"] == 0)
                {
                    if (prawaReka.GetChild(0).gameObject.activeInHierarchy == true && prawaReka.GetChild(1).gameObject.activeInHierarchy == true)
                    {
                        PhotonNetwork.Instantiate("flaga_czerwona", transform.position + Vector3.forward * 5f, Quaternion.identity, 0);
                        PhotonNetwork.Instantiate("flaga_niebieska", transform.position + Vector3.forward * 10f, Quaternion.identity, 0);
                    }
                    else
                    {
                        if (prawaReka.GetChild(0).gameObject.activeInHierarchy == true)
                        {
                            PhotonNetwork.Instantiate("flaga_czerwona", transform.position + Vector3.forward * 5f, Quaternion.identity, 0);
                        }
                    }
                   
                }
                else
                {
                    if (prawaReka.GetChild(0).gameObject.activeInHierarchy == true && prawaReka.GetChild(1).gameObject.activeInHierarchy == true)
                    {
                        PhotonNetwork.Instantiate("flaga_czerwona", transform.position + Vector3.forward * 5f, Quaternion.identity, 0);
                        PhotonNetwork.Instantiate("flaga_niebieska", transform.position + Vector3.forward * 10f, Quaternion.identity, 0);
                    }
                    else if(prawaReka.GetChild(1).gameObject.activeInHierarchy == true)
                    {
                        PhotonNetwork.Instantiate("flaga_niebieska", transform.position + Vector3.forward * 5f, Quaternion.identity, 0);
                    }
                }

                // After a drop the hand flags are hidden and flagaAktywna becomes 3, which remote
                // copies show as no flag.
                if(prawaReka.GetChild(0).gameObject.activeInHierarchy == true || prawaReka.GetChild(1).gameObject.activeInHierarchy == true)
                {
                    foreach (Transform child in prawaReka)    
                    {
                        child.gameObject.SetActive(false);
                    }

                    flagaAktywna = 3;
                }
            }

            if (m == "1")
            {
                // Mode "1" credits the other team: a team 0 (red) victim adds a blue point and
                // sets "dlaKogoPkt" to 1. A team 1 victim adds a red point and sets it to 0.
                if ((int)pv.owner.customProperties["kolorFlagi"] == 0)
                {
                    Hashtable roomProps = PhotonNetwork.room.customProperties;
                    int blue = (int)roomProps["blue"];
                    blue++;
                    roomProps["blue"] = blue;
                    roomProps["dlaKogoPkt"] = 1;
                    PhotonNetwork.room.SetCustomProperties(roomProps);

                }
                else
                {

                    Hashtable roomProps = PhotonNetwork.room.customProperties;
                    int red = (int)roomProps["red"];
                    red++;
                    roomProps["red"] = red;
                    roomProps["dlaKogoPkt"] = 0;
                    PhotonNetwork.room.SetCustomProperties(roomProps);

                }

            }
            else if (m == "2")
            {
                // Mode "2" adds one to the killer's "<name>_name" score and stores the killer's
                // name in "dlaKogoPkt". Clearing the "Player" tag blocks a second credit until
                // restartLevel tags it again.
                if (transform.tag == "Player" && PhotonPlayer.Find(idInt) != null)
                {
                    Hashtable roomProps = PhotonNetwork.room.customProperties;
                    int punkty = (int)roomProps[PhotonPlayer.Find(idInt).name + "_name"];
                    punkty++;
                    roomProps[PhotonPlayer.Find(idInt).name + "_name"] = punkty;
                    roomProps["dlaKogoPkt"] = PhotonPlayer.Find(idInt).name;
                    PhotonNetwork.room.SetCustomProperties(roomProps);
                    transform.tag = "Untagged";
                }

            }
           
            if (respawnObj == null)
            {
                StartCoroutine("restartLevel");
            }
        }
        else
        {
            mojAnimator.Play("dostal_anim", -1, 0f);
        }
    }

    /// <summary>
    /// Arrives on other clients through the buffered RPC from graczDostalOdInnegoGracza. Unity's
    /// bool conversion is false once the collider is destroyed, so stats and the rebuild start only
    /// while a collider exists.
    /// </summary>
    [PunRPC]
    void zniszczColl(int idOfPlayer)
    {
        if (bc == true)
        {
            // Only the killer's client passes this test, and it sends aktualnijStats to itself.
            if (idOfPlayer == PhotonNetwork.player.ID) pv.RPC("aktualnijStats", PhotonPlayer.Find(idOfPlayer));
            StartCoroutine("zniszczIodbuduj");
        }

        Destroy(bc);

    }

    /// <summary>
    /// Restores the hit collider 5 seconds after death, with the size used in OnEnable.
    /// </summary>
    IEnumerator zniszczIodbuduj()
    {
        yield return new WaitForSeconds(5f);
        bc = transform.gameObject.AddComponent<BoxCollider>();
        bc.size = new Vector3(1f, 3.2f, 1f);
    }

    [PunRPC]
    void zniszczCollBot()
    {
        if (bc == true)
        {
            Destroy(bc);    
            StartCoroutine("zniszczIodbuduj");
        }

    }

    /// <summary>
    /// Runs on the killer's client on its copy of the victim, so coins spawn 5 units ahead of the
    /// victim's position.
    /// </summary>
    [PunRPC]
    void aktualnijStats()
    {
        // Random.Range gives 5 to 14. "exp" is checked before it is added to. For example, 95 plus
        // 10 stores 105, and the next kill raises the level and resets "exp" to 0 without adding
        // that kill's amount.
        int randomInt = Random.Range(5, 15);
        PlayerPrefs.SetInt("expGained", PlayerPrefs.GetInt("expGained") + randomInt);

        if (PlayerPrefs.GetInt("exp") >= 100)
        {
            PlayerPrefs.SetInt("lvlOfPlayer", PlayerPrefs.GetInt("lvlOfPlayer") + 1);
            PlayerPrefs.SetInt("exp", 0);
        }
        else
        {
            PlayerPrefs.SetInt("exp", PlayerPrefs.GetInt("exp") + randomInt);
        }

   

       

        PhotonNetwork.Instantiate("zloteKlocki", transform.position + transform.forward * 5f, Quaternion.identity, 0);
        PlayerPrefs.SetInt("killedEnemies", PlayerPrefs.GetInt("killedEnemies") + 1);


    }

    /// <summary>
    /// Five one-second countdown steps, then the owner returns to the world origin with full
    /// health. If the round has ended (wylacz), it disconnects and loads "stats" instead of playing
    /// on.
    /// </summary>
    IEnumerator restartLevel()
    {

        respawnObj = Instantiate(Resources.Load<GameObject>("Canvas-respawn"), Vector3.zero, Quaternion.identity);
        Text txt = respawnObj.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        
        // Shows 5, 4, 3, 2, 1, one second each.
        for (int i = 5; i > 0; i--)
        {
            txt.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }

            
        Destroy(respawnObj);
        // Tagging again makes the player able to give mode "2" kill credit.
        transform.tag = "Player";
        transform.position = Vector3.zero;
        canvas.gameObject.SetActive(true);
        transform.GetChild(0).gameObject.SetActive(false);
        hpWartosc = 100;
        hp.text = hpWartosc.ToString() + " HP";
        pasekEnergii.transform.localScale = new Vector3(hpWartosc / 100f, 1f, 1f);
        mojAnimator.Play("Idle");
        mojAnimator.SetBool("Death_b", false);
        if(wylacz == true)
        {
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene("stats");
        }
          


    }

    void wylaczEfekt()
    {
        if (ps != null)
        {
            ps.Stop();

        }
    }

    /// <summary>
    /// Photon calls this by name when the connection fails.
    /// </summary>
    void OnConnectionFail()
    {
        SceneManager.LoadScene("stats");
    }

    void FixedUpdate()
    {

            
        // Checked every physics step on every instance, so a lost connection always leads to the
        // stats scene.
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            SceneManager.LoadScene("stats");
        }
        if(TIME > 1)
        {
            TIME = (float)timer.reamingTime;
            odliczanyCzas.text = string.Format("Remaining time: {0:0.000}", timer.reamingTime);
        }
        else
        {
            odliczanyCzas.text = "Remaining time: 0.0";
            // The first instance to see the time run out marks "koniecGry" in the room; wylacz
            // keeps each instance from sending it more than once.
            if(wylacz == false)
            {
                Hashtable roomProperties = PhotonNetwork.room.customProperties;
                roomProperties["koniecGry"] = true;
                PhotonNetwork.room.SetCustomProperties(roomProperties);
                wylacz = true;
            }
        }

        if (pv.isMine)
        {


            // Touch joystick axes are mapped to local X and Z, so input moves relative to the
            // player's facing.
            var movement = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"), 0);


            if (movement.sqrMagnitude > 0.001f && !jetpackBool)
            {

                mojAnimator.SetFloat("Speed_f", 1);
                // SimpleMove applies its own gravity. The extra downward Move is skipped while
                // lecDoGory is raising the player.
                _rBody.SimpleMove(transform.TransformDirection(movement.x, 0f, movement.y) * _speedMovement);
                if (koniecSkoku == false)
                {
                    _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
                }

            }
            else if (movement.sqrMagnitude > 0.001f && jetpackBool)
            {
                mojAnimator.SetFloat("Speed_f", 0);
                // With the jetpack on, movement follows the main camera's facing at a fixed 0.25
                // units per step and no gravity is added.
                _rBody.Move(Camera.main.transform.TransformDirection(movement.x, 0f, movement.y) * 0.25f);
            }
            else if (!jetpackBool)
            {
                mojAnimator.SetFloat("Speed_f", 0);
                if (koniecSkoku == false)
                {
                    _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
                }

            }


            // Falling below the shared surface limit calls the shared hpGracza with the negative
            // of globalData's own hpWartosc, not with this component's health.
            if (transform.position.y <= globalData.dane.ponizejPowierzchni)
            {
                globalData.dane.hpGracza(-globalData.dane.hpWartosc);
            }



        }
        else
        {
            // Remote copies turn their nickname and health bar toward the local camera each step.
            nickname.transform.LookAt(Camera.main.transform);
            pasekEnergiiParent.transform.LookAt(Camera.main.transform);
        }


    }

    private InRoomRoundTimer timer;
    bool wylacz = false;

    /// <summary>
    /// The master client counts TIME down by one per call, sets "koniecGry" at zero and publishes
    /// the value as room property "c". Every client then shows "c". ToString throws if "c" has not
    /// been set yet.
    /// </summary>
    void odswiezCzas()
    {
        if (PhotonNetwork.player.isMasterClient)
        {
            Hashtable roomProperties = PhotonNetwork.room.customProperties;
            if (TIME > 0)
            {
                TIME--;
            }
            else
            {
                if (wylacz == false)
                {
                    Hashtable roomProps = PhotonNetwork.room.customProperties;
                    roomProps["koniecGry"] = true;
                    PhotonNetwork.room.SetCustomProperties(roomProps);
                    wylacz = true;
                }
            }

            roomProperties["c"] = TIME;
            PhotonNetwork.room.SetCustomProperties(roomProperties);
        }

        Hashtable TimeHashTable = PhotonNetwork.room.customProperties;
        odliczanyCzas.text = "TIME LEFT: " + TimeHashTable["c"].ToString() + " sek";
    }

    /// <summary>
    /// Raises the transform directly, not through the CharacterController, by a growing step each
    /// frame until the step passes the limit. At 60 frames per second with a 0.3 limit, that is 18
    /// frames and about 2.85 units in total.
    /// </summary>
    IEnumerator lecDoGory()
    {

        koniecSkoku = true;
        while (yPos <= wartoscPodskoku)
        {
            yPos = yPos + Time.deltaTime;
            transform.position = new Vector3(transform.position.x, transform.position.y + yPos, transform.position.z);
            yield return null;
        }

        koniecSkoku = false;
        yPos = 0;


    }

    public void podskok()
    {
        // Jumps start only on the ground. The jetpack has no such check.
        if (_rBody.isGrounded)
        {
            wartoscPodskoku = 0.3f;
            StartCoroutine("lecDoGory");
        }

    }

    /// <summary>
    /// Toggles the jetpack. Turning it on gives a 0.5 rise and hides the jump control; turning it
    /// off shows the jump control again.
    /// </summary>
    public void jetpack()
    {
        wartoscPodskoku = 0.5f;
        if (!jetpackBool)
        {
            StartCoroutine("lecDoGory");
            skok.SetActive(false);
        }
        else
        {
            skok.SetActive(true);
        }

        jetpackBool = !jetpackBool;
    }
    void OnPhotonCustomRoomPropertiesChanged()
    {
        // Only the owner reacts, and an active timeout panel means a result is already shown, so
        // it is announced only once.
        if (!pv.isMine || timeout.gameObject.activeSelf) return;
        wynik = PhotonNetwork.room.customProperties;
        var m = (string)wynik["m"];

        if (m == "2")
        {
            // In mode "2", "dlaKogoPkt" holds the last scorer's name, or -1 before anyone scores.
            // That name's "_name" entry gives the scorer's total.
            string whoPoint = wynik["dlaKogoPkt"].ToString();
            int dlaKogoPktInt = 0;

            if (wynik.ContainsKey(whoPoint + "_name") == true)
            {
                dlaKogoPktInt = (int)wynik[whoPoint + "_name"];
            }


            if (whoPoint != "-1")
            {
                if (dlaKogoPktInt == SCORE && (bool)wynik["koniecGry"] == false)
                {

                    timeout.gameObject.SetActive(true);
                    timeout.GetChild(0).gameObject.SetActive(false);
                    Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
                    timeoutTxt.text = (string)wynik["dlaKogoPkt"] + " HAS WON THE MATCH";
                    timeoutTxt.color = Color.red;
                    StartCoroutine("wrocDoMenu");
                }
                else if ((bool)wynik["koniecGry"] == true)
                {



                    // At match end, every "_name" key is collected and the first highest score
                    // wins. The 5-character suffix is removed for display, so "Ala_name" becomes
                    // "Ala".
                    foreach (var key in wynik.Keys)
                    {
                        if (key.ToString().Contains("_name"))
                        {
                            wyniki.Add((string)key);
                            wynikiInt.Add((int)wynik[key.ToString()]);

                        }

                    }



                    int maxValue = wynikiInt.Max();

                    int indexOfMaxValue = wynikiInt.FindIndex(x => x == maxValue);

                    timeout.gameObject.SetActive(true);
                    timeout.GetChild(0).gameObject.SetActive(false);
                    Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
                    string winnerKey = wyniki[indexOfMaxValue];
                    timeoutTxt.text = winnerKey.Remove(winnerKey.Length - 5) + " HAS WON THE MATCH";
                    timeoutTxt.color = Color.red;
                    if (winnerKey == PhotonNetwork.playerName + "_name")
                    {
                        PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                    }
                
                    StartCoroutine("wrocDoMenu");
                    return;
                }

                // Shows the scorer's name in the +1 popup, and wylaczInfo hides it after 4
                // seconds.
                Text txt = plusOne.transform.GetChild(1).GetComponent<Text>();
                Text txt2 = plusOne.transform.GetChild(2).GetComponent<Text>();
                txt2.text = "PLAYER:";
                txt.text = whoPoint;
                txt.color = Color.red;
                plusOne.SetActive(true);





                StartCoroutine("wylaczInfo");
            }
            else
            {
                // No one scored and time is up, so no winner is shown.
                if (TIME <= 1f)
                {
                    Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
                    timeoutTxt.text = "THERE IS NO WINNER";
                    timeoutTxt.color = Color.yellow;
                    timeout.GetChild(2).gameObject.SetActive(false);
                    timeout.SetParent(canvas);
                    timeout.gameObject.SetActive(true);


                    StartCoroutine("wrocDoMenu");
                }
            }


            return;
        }


        // Team modes: reaching SCORE before "koniecGry" wins at once. Team 0 counts as red and
        // team 1 as blue when a win is added to the local "won" count.
        int red = (int)wynik["red"];
        int blue = (int)wynik["blue"];

        if (red == SCORE && (bool)wynik["koniecGry"] == false)
        {

            timeout.gameObject.SetActive(true);
            timeout.GetChild(0).gameObject.SetActive(false);
            Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
            timeoutTxt.text = "RED TEAM HAS WON THE MATCH";
            timeoutTxt.color = Color.red;
            if (rodzajFlagi == 0)
            {
                PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
            }
            StartCoroutine("wrocDoMenu");
           
        }
        else if (blue == SCORE && (bool)wynik["koniecGry"] == false)
        {   
            timeout.gameObject.SetActive(true);
            timeout.GetChild(0).gameObject.SetActive(false);
            Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
            timeoutTxt.text = "BLUE TEAM HAS WON THE MATCH";
            timeoutTxt.color = Color.blue;
            if (rodzajFlagi == 1)
            {
                PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
            }
            StartCoroutine("wrocDoMenu");
        }
        else if ((bool)wynik["koniecGry"] == false)
        {
            // "dlaKogoPkt" 0 or 1 picks the RED or BLUE popup. Any other value shows nothing, but
            // wylaczInfo still runs.
            int dlaKogoPktInt = (int)wynik["dlaKogoPkt"];
            if (dlaKogoPktInt == 0)
            {
                Text txt = plusOne.transform.GetChild(1).GetComponent<Text>();
                txt.text = "RED";
                txt.color = Color.red;
                plusOne.SetActive(true);
            }
            else if (dlaKogoPktInt == 1)
            {

                Text txt = plusOne.transform.GetChild(1).GetComponent<Text>();
                txt.text = "BLUE";
                txt.color = Color.blue;
                plusOne.SetActive(true);
            }

            //wylacz plusa za 4 sec
            StartCoroutine("wylaczInfo");
        }
        else
        {
           
            UIGry.SetActive(false);

            // Time ran out: the higher team total wins. A tie shows no winner and hides timeout
            // child 2.
            if (red > blue)
            {
                Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
                timeoutTxt.text = "RED TEAM HAS WON THE MATCH";
                timeoutTxt.color = Color.red;
                if (rodzajFlagi == 0)
                {
                    PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                }
            }
            else if (blue > red)
            {   
                Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
                timeoutTxt.text = "BLUE TEAM HAS WON THE MATCH";
                timeoutTxt.color = Color.blue;
                if (rodzajFlagi == 1)
                {
                    PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                }
            }
            else
            {

                Text timeoutTxt = timeout.GetChild(1).GetComponent<Text>();
                timeoutTxt.text = "THERE IS NO WINNER";
                timeoutTxt.color = Color.yellow;
                timeout.GetChild(2).gameObject.SetActive(false);

            }

 
            timeout.SetParent(canvas);
            timeout.gameObject.SetActive(true);

            

            StartCoroutine("wrocDoMenu");
        }
    }
    /// <summary>
    /// Waits about four seconds by summing frame times, then hides the +1 popup and clears both of
    /// its texts for the next point.
    /// </summary>
    IEnumerator wylaczInfo()
    {
        float time = 4f;
        while (time >= 0)
        {
            time -= Time.deltaTime;


            yield return null;
        }

        plusOne.SetActive(false);
        Text txt = plusOne.transform.GetChild(1).GetComponent<Text>();
        Text txt2 = plusOne.transform.GetChild(2).GetComponent<Text>();
        txt2.text = string.Empty;
        txt.text = string.Empty;
        yield break;
    }

    /// <summary>
    /// Gives five seconds to read the result, then leaves the room, disconnects and loads the
    /// "stats" scene.
    /// </summary>
    IEnumerator wrocDoMenu()
    {
        yield return new WaitForSeconds(5f);
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("stats");
    }

}
