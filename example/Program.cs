// The start: plays the engine's part for the scripts in src/. It builds the shop or the room scene
// as the editor would (blank placeholders for the art), then runs one command a line from
// standard input (README.md lists them).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using CnControls;
using Examples.Scenes.TouchpadCamera;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class Program
{
    public static void Main(string[] args)
    {
        // With room, the second argument is the mode, and nick and character default to player and
        // 0; any other start, including room with no mode, prints usage and ends before reading
        // input.
        if (args.Length > 0 && args[0] == "shop") Scenes.Shop();
        else if (args.Length > 1 && args[0] == "room") Scenes.Room(args[1], args.Length > 2 ? args[2] : "player", args.Length > 3 ? args[3] : "0");
        else { Console.WriteLine("usage: shop | room MODE [NICK] [CHARACTER]"); return; }
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A failing command prints one error line and the loop goes on, against whatever state
            // that command left behind.
            try { Console.Write(Host.Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }
}

public static class Scenes
{
    /// <summary>
    /// SetParent keeps the new object's world pose, so its position is then replaced by at as a
    /// local offset, but its rotation stays world identity even under a turned parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 at = default, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = at;
        // Only active false changes anything here; components added later to such an object get no
        // Awake or OnEnable until it is shown.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Button(string name, Transform parent, Action click)
    {
        var b = Make(name, parent).AddComponent<Button>();
        // When Instantiate clones the object, a listener whose target is a component in the cloned
        // hierarchy is rebound to the clone's copy, so buttons on the player prefab call the
        // clone.
        b.onClick.AddListener(click);
        return b;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    // A prefab: an inactive object outside the scene, that Resources can load by name.
    static GameObject Prefab(string name)
    {
        // Inactive, so components added to it are not woken; clones wake when Instantiate
        // activates them, after every field set below.
        var go = Make(name, active: false);
        // GameObject.Find skips objects held by Resources, so a lookup by name reaches the clone,
        // not this.
        Resources.Add(name, go);
        return go;
    }

    /// <summary>The weapon shop beside the character chooser; the shop opens from the chooser.</summary>
    public static buyWeapon Shop()
    {
        SceneManager.LoadScene("shop");
        var chooser = Make("chooser");
        // The panel starts hidden, so buyWeapon is not woken or started until the panel is
        // activated.
        var panel = Make("shop", active: false);
        var shop = panel.AddComponent<buyWeapon>();
        var list = Make("weapons", panel.transform);
        string[] prices = { "0", "100", "500", "SOON" };
        for (int i = 0; i < prices.Length; i++)
        {
            // Copied per pass: a lambda capturing i would read its final value 4 whenever a toggle
            // changes.
            int n = i;
            var toggle = Make("weapon" + i, list.transform).AddComponent<Toggle>();
            toggle.isOn = i == 0;
            // Runs on both on and off changes and ignores the value: clicking weapon2 while
            // weapon0 is on runs checkData(0), then checkData(2). The first toggle was turned on
            // before this listener existed, so that called nothing.
            toggle.onValueChanged.AddListener(on => shop.checkData(n));
            Make("icon", toggle.transform);
            Label("price" + i, toggle.transform, prices[i]);
        }
        shop.cash = Label("coins", panel.transform, "");
        shop.buyBtn = Button("buy", panel.transform, shop.buyItem);
        Label("label", shop.buyBtn.transform, "BUY");
        Button("close", panel.transform, shop.openClose);
        Button("open", chooser.transform, shop.openClose);
        shop.audioSource = panel.AddComponent<AudioSource>();
        shop.clips = new[] { new AudioClip { name = "click" }, new AudioClip { name = "buy" } };
        shop.chooseCharacter = chooser;
        Engine.Run(Time.deltaTime);
        return shop;
    }

    /// <summary>The room of that mode with the local player spawned in it, as the menu would
    /// leave it: nick and character saved, the room joined.</summary>
    public static GameObject Room(string mode, string nick, string character)
    {
        SceneManager.LoadScene("room");
        PlayerPrefs.SetString("nick", nick);
        PlayerPrefs.SetString("wyborPostaci", character);
        foreach (var axis in new[] { "Horizontal", "Vertical", "Mouse X" }) CnInputManager.SetAxis(axis, 0);
        // Set before JoinRoom, which copies playerName into the new local player; the mode becomes
        // room property m.
        PhotonNetwork.playerName = nick;
        PhotonNetwork.JoinRoom(new Hashtable { { "m", mode } });
        // Solid floor 200 by 200 with its top at y 0 (centre -0.5 plus half of height 1), reaching
        // 100 units each way from the origin.
        Box(Make("ground", null, new Vector3(0, -0.5f, 0)), new Vector3(200, 1, 200), false);
        // Its OnEnable runs as it is added, so the 300 seconds count from scene build.
        Make("timer").AddComponent<InRoomRoundTimer>().SecondsPerTurn = 300;
        var data = Make("globalData").AddComponent<globalData>();
        data.ponizejPowierzchni = -10;
        data.hpWartosc = 100;

        Label("count", Make("panel", Prefab("Canvas-respawn").transform).transform, "");
        Prefab("zloteKlocki");
        Prefab("flaga_czerwona");
        Prefab("flaga_niebieska");

        // Vehicle view ids 1 to 5 are fixed; Instantiate gives player views 1001 and up, so they
        // do not clash.
        Vehicle("car", "car", new Vector3(0, 0, 10), 1).AddComponent<VehicleControl>();
        var robot = Vehicle("robot", "robot", new Vector3(10, 0, 0), 2);
        robot.GetComponent<carTrigger>().chCtrl = robot.AddComponent<CharacterController>();
        // Disabled, so physics neither moves it nor checks triggers for it until enabled;
        // carTrigger drives it through chCtrl.
        robot.GetComponent<carTrigger>().chCtrl.enabled = false;
        robot.GetComponent<carTrigger>().sc = true;
        Vehicle("tank", "tank", new Vector3(-10, 0, 0), 3).AddComponent<VehicleControl>();
        Airplane("f16", new Vector3(0, 0, -12), 4, true);
        Airplane("airplane", new Vector3(12, 0, 12), 5, false);

        Player();
        // Owned by the local player, with view id 1001 since JoinRoom reset the counter; renamed
        // below from player(Clone) so commands can name it.
        var me = PhotonNetwork.Instantiate("player", Vector3.zero, Quaternion.identity, 0);
        me.name = "player";
        Engine.Run(Time.deltaTime);
        return me;
    }

    // A vehicle: child 0 is what the follow camera looks at, child 1 the gun.
    static GameObject Vehicle(string name, string tag, Vector3 at, int viewID)
    {
        var v = Make(name, null, at);
        v.tag = tag;
        v.AddComponent<PhotonView>().viewID = viewID;
        // A character whose position is within 2 units in x and y and 3 in z of the centre sets
        // off carTrigger; for the car at (0,0,10), z from 7 to 13.
        Box(v, new Vector3(4, 4, 6), true);
        Make("view", v.transform, new Vector3(0, 1, 0));
        v.AddComponent<carTrigger>().robot = Make("gun", v.transform, new Vector3(0, 2, 0)).transform;
        return v;
    }

    static void Airplane(string name, Vector3 at, int viewID, bool f16)
    {
        var v = Vehicle(name, "airplane", at, viewID);
        // Floor ignores boxes inside the falling body, so the plane's Rigidbody falls past this
        // box to the ground, while characters can stand on its top, level with the plane's origin.
        Box(Make("body", v.transform, new Vector3(0, -0.5f, 0)), new Vector3(3, 1, 6), false);
        var ctrl = v.AddComponent<airplaneCtrl>();
        ctrl.rb = v.AddComponent<Rigidbody>();
        ctrl.f16 = f16;
        ctrl.enabled = false;
    }

    /// <summary>
    /// Starts with no entries; press and release run whatever entries are added later, as
    /// PointerEnter and PointerExit.
    /// </summary>
    static EventTrigger Pedal(string name, Transform parent) => Make(name, parent).AddComponent<EventTrigger>();

    static void Player()
    {
        var models = new GameObject[2];
        for (int i = 0; i < models.Length; i++)
        {
            models[i] = Prefab("character" + i);
            models[i].AddComponent<Animator>();
            // The bone path that the weapon set hangs from.
            Transform bone = models[i].transform;
            foreach (int k in new[] { 0, 0, 0, 0, 2, 0, 0, 0 })
            {
                while (bone.childCount <= k) Make("bone", bone);
                // Missing bones are made on the way, ten per model: one for each of the first four
                // steps, three for the index 2 step, one for each of the last three.
                bone = bone.GetChild(k);
            }
        }
        var weapons = Prefab("weaponSet");
        for (int i = 0; i < 4; i++) Make("weapon" + i, weapons.transform, active: false);

        var p = Prefab("player");
        p.tag = "Player";
        p.AddComponent<PhotonView>();
        p.AddComponent<CharacterController>();
        // Fields pointing into this prefab's hierarchy, arrays included, are redirected by
        // Instantiate to the clone's copies; playerPrefab and allWeaponsObj point at other prefabs
        // and stay shared.
        var c = p.AddComponent<mainCharacterCtrlMulti>();
        c.gameCtrl = p.AddComponent<instalujDaneMulti>();
        c.kes = p.AddComponent<killedEnemiesScirpt>();
        c._speedMovement = 5;
        c.SCORE = 3;
        c.TIME = 300;
        c.playerPrefab = models;
        c.allWeaponsObj = weapons;
        c.cameraDie = Make("dead", p.transform, active: false);
        var model = Make("model", p.transform);
        Make("remoteModel", p.transform);
        Make("gun", p.transform, active: false);
        c.prawaReka = Make("hand", p.transform).transform;
        Make("redFlag", c.prawaReka, active: false);
        Make("blueFlag", c.prawaReka, active: false);
        c.nickname = Make("nickname", p.transform, new Vector3(0, 2.6f, 0));
        c.nicknameTxt = c.nickname.AddComponent<TextMesh>();
        c.pasekEnergiiParent = Make("energy", p.transform, new Vector3(0, 2.3f, 0));
        c.pasekEnergii = Make("bar", c.pasekEnergiiParent.transform);
        c.hp = Label("hp", c.pasekEnergiiParent.transform, "");

        // RotateCamera turns the player root, not the rig, about the up axis: 90 degrees a second
        // at Mouse X 1.
        var rig = Make("rig", p.transform, new Vector3(0, 1.6f, 0));
        rig.AddComponent<RotateCamera>().obrotPostaci = p.transform;
        rig.AddComponent<RotationConstraint>();
        c.pc = rig;
        c.cam = Make("cam", rig.transform);
        var eye = Make("Main Camera", c.cam.transform, new Vector3(0, 0.38f, -1.16f));
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        eye.AddComponent<VehicleCamera>().enabled = false;
        eye.AddComponent<smoothFollow2>().enabled = false;

        var canvas = Make("Canvas", p.transform);
        c.canvas = canvas.transform;
        var setup = canvas.AddComponent<carSetup>();
        setup.mchcm = c;
        c.UIGry = Make("UIGry", canvas.transform);
        c.joystick = Make("joystick", c.UIGry.transform);
        c.touchpad = Make("touchpad", c.UIGry.transform);
        c.skok = Button("jump", c.UIGry.transform, c.podskok).gameObject;
        var jet = Button("jetpack", c.UIGry.transform, c.jetpack).gameObject;
        c.celownik = Make("crosshair", c.UIGry.transform).AddComponent<RectTransform>();
        c.robotObjsToDisable = new[] { model, c.skok, jet };
        c.odliczanyCzas = Label("time", canvas.transform, "");
        // carTrigger shows it when the local player enters a free vehicle's box; until then click
        // on IN answers not shown.
        c.carIn = Button("IN", canvas.transform, setup.getInToCar).gameObject;
        Label("label", c.carIn.transform, "IN");
        c.carIn.SetActive(false);
        c.carCtrl = Make("carCtrl", canvas.transform, active: false);
        setup.accel = new[] { "forward", "back", "right", "left" }.Select(n => Pedal(n, c.carCtrl.transform).transform).ToArray();
        c.airplaneCtrls = Make("airplaneCtrls", canvas.transform, active: false);
        setup.airplaneCtrl = new[] { "thrust", "steerRight", "steerLeft" }.Select(n => Pedal(n, c.airplaneCtrls.transform).transform).ToArray();
        Make("planeGun", c.airplaneCtrls.transform).AddComponent<strzelanieZrobota_multi>();
        var pair = Make("planeGuns", c.airplaneCtrls.transform, active: false);
        Make("planeGunL", pair.transform).AddComponent<strzelanieZrobota_multi>();
        Make("planeGunR", pair.transform).AddComponent<strzelanieZrobota_multi>();
        c.strzelanieZrobota = Make("robotGuns", canvas.transform, active: false);
        c.strzelanieZrobota.AddComponent<strzelanieZrobota_multi>();
        c.strzelanieZczolgu = Make("tankGuns", canvas.transform, active: false);
        c.strzelanieZczolgu.AddComponent<strzelanieZrobota_multi>();
        c.plusOne = Make("plusOne", canvas.transform, active: false);
        Label("plus", c.plusOne.transform, "+1");
        Label("team", c.plusOne.transform, "");
        Label("who", c.plusOne.transform, "");
        c.timeout = Make("timeout", canvas.transform, active: false).transform;
        Make("clock", c.timeout);
        Label("result", c.timeout, "");
        Make("trophy", c.timeout);
    }

    /// <summary>Another player joins: his avatar's copy appears, and what his own client sets
    /// (his team colour, his room entry) arrives.</summary>
    public static GameObject Join(string nick)
    {
        var p = PhotonNetwork.Join(nick);
        // Owned by the joiner, so isMine is false on it; its view id is owner ID times 1000 plus
        // the shared counter, 2002 for the first joiner.
        var go = PhotonNetwork.Instantiate("player", Vector3.zero, Quaternion.identity, 0, p);
        go.name = nick;
        // Teams alternate by list length after joining: 1 with two players, 0 with three. Player
        // properties notify nobody here.
        p.SetCustomProperties(new Hashtable { { "kolorFlagi", PhotonNetwork.playerList.Length % 2 == 0 ? 1 : 0 } });
        // Room changes are broadcast as OnPhotonCustomRoomPropertiesChanged, and the avatar
        // already exists when handlers run.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { nick + "_name", 0 } });
        return go;
    }
}

/// <summary>Runs one command line and returns what it prints.</summary>
public static class Host
{
    public static string Run(string line)
    {
        // Empty words are dropped, so repeated spaces do no harm; names with spaces work only with
        // show and axis.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        switch (w[0])
        {
            case "show": return Show(string.Join(" ", w.Skip(1)));
            // Runs round(seconds / deltaTime) frames, at least one: wait 1 at 0.02 is 50 frames,
            // with none added after.
            case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); return Sent();
            // The last word is the value and the words between form the name: axis Mouse X 0.5.
            case "axis": CnInputManager.SetAxis(string.Join(" ", w[1..^1]), float.Parse(w[^1], CultureInfo.InvariantCulture)); break;
            case "join": Scenes.Join(w[1]); break;
            case "fail": PhotonNetwork.Fail(); break;
            case "click": case "press": case "release": case "rpc": case "state":
                var go = GameObject.Find(w[1]) ?? throw new ArgumentException("no object " + w[1]);
                // rpc and state skip the shown check; rpc runs the named [PunRPC] methods locally,
                // state feeds the values to each OnPhotonSerializeView as a reading stream. A
                // missing object or view throws.
                if (w[0] == "rpc") go.GetComponent<PhotonView>().Receive(w[2], w.Skip(3).Select(Value).ToArray());
                else if (w[0] == "state") go.GetComponent<PhotonView>().Serialize(new PhotonStream(false, w.Skip(2).Select(Value).ToArray()));
                else if (!go.activeInHierarchy) return w[1] + " is not shown\n";
                else if (w[0] != "click") go.GetComponent<EventTrigger>().Execute(w[0] == "press" ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit);
                else if (go.GetComponent<Button>() is Button b) { if (!b.interactable) return w[1] + " is off\n"; b.onClick.Invoke(); }
                else
                {
                    // A toggle in a group: the others go off, this one on.
                    foreach (Transform t in go.transform.parent) if (t != go.transform) t.GetComponent<Toggle>().isOn = false;
                    // The others go off first, so their listeners run before this one's; a toggle
                    // already on raises nothing for itself.
                    go.GetComponent<Toggle>().isOn = true;
                }
                break;
            default: return "unknown command " + w[0] + "\n";
        }
        // State-changing commands get one frame so Update and trigger reactions happen before
        // output; show and the early returns run none.
        Engine.Run(Time.deltaTime);
        return Sent();
    }

    /// <summary>
    /// Integer first, then boolean, else string: 5 gives int 5, true a bool, 1.5 stays the string
    /// 1.5.
    /// </summary>
    static object Value(string s) => int.TryParse(s, out int i) ? i : bool.TryParse(s, out bool b) ? b : s;

    static string Sent()
    {
        string s = string.Concat(PhotonNetwork.sent.Select(x => "sent " + x + "\n"));
        PhotonNetwork.sent.Clear();
        return s;
    }

    static string Show(string name)
    {
        var sb = new StringBuilder();
        var go = GameObject.Find(name);
        if (go == null) sb.AppendLine("no object " + name);
        else
        {
            sb.AppendLine($"{go.name} active={go.activeInHierarchy} pos={go.transform.position} rot={go.transform.eulerAngles}{Describe(go)}");
            Dump(go.transform, "", sb);
        }
        sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
        if (PhotonNetwork.room != null) sb.AppendLine("room " + string.Join(" ", PhotonNetwork.room.customProperties.Select(p => p.Key + "=" + p.Value)));
        return sb.ToString();
    }

    static void Dump(Transform parent, string path, StringBuilder sb)
    {
        foreach (Transform t in parent)
        {
            string p = path + t.gameObject.name, d = Describe(t.gameObject);
            // Listed if it has something to describe, has no children or is itself inactive; quiet
            // active containers are skipped, but their children still print with the full path, as
            // Canvas/UIGry/jump.
            if (d != "" || t.childCount == 0 || !t.gameObject.activeSelf) sb.AppendLine($"  {p}{(t.gameObject.activeInHierarchy ? "" : " (hidden)")}:{d}");
            // Inactive children appear once, marked hidden, without their subtree.
            if (t.gameObject.activeSelf) Dump(t, p + "/", sb);
        }
    }

    // What the user would see of an object: texts, buttons and toggles, sound, animation, and the
    // scripts and parts that are off.
    static string Describe(GameObject g)
    {
        // Scale is compared as two-decimal text. Each component adds only its first matching case,
        // so a disabled Text or Button never shows off, and a disabled solid box shows off instead
        // of its size.
        string s = g.transform.localScale.ToString() == Vector3.one.ToString() ? "" : " scale=" + g.transform.localScale;
        foreach (var c in g.GetComponents<Component>())
            s += c switch
            {
                Text x => $" \"{x.text}\"",
                TextMesh x => $" \"{x.text}\"",
                Button x => x.interactable ? "" : " off",
                Toggle x => (x.isOn ? " on" : " -") + (EventSystem.current.currentSelectedGameObject == g ? " selected" : ""),
                AudioSource x => x.played == null ? "" : " played " + x.played.name,
                Animator x => $" anim {x.state} " + string.Join(" ", x.parameters.Select(p => p.Key + "=" + p.Value)),
                Rigidbody x => $" kinematic={x.isKinematic} drag={x.drag}",
                PhotonView x => $" view {x.viewID} owner {x.owner?.name}",
                Behaviour x when !x.enabled => $" {x.GetType().Name} off",
                Collider x when !x.enabled => $" {x.GetType().Name} off",
                BoxCollider x when !x.isTrigger => " box " + x.size,
                _ => ""
            };
        return s;
    }
}
